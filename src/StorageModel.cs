using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
	/// <summary>
	/// Storage Model
	/// </summary>
	public class StorageModel : BaseModel, ICloneable
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public StorageModel()
		{
			// Name and Location start empty rather than null. With an empty Name, validation
			// reports the model as invalid.
			m_cassetteList = new ObservableCollection<CassetteModel>();
			Name = String.Empty;
			Location = String.Empty;
		}

		/// <summary>
		/// Returns a clone of this.
		/// </summary>
		/// <returns>new StorageModel</returns>
		public Object Clone()
		{
			// A deep copy. MemberwiseClone alone would share the cassette list, so a new list is
			// built holding clones of each cassette.
			StorageModel clone = (StorageModel)MemberwiseClone();
			clone.m_cassetteList = new ObservableCollection<CassetteModel>();
			foreach (var cassetteModel in m_cassetteList)
			{
				clone.m_cassetteList.Add((CassetteModel)cassetteModel.Clone());
			}

			return clone;
		}

		/// <summary>
		/// Name of the Storage
		/// </summary>
		[XmlAttribute]
		public string Name { get; set; }
		/// <summary>
		/// Location of the Storage
		/// </summary>
		[XmlAttribute]
		public string Location { get; set; }
		/// <summary>
		/// CassetteModel collection
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<CassetteModel> CassetteList
		{ get { return m_cassetteList; } }

		/// <summary>
		/// Holds the cassettes of this storage
		/// </summary>
		protected ObservableCollection<CassetteModel> m_cassetteList;

		#region Validation
		/// <summary>
		/// Returns whether or not the specified property is valid.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		protected override string GetValidationError(string propertyName)
		{
			string error = null;

			// Only names in ValidatedPropertiesList are checked. Any other name is reported valid.
			if (Array.IndexOf(ValidatedProperties(), propertyName) < 0) return null;

			// if a value is added to an unvalidated property, its name must be added to the array in ValidatedProperties().
			switch (propertyName)
			{
				case "Name":
					error = ValidateStringNotNullOrEmpty(Name, "Msg10 Empty Storage Name", null);
					break;
				// Location is listed but has no rule, so any value passes.
				case "Location":
					break;
				default:
					break;
			}
			return error;
		}

		protected override string[] ValidatedProperties()
		{
			return ValidatedPropertiesList;
		}

		protected static readonly string[] ValidatedPropertiesList = new string[] { "Name", "Location" };
		#endregion

	}
}
