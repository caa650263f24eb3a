using System;
using System.ComponentModel;

namespace DRALAREN.WPF.Framework
{
	/// <summary>
	/// Base class for models: each model names the properties it validates and gives the error of
	/// one of them, and is valid when none of them has an error. The Validate helpers return null
	/// for a good value, otherwise the message of their key in the string table, formatted with the
	/// limits and followed by the help text on a line of its own.
	/// </summary>
	public abstract class BaseModel : IDataErrorInfo
	{
		protected BaseModel()
		{
		}

		#region Validation

		/// <summary>
		/// The error of the property, or null when it is valid.
		/// </summary>
		protected abstract string GetValidationError(string propertyName);

		/// <summary>
		/// The names of the properties that GetValidationError checks.
		/// </summary>
		protected abstract string[] ValidatedProperties();

		public bool IsValid
		{
			get
			{
				foreach (string propertyName in ValidatedProperties())
				{
					if (GetValidationError(propertyName) != null)
					{
						return false;
					}
				}
				return true;
			}
		}

		public string this[string propertyName]
		{
			get { return GetValidationError(propertyName); }
		}

		string IDataErrorInfo.Error
		{
			get { return null; }
		}

		protected static string ValidateStringNotNullOrEmpty(string value, string msgKey, string helpText = null)
		{
			return string.IsNullOrEmpty(value) ? Message(helpText, msgKey) : null;
		}

		protected static string ValidateStringMaxLength(string value, int maxLength, string msgKey, string helpText = null)
		{
			return value != null && value.Length > maxLength ? Message(helpText, msgKey, maxLength) : null;
		}

		protected static string ValidateLongLowerLimit(long value, long lowerLimit, string msgKey, string helpText)
		{
			return value < lowerLimit ? Message(helpText, msgKey, lowerLimit) : null;
		}

		protected static string ValidateNumberLimits<T>(T value, T min, T max, string msgKey, string units, string helpText) where T : IComparable<T>
		{
			return ValidateNumberLimitsFormat(value, min, max, msgKey, units, min.ToString(), max.ToString(), helpText);
		}

		/// <summary>
		/// Checks min &lt;= value &lt;= max; the message shows the limits as the caller formatted them.
		/// </summary>
		protected static string ValidateNumberLimitsFormat<T>(T value, T min, T max, string msgKey, string units, string minText, string maxText, string helpText) where T : IComparable<T>
		{
			return value.CompareTo(min) < 0 || value.CompareTo(max) > 0 ? Message(helpText, msgKey, minText, maxText, units) : null;
		}

		/// <summary>
		/// Checks that the text (null counts as empty) is from min to max characters long.
		/// </summary>
		protected static string ValidateStringLength(string value, int min, int max, string msgKey, string units, string helpText)
		{
			int length = value == null ? 0 : value.Length;
			return length < min || length > max ? Message(helpText, msgKey, min, max, units) : null;
		}

		private static string Message(string helpText, string msgKey, params object[] args)
		{
			string message = Resources.GetString(msgKey, args);
			return helpText == null ? message : message + "\r\n" + helpText;
		}

		#endregion
	}
}
