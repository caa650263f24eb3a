using System;
using System.Linq;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
	/// <summary>
	/// This model contains the sample list file name and the number of missing samples
	/// </summary>
	public class SampleListModel : BaseModel
	{
		#region Sample )
		/// <summary>
		/// Gets or sets the name of the file that contains the sample list
		/// </summary>
		/// <value>Name of the sample list file</value>
		public string FileName { get; set; }
		/// <summary>
		/// Gets or sets the number of samples missing from a list
		/// </summary>
		/// <value>Number of samples that are missing from a list</value>
		public int NumMissingSamples { get; set; }
		#endregion
		#region Validation
		/// <summary>
		/// Returns whether or not the specified property is valid.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		protected override string GetValidationError(string propertyName)
		{
			// No properties are validated, so this always returns null.
			string error = null;
			if (Array.IndexOf(ValidatedProperties(), propertyName) < 0) return null;

			return error;
		}

		protected override string[] ValidatedProperties()
		{
			return ValidatedPropertiesList;
		}

		/// <summary>
		/// The list is empty, so every property of this model counts as valid.
		/// </summary>
		protected static readonly string[] ValidatedPropertiesList = new string[] { };
		#endregion
	}
}
