using System.Globalization;
using System.Resources;

namespace DRALAREN.WPF.Framework
{
	/// <summary>
	/// The string table of the "MsgNNN ..." messages (Strings.resx).
	/// </summary>
	public static class Resources
	{
		private static readonly ResourceManager s_strings = new ResourceManager("DRALAREN.WPF.Framework.Strings", typeof(Resources).Assembly);

		/// <summary>
		/// The text of the key, formatted with the arguments when there are any.
		/// </summary>
		public static string GetString(string key, params object[] args)
		{
			string text = s_strings.GetString(key, CultureInfo.CurrentUICulture);
			return args == null || args.Length == 0 ? text : string.Format(CultureInfo.CurrentCulture, text, args);
		}
	}
}
