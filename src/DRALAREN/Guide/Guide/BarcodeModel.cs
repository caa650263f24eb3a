/*
 * Holds one barcode read by the instrument. Only Id is validated: it must be non-empty and at most
 * 63 characters, because ValidatedPropertiesList names only "Id". Clone is a shallow copy, and
 * since all fields are strings or a bool, the copy is independent.
 */
namespace DRALAREN.Guide.Guide
{
    using System;
    using DRALAREN.WPF.Framework;

	/// <summary>
	/// Represents a barcode that has been read by the instrument.
	/// </summary>

  	public class BarcodeModel : BaseModel, ICloneable
	{
		#region Properties
		
		public String Id { get; set; }
		
		public String Position { get; set; }

        public String Status { get; set; }

        public bool Skip { get; set; }

		#endregion

		#region ICloneable Members
		
		public Object Clone()
		{
			return MemberwiseClone();
		}

		#endregion

		#region BaseModel Members
		
		/// <summary>
		/// Validate this <c>BarcodeModel</c>.
		/// </summary>
		
		protected override string GetValidationError(String propertyName)
		{
			// Position, Status and Skip are not in the list, so they return null here before
			// reaching the switch.
			if (Array.IndexOf(ValidatedProperties(), propertyName) < 0)
				return null;

			string error = null;

			switch (propertyName)
			{
				case "Id":
					{
						// Check Barcode Id.
						error = ValidateStringNotNullOrEmpty(Id, "Msg24 Empty Barcode Id", null);

						// The length check runs only when Id is non-empty, so at most one message
						// is reported. For example, a 70-character Id gets the too-long message.
						if (error == null)
							error = ValidateStringMaxLength(Id, 63, "Msg25 Barcode Id Too Long", null);

						break;
					}
				case "Position":
					break;
                case "Status":
                    break;
                case "Skip":
                    break;
			}

			return error;
		}

		protected static readonly String[] ValidatedPropertiesList =
		{
			"Id",
		};
			
		protected override String[] ValidatedProperties()
		{
			return ValidatedPropertiesList;
		}

		#endregion
}
}
