// Stand-in for DRALAREN.WinPREP.ManagedCode, the maker's library shared with the WinPREP program:
// the user-query requests that the instrument's script writes as XML files, their query items, and
// the instrument state file. The files lie in the instrument's working directory, which here is the
// folder of this assembly (the library's own fallback folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace DRALAREN.WinPREP.ManagedCode
{
	/// <summary>
	/// Receives the requests that the instrument's script makes of the front end.
	/// </summary>
	public interface IInstrumentRequestVisitor
	{
		void Visit(UserQueryDialogRequest request);
	}

	public class UserQueryItem
	{
		public string RuntimeVariableName { get; set; }
		public string RuntimeVariableType { get; set; }
		public string ControlType { get; set; }
		public string RuntimeVariableDefaultValue { get; set; }
		public string HelpText { get; set; }
		public string Prompt { get; set; }
		public string PageTitle { get; set; }
		public string ComboBoxEntries { get; set; }
		public string Min { get; set; }
		public string Max { get; set; }
		public string InitialDirectory { get; set; }
		public string DefaultExtension { get; set; }
		public string Title { get; set; }
		public string Filter { get; set; }
		public bool UsesLimits { get; set; }
		public bool IsReadonly { get; set; }
		public bool FileButtonIsSave { get; set; }
	}

	/// <summary>
	/// Named constants of the script that a request makes available by name.
	/// </summary>
	public class MslConstants : Dictionary<string, int>
	{
	}

	public class UserQueryDialogRequest
	{
		public UserQueryDialogRequest()
		{
			QueryItems = new List<UserQueryItem>();
		}

		public bool IsInitiaUserQuery { get; set; }

		[XmlIgnore]
		public MslConstants Constants { get; set; }

		public List<UserQueryItem> QueryItems { get; set; }

		/// <summary>
		/// Removes the UserQuery*.XML files that earlier runs left in the working directory.
		/// </summary>
		public void DeleteUserQueryFiles()
		{
			foreach (string file in Directory.GetFiles(InstrumentFiles.WorkingDirectory, "UserQuery*"))
			{
				if (string.Equals(Path.GetExtension(file), ".xml", StringComparison.OrdinalIgnoreCase))
				{
					File.Delete(file);
				}
			}
		}
	}

	public static class MslRequest
	{
		public const string RequestFileName = "MslRequest.xml";

		/// <summary>
		/// Reads the request that the script left in the working directory and hands it to the visitor.
		/// </summary>
		public static void RunMslRequest(IInstrumentRequestVisitor visitor)
		{
			RunMslRequest(visitor, Path.Combine(InstrumentFiles.WorkingDirectory, RequestFileName));
		}

		/// <summary>
		/// Reads the user-query request in the file and hands it to the visitor; a missing file throws.
		/// </summary>
		public static void RunMslRequest(IInstrumentRequestVisitor visitor, string userQueryFile)
		{
			UserQueryDialogRequest request = InstrumentFiles.Read<UserQueryDialogRequest>(userQueryFile);
			visitor.Visit(request);
		}
	}

	/// <summary>
	/// The front end's reply to the script; Abort tells the script to stop by leaving the reply file.
	/// </summary>
	public class MslRequestReply
	{
		public const string ReplyFileName = "MslRequestReply.xml";

		public void Abort()
		{
			File.WriteAllText(Path.Combine(InstrumentFiles.WorkingDirectory, ReplyFileName), "<MslRequestReply>Abort</MslRequestReply>");
		}
	}

	public interface IInstrumentState
	{
		string ActiveDocument { get; }
		List<WinPREPDeckItem> WinPREPDeckList { get; }
		List<WinPREPOnDeckLabwareItem> WinPREPOnDeckLabwareItems { get; }
	}

	/// <summary>
	/// The state file that the WinPREP program writes in the working directory.
	/// </summary>
	public class WinPREPState : IInstrumentState
	{
		public const string StateFileName = "WinPREPState.xml";

		private readonly List<WinPREPDeckItem> m_deckList = new List<WinPREPDeckItem>();

		public string ActiveDocument { get; set; }

		public List<WinPREPDeckItem> WinPREPDeckList
		{
			get { return m_deckList; }
		}

		public List<WinPREPOnDeckLabwareItem> WinPREPOnDeckLabwareItems { get; set; }

		public static string FilePath
		{
			get { return Path.Combine(InstrumentFiles.WorkingDirectory, StateFileName); }
		}

		/// <summary>
		/// The state in the file, or null when there is no file.
		/// </summary>
		public static WinPREPState Load()
		{
			return File.Exists(FilePath) ? InstrumentFiles.Read<WinPREPState>(FilePath) : null;
		}

		public void DeleteXmlFile()
		{
			if (File.Exists(FilePath))
			{
				File.SetAttributes(FilePath, FileAttributes.Normal);
				File.Delete(FilePath);
			}
		}
	}

	public class WinPREPDeckItem
	{
		public string Name { get; set; }
		public double X { get; set; }
		public double Y { get; set; }
		public double XWidth { get; set; }
		public double YDepth { get; set; }
		public double Height { get; set; }
	}

	public class WinPREPOnDeckLabwareItem
	{
		public string InstanceName { get; set; }
		public string PlateId { get; set; }
		public string Name { get; set; }
		public string ImageFileName { get; set; }
		public string DeckImageFileName { get; set; }
		public string FileName { get; set; }
		public string SupportFileName { get; set; }
		public string SupportName { get; set; }
		public string SupportInstanceName { get; set; }
		public string DeckPositionDisplayName { get; set; }
		public string StorageLocation { get; set; }
		public string PartNumber { get; set; }
		public string Vendor { get; set; }
		public int NumberOfReagentPositions { get; set; }
		public int Rotation { get; set; }
		public double X { get; set; }
		public double Y { get; set; }
		public double XWidth { get; set; }
		public double YDepth { get; set; }
		public double Height { get; set; }
		public double SupportedLabwareHeight { get; set; }
	}

	internal static class InstrumentFiles
	{
		public static string WorkingDirectory
		{
			get { return Path.GetDirectoryName(typeof(InstrumentFiles).Assembly.Location); }
		}

		public static T Read<T>(string file)
		{
			using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
			}
		}
	}
}
