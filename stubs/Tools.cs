// Stand-in for DRALAREN.Tools, the maker's helper library: only the members the library calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace DRALAREN.Tools
{
	public static class Misc
	{
		/// <summary>
		/// The message of the exception; when detailed, with its inner exceptions and stack trace.
		/// </summary>
		public static string BuildExceptionMessage(Exception e, bool detailed)
		{
			StringBuilder message = new StringBuilder(e.Message);
			if (detailed)
			{
				for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
				{
					message.Append(Environment.NewLine).Append(inner.Message);
				}
				message.Append(Environment.NewLine).Append(e.StackTrace);
			}
			return message.ToString();
		}

		/// <summary>
		/// Kills each process and says whether all of them ended.
		/// </summary>
		public static bool KillProcesses(Process[] processes)
		{
			bool allEnded = true;
			foreach (Process process in processes)
			{
				try
				{
					process.Kill();
					allEnded &= process.WaitForExit(5000);
				}
				catch (Exception)
				{
					allEnded = false;
				}
			}
			return allEnded;
		}

		/// <summary>
		/// The path without its extension, for example "a\b.png" gives "a\b".
		/// </summary>
		public static string RemoveExtension(string path)
		{
			string extension = Path.GetExtension(path);
			return path.Substring(0, path.Length - extension.Length);
		}
	}

	public static class RegExp
	{
		/// <summary>
		/// The whole match followed by the captured groups (group 1 to n), one entry more than the
		/// pattern's groups, when the pattern matches the whole input, or null when it does not.
		/// </summary>
		public static List<string> RegExParse(string input, string pattern)
		{
			Match match = Regex.Match(input ?? string.Empty, @"\A(?:" + pattern + @")\z");
			if (!match.Success)
			{
				return null;
			}
			List<string> groups = new List<string>();
			for (int i = 0; i < match.Groups.Count; i++)
			{
				groups.Add(match.Groups[i].Value);
			}
			return groups;
		}

		/// <summary>
		/// The value of group 1 of the first match, or "" when the pattern does not match.
		/// </summary>
		public static string ParseString(string input, string pattern)
		{
			Match match = Regex.Match(input ?? string.Empty, pattern);
			return match.Success ? match.Groups[1].Value : string.Empty;
		}
	}
}
