namespace DRALAREN.WPF.Framework
{
	/// <summary>
	/// What the front end's application shares: the instrument type shown and the string table.
	/// </summary>
	public class BaseApplication
	{
		/// <summary>
		/// The display name of the instrument type, once BaseDataModel has resolved it.
		/// </summary>
		public static string InstrumentType { get; set; }

		public static string GetString(string key, params object[] args)
		{
			return Resources.GetString(key, args);
		}
	}
}
