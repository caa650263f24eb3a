using System;
using System.Xml.Serialization;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
	/// <summary>
	/// A group name. Variables defined in the runtime assembly are sorted into groups based on their group name.
	/// </summary>
	public class VariableGroupModel : BaseModel, IVariableGroupModel
	{
		#region Construction
		/// <summary>
		/// Constructor.
		/// </summary>
		public VariableGroupModel()
		{
			Name = string.Empty;
		}
		#endregion

		#region Properties

		[XmlAttribute]
		public string Name { get; set; }
		#endregion

		#region Validation
		protected override string[] ValidatedProperties()
		{
			return ValidatedPropertiesList;
		}

		protected override string GetValidationError(string propertyName)
		{
			string error = null;
			// if a value is added to an unvalidated property, its name must be added to the array in ValidatedProperties().
			if (Array.IndexOf(ValidatedProperties(), propertyName) < 0) return null;
			// Name has no rule, so every value passes. It is listed only so that a rule can be
			// added here.
			switch (propertyName)
			{
				case "Name":
					break;
				default:
					break;
			}

			return error;
		}

		protected static readonly string[] ValidatedPropertiesList = new string[]{
			"Name"
		};
		#endregion

	}
}
