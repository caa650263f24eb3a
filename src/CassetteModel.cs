namespace DRALAREN.Guide.Common
{
	using System;
	using System.Xml.Serialization;
	
	using DRALAREN.WPF.Framework;
	
	/// <summary>
	/// Represents a cassette type on the instrument
	/// </summary>
	
	public class CassetteModel : BaseModel, ICloneable
	{
		#region Constructor
		
		/// <summary>
		/// Instantiates an empty Cassette Model
		/// </summary>
		
		public CassetteModel()
		{
			// Initialize the model to default values
			Name = String.Empty;
			// Capacity starts at 1, the lowest value that GetValidationError accepts.
			Capacity = 1;
			OnDeckAtStartOfProtocol = true;
			EndOfProtocolAction = String.Empty;
			Note = String.Empty;
		}
		
		#endregion
		
		#region ICloneable Members
		
		/// <summary>
		/// Returns a copy of this <c>CassetteModel</c>.
		/// </summary>
		
		public Object Clone()
		{
			// Shallow copy; every field is a string, int or bool, so nothing mutable is shared.
			return MemberwiseClone();
		}
		
		#endregion
		
		#region Properties
		
		/// <summary>
		///  Gets or sets a value indicating the cassette name
		/// </summary>

		[XmlAttribute]
		public String Name { get; set; }
		
		/// <summary>
		///  Gets or sets a value indicating the number of cassette slots
		/// </summary>

		[XmlAttribute]
		public int Capacity { get; set; }
		
		/// <summary>
		///  Gets or sets a value indicating if the cassette is on the deck
		///  at the start of the protocol
		/// </summary>

		[XmlAttribute]
		public bool OnDeckAtStartOfProtocol { get; set; }
		
		/// <summary>
		///  Gets or sets a value indicating the action to be performed with
		///  the cassette at the end of the protocol
		/// </summary>

		[XmlAttribute]
		public String EndOfProtocolAction { get; set; }
		
		/// <summary>
		///  Gets or sets a value indicating additional note
		/// </summary>

		[XmlAttribute]
		public String Note { get; set; }
		
		#endregion
		
		#region BaseModel Members
		
		protected static readonly String[] ValidatedPropertiesList =
		{
			"Name",
			"Capacity",
			"OnDeckAtStartOfProtocol",
			"EndOfProtocolAction",
			"Note"
		};

		protected override String[] ValidatedProperties()
		{
			return ValidatedPropertiesList;
		}
		
		/// <summary>
		/// Validate this <c>CassetteModel</c>.
		/// </summary>
		
		protected override string GetValidationError(String propertyName)
		{
			if (Array.IndexOf(ValidatedProperties(), propertyName) < 0)
				return null;

			string error = null;

			switch (propertyName)
			{
				case "Name":
					{
						// Check Name.
						error = ValidateStringNotNullOrEmpty(Name, "Msg11 Empty Cassette Name", null);
						break;
					}
				case "Capacity":
					{
						// Check cassette capacity.
						error = ValidateLongLowerLimit(Capacity, 1, "Msg9 Capacity Value Too Small", null);
						break;
					}
			}

			return error;
		}
		
		#endregion
	}
}
