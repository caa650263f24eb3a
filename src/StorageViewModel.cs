using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
	/// <summary>
	/// View model for StorageModel
	/// </summary>
	public class StorageViewModel : BaseViewModel, ICloneable
	{
		/// <summary>
		/// Constructor for the StorageViewModel that takes the <code>StorageModel</code> as a parameter
		/// </summary>
		/// <param name="storage">Storage Model</param>
		public StorageViewModel(StorageModel storage)
			: base()
		{
			// Wraps the model without copying it, and subscribes to its cassette list.
			m_storage = storage;
			Init();
		}

		/// <summary>
		/// Returns a clone of this
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// MemberwiseClone copies the field that points to the original model, so it is
			// replaced with a cloned model. Init then rebuilds the list for that clone instead of
			// sharing the original's.
			StorageViewModel result = (StorageViewModel)this.MemberwiseClone();
			result.m_storage = (StorageModel)m_storage.Clone();
			result.Init();
			return result;
		}

		protected void Init()
		{
			CassetteViewModelList = new ObservableCollection<CassetteViewModel>();
			// The handler subscribes to the model's list, so the view models stay in step with
			// changes made through this model.
			m_storage.CassetteList.CollectionChanged += OnCassetteCollectionChanged;
			// Called once directly so the view-model list is filled from the cassettes that
			// already exist.
			OnCassetteCollectionChanged(this, null);
		}

		/// <summary>
		/// Adds a cassette to this storage
		/// </summary>
		/// <param name="cassetteModel">CassetteModel</param>
		public void AddCassette(CassetteModel cassetteModel)
		{
			m_storage.CassetteList.Add(cassetteModel);
		}

		/// <summary>
		/// Deletes a cassette from this storage.
		/// </summary>
		/// <param name="cassetteViewModel"></param>
		public void DeleteCassette(CassetteViewModel cassetteViewModel)
		{
			// Removes the cassette from the model's list. The change event then rebuilds the view
			// models.
			cassetteViewModel.DeleteFrom(m_storage.CassetteList);
		}

		/// <summary>
		/// Gets the CassetteViewModel Collection
		/// </summary>
		public ObservableCollection<CassetteViewModel> CassetteViewModelList
		{
			get;
			protected set;
		}

		/// <summary>
		/// Copies properties from the specified StorageViewModel
		/// </summary>
		/// <param name="fromStorageViewModel"></param>
		public void CopyFrom(StorageViewModel fromStorageViewModel)
		{
			// Name and Location go through the setters so change notifications are raised.
			// Cassettes are copied by reference, so both storages end up sharing the same cassette
			// objects.
			Name = fromStorageViewModel.Name;
			Location = fromStorageViewModel.Location;
			// Each Clear and Add raises a change event, which rebuilds the view-model list each
			// time.
			this.m_storage.CassetteList.Clear();
			foreach (CassetteModel cassetteModel in fromStorageViewModel.m_storage.CassetteList)
			{
				this.m_storage.CassetteList.Add(cassetteModel);
			}
		}

		/// <summary>
		/// Deletes this StorageViewModel from the specified list.
		/// </summary>
		/// <param name="storageList"></param>
		/// <returns>True is successful.</returns>
		public bool DeleteFrom(ObservableCollection<StorageModel> storageList)
		{
			// Removal relies on the equality of the wrapped model, so it works only when this
			// exact instance is in the list.
			return storageList.Remove(m_storage);
		}

		#region Properties
		/// <summary>
		/// Storage name
		/// </summary>
		public string Name
		{
			get
			{
				return m_storage.Name;
			}
			set
			{
				if (value != m_storage.Name)
				{
					m_storage.Name = value;
					OnPropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Storage location
		/// </summary>
		public string Location
		{
			get
			{
				return m_storage.Location;
			}
			set
			{
				if (value != m_storage.Location)
				{
					m_storage.Location = value;
					OnPropertyChanged("Location");
				}
			}
		}
		#endregion

		#region BaseViewModel Members
		protected override object GetModel()
		{
			return m_storage;
		}
		#endregion

		#region Event Handling
		/// <summary>
		/// React to changes to the cassette collection.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">NotifyCollectionChangedEventArgs</param>
		protected void OnCassetteCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Rebuilds the whole list on every change, whatever the event args say. This means e
			// may be null.
			CassetteViewModelList.Clear();
			foreach (var cassetteModel in m_storage.CassetteList)
			{
				CassetteViewModelList.Add(new CassetteViewModel(cassetteModel));
			}
		}

		#endregion

		/// <summary>
		/// Holds the storage Model
		/// </summary>
		protected StorageModel m_storage;
	}
}
