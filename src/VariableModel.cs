using System.Globalization;
using System.Xml.Serialization;
using DRALAREN.WPF.Framework;
using System;


namespace DRALAREN.Guide.Common
{
	/// <summary>
	/// Model for maintaining a single variable visibility.
	/// </summary>
	public abstract class VariableModel : BaseModel, IVariableModel
	{
		#region Construction
		/// <summary>
		/// Constructor
		/// </summary>
		protected VariableModel()
		{
			StringFormat = "{0}";
		}
		#endregion

		#region Properties
		/// <summary>
		/// Variable name as defined in the runtime assembly.
		/// </summary>
		public string RuntimeVariableName { get; set; }
		/// <summary>
		/// Variable type as defined in the runtime assembly.
		/// </summary>
		public string RuntimeVariableType { get; set; }
		/// <summary>
		/// Friendly version of runtime variable type.
		/// </summary>
		public string FriendlyVariableTypeName { get; set; }
		/// <summary>
		/// Default value for variable.
		/// </summary>
		public string RuntimeVariableDefaultValue { get; set; }
		/// <summary>
		/// Variable group
		/// </summary>
		public string GroupName { get; set; }
		/// <summary>
		/// A prompt to display to user.
		/// </summary>
		public string Prompt { get; set; }
		/// <summary>
		/// Help text to display to user.
		/// </summary>
		public string HelpText { get; set; }
		/// <summary>
		/// Type of control to display with.
		/// </summary>
		public string ControlType { get; set; }
		/// <summary>
		/// Whether or not control is read only.
		/// </summary>
		public bool IsReadOnly { get; set; }
		/// <summary>
		/// Whether or not to add a spin control for numeric types.
		/// </summary>
		public bool IsSpinControlUsed { get; set; }
		/// <summary>
		/// Amount to increment/decrement when using spin control.
		/// </summary>
		public string IncrementMagnitude { get; set; }
		/// <summary>
		/// String version of minimum value, if defined.
		/// </summary>
		public string Min { get; set; }
		/// <summary>
		/// String version of maximum value, if defined.
		/// </summary>
		public string Max { get; set; }
		/// <summary>
		/// Whether or not variable has limits.
		/// </summary>
		public bool UsesLimits { get; set; }

		/// <summary>
		/// The list of values (separated by '|') if variable is a selection from a list of hard coded values.
		/// </summary>
		public string ComboBoxEntries { get; set; }
		/// <summary>
		/// The initial directory if the button should open a file dialog.
		/// </summary>
		public string InitialDirectory { get; set; }
		/// <summary>
		/// The default extension to use if the button should open a file dialog.
		/// </summary>
		public string DefaultExtension { get; set; }
		/// <summary>
		/// The title of the file dialog if the button should open a file dialog.
		/// </summary>
		public string Title { get; set; }
		/// <summary>
		/// The filter to use for a file dialog if the button should open a file dialog.
		/// </summary>
		public string Filter { get; set; }

		/// <summary>
		/// Whether the file dialog is for saving rather than opening.
		/// </summary>
		public bool FileButtonIsSave { get; set; }

		/// <summary>
		/// Value of variable.
		/// </summary>
		public string Value { get; set; }
		/// <summary>
		/// String format of variable.
		/// </summary>
		public string StringFormat { get; set; }
		#endregion

		#region Validation
		/// <summary>
		/// Returns whether or not the specified property is valid.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		protected override string GetValidationError(string propertyName)
		{
			string error = null;

			// Properties not in the list are always valid. Subclasses must extend the list to
			// validate more.
			if (Array.IndexOf(ValidatedProperties(), propertyName) < 0) return null;

			// if a value is added to an unvalidated property, its name must be added to the array in ValidatedProperties().
			switch (propertyName)
			{
				case "Value":
					// Read-only variables are never value-checked, because the user cannot change
					// them.
					if (!IsReadOnly) { error = ValidateValue(); }
					break;
			}

			return error;
		}

		/// <summary>
		/// Returns a list of properties to be validated.
		/// </summary>
		/// <returns>array of properties</returns>
		protected override string[] ValidatedProperties()
		{
			return ValidatedPropertiesList;
		}

		/// <summary>
		/// This method must be overridden to do a class specific validation of a variable value.
		/// </summary>
		/// <returns>An error message or null if valid.</returns>
		protected abstract string ValidateValue();

		/// <summary>
		/// WARNING: 
		/// The array lists the variable model properties to be validated for this model type.
		/// It is NECESSARY to override this array if properties are to be validated.
		/// </summary>
		protected static readonly string[] ValidatedPropertiesList = new string[]{
			"Value"
		};
		#endregion

		#region UnitTest
		/// <summary>
		/// Tests for failure to detect nonvalid value.
		/// </summary>
		/// <param name="target">Target model.</param>
		/// <param name="expectedIsValid">expected result of target IsValid() method.</param>
		/// <param name="testNumber">Necessary to distinguish tests that historically were cause to fail.</param>
		protected static void UnitTest_VerifyIsValid(VariableModel target, bool expectedIsValid, string testNumber)
		{
			// Compares IsValid with the expected result and throws a message with testNumber when
			// they differ.
			if (target.IsValid != expectedIsValid)
			{
				throw new Exception("VerifyIsValid failed [" + testNumber + "] " + target.RuntimeVariableName
					+ " expected " + expectedIsValid.ToString() + " found " + target.IsValid.ToString());
			}
		}
		#endregion
	}

	/// <summary>
	/// POCO to define Integer Variable.
	/// </summary>
	public class IntegerVariableModel : VariableModel
	{
		public IntegerVariableModel()
			: base()
		{
			FriendlyVariableTypeName = Resources.GetString("Msg1054 Integer");
		}

		protected override string ValidateValue()
		{
			string error = null;

			int valueToValidate;
			// The value is parsed in the current culture, but the limits below are parsed
			// invariantly. An empty or null value yields the convert error.
			if (int.TryParse(Value, out valueToValidate))
			{
				// Validate against Min/Max
				int min;
				int max;
				if (UsesLimits)
				{
					// The limits are checked only when UsesLimits is set. Both Min and Max must
					// parse, or a conversion error naming both is returned.
					if (int.TryParse(Min, out min) && int.TryParse(Max, out max))
					{
						// Min and Max are parsed again with the invariant culture for the actual
						// comparison.
						error = ValidateNumberLimits(valueToValidate, int.Parse(Min, CultureInfo.InvariantCulture), int.Parse(Max, CultureInfo.InvariantCulture),
							"Msg1048 Value Range Error", string.Empty, HelpText
							);
					}
					else { error = BaseApplication.GetString("Msg1050 Min Max Convert Error", Min, Max, RuntimeVariableName, FriendlyVariableTypeName); }
				}
			}
			else { error = BaseApplication.GetString("Msg1051 Value Convert Error", FriendlyVariableTypeName); }

			return error;
		}
	}
	/// <summary>
	/// POCO to define float variable.
	/// </summary>
	public class FloatVariableModel : VariableModel
	{
		public FloatVariableModel()
			: base()
		{
			FriendlyVariableTypeName = Resources.GetString("Msg1055 Float");
		}

		protected override string ValidateValue()
		{
			string error = null;

			double valueToValidate;
			// The same flow as the integer model, but with double. A "1,5" that parses in the
			// current culture may read differently when parsed invariantly.
			if (double.TryParse(Value, out valueToValidate))
			{
				// Validate against Min/Max
				double min;
				double max;
				if (UsesLimits)
				{
					if (double.TryParse(Min, out min) && double.TryParse(Max, out max))
					{
						// The limits are parsed invariantly. For example, Min "0.5" and Max "10"
						// give the range 0.5 to 10.
						error = ValidateNumberLimits(valueToValidate, double.Parse(Min, CultureInfo.InvariantCulture), double.Parse(Max, CultureInfo.InvariantCulture),
							"Msg1048 Value Range Error", string.Empty, HelpText
							);
					}
					else { error = BaseApplication.GetString("Msg1050 Min Max Convert Error", Min, Max, RuntimeVariableName, FriendlyVariableTypeName); }
				}
			}
			else { error = BaseApplication.GetString("Msg1051 Value Convert Error", FriendlyVariableTypeName); }

			return error;
		}
	}
}
