using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Diagnostics;
using DRALAREN.WPF.Framework;
using System.Collections.Generic;


namespace DRALAREN.Guide.Common
{
	/// <summary>
	/// Model to hold a collection of StorageModels.
	/// </summary>
	public class StorageListModel
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public StorageListModel() : base()
		{
			// The same collection instance is kept for the object's whole life, because Load
			// clears and refills it rather than replacing it. This means bindings to StorageList
			// stay attached.
			m_storageList = new ObservableCollection<StorageModel>();
		}

		/// <summary>
		/// Returns the data this model stores.
		/// </summary>
		public ObservableCollection<StorageModel> StorageList
		{
			get { return m_storageList; }
		}

		/// <summary>
		/// Loads the storage setup data
		/// </summary>
		/// <param name="dataModel">IDataModel</param>
		public void Load(IDataModel dataModel)
		{
		    List<StorageModel> results = null;
		    FileStream fs = null;
			try
			{
				// The file name begins with a backslash, so the working directory must not end
				// with one.
				fs = new FileStream(dataModel.GetWorkingDirectory() + StorageFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				XmlSerializer serializer = new XmlSerializer(typeof(List<StorageModel>));
				// Save writes an ObservableCollection, which the serializer reads back here as a
				// List of the same element type.
				results = serializer.Deserialize(fs) as List<StorageModel>;
			}
			catch (Exception e)
			{
				// A missing or unreadable file is only traced. The list is then cleared below and
				// left empty.
				Trace.WriteLine(e);
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
					fs.Dispose();
				}
			}

			// Fill in the storage list
			this.StorageList.Clear();
			if (results != null)
			{
				foreach (var storage in results)
				{
					StorageList.Add(storage);
				}
			}
		}

		/// <summary>
		/// Saves the storage setup data
		/// </summary>
		/// <param name="dataModel">IDataModel</param>
		public bool Save(IDataModel dataModel)
		{
			bool result = true;

			FileStream fs = null;
			try
			{
				// FileMode.Create truncates any existing file. If serialization fails partway, the
				// old data is already gone and the method returns false.
				fs = new FileStream(dataModel.GetWorkingDirectory() + StorageFileName, FileMode.Create);
				XmlSerializer serializer = new XmlSerializer(typeof(ObservableCollection<StorageModel>));
				serializer.Serialize(fs, StorageList);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				result = false;
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
					fs.Dispose();
				}
			}

			// Return result
			return result;
		}

		/// <summary>
		/// Adds an entry.
		/// </summary>
		/// <param name="storage">Entry to add.</param>
		/// <returns></returns>
		public bool Add(StorageModel storage)
		{
			// Null or invalid entries are refused with false rather than an exception.
			if (storage == null) return false;

			// Make sure entry is valid
			if (!storage.IsValid) return false;

			// Add
			StorageList.Add(storage);

			return true;
		}

		/// <summary>
		/// Main storage collection
		/// </summary>
		protected readonly ObservableCollection<StorageModel> m_storageList;
		/// <summary>
		/// File name to store the storage
		/// </summary>
		private const string StorageFileName = "\\~JAAData2.XML";
	}
}
