using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DRALAREN.Guide.Common;
using DRALAREN.WinPREP.ManagedCode;

/// <summary>
/// The data files of the tests, in the data model's working directory (the library's folder), and
/// the deck list that LabwareViewModel loads once.
/// </summary>
internal static class TestData
{
	public static readonly WinPREPModel DataModel = new WinPREPModel(true);

	public static string Dir
	{
		get { return DataModel.GetWorkingDirectory(); }
	}

	static TestData()
	{
		Write("Decks.XML", @"<ArrayOfDeckModel>
  <DeckModel Name=""Var-Left"" FriendlyName=""Left Deck"" />
  <DeckModel Name=""Var-DPC-Shaker"" FriendlyName=""Shaker"" />
  <DeckModel Name=""Var-Right"" FriendlyName=""Right Deck"" />
</ArrayOfDeckModel>");
		DeckListModel.DataModel = DataModel;
	}

	public static string Write(string name, string text)
	{
		string path = Path.Combine(Dir, name);
		File.WriteAllText(path, text);
		return path;
	}

	public static void Serialize<T>(string name, T value)
	{
		using (FileStream stream = new FileStream(Path.Combine(Dir, name), FileMode.Create))
		{
			new XmlSerializer(typeof(T)).Serialize(stream, value);
		}
	}

	public static bool Exists(string name)
	{
		return File.Exists(Path.Combine(Dir, name));
	}

	public static void Delete(params string[] names)
	{
		foreach (string name in names)
		{
			File.Delete(Path.Combine(Dir, name));
		}
	}

	/// <summary>
	/// Writes the instrument state file that the WinPREP program leaves for the front end.
	/// </summary>
	public static void WriteState(List<WinPREPOnDeckLabwareItem> labware, params WinPREPDeckItem[] decks)
	{
		WinPREPState state = new WinPREPState { ActiveDocument = "protocol.mpt", WinPREPOnDeckLabwareItems = labware };
		state.WinPREPDeckList.AddRange(decks);
		Serialize(WinPREPState.StateFileName, state);
	}

	public static LabwareModel Labware(string instanceName, string position, string supportFileName = "")
	{
		return new LabwareModel { LabwareInstanceName = instanceName, LabwareName = instanceName, LabwareFileName = instanceName + ".lbw", Position = position, SupportFileName = supportFileName };
	}
}

/// <summary>
/// A front end's IInstrumentEvents and IInstrumentRequestVisitor that keeps what it hears.
/// </summary>
internal class RecordingFrontEnd : IInstrumentEvents, IInstrumentRequestVisitor
{
	public readonly List<string> Events = new List<string>();
	public readonly List<UserQueryDialogRequest> Requests = new List<UserQueryDialogRequest>();

	public void ExecutionCompleted(int statusCode) { Add("ExecutionCompleted " + statusCode); }
	public void ProcedureCompleted(int statusCode) { Add("ProcedureCompleted " + statusCode); }
	public void NotifyStatus(int statusCode, string statusText) { Add("NotifyStatus " + statusCode + " " + statusText); }
	public void NotifyProcedureStarted(string procedureName) { Add("Started " + procedureName); }
	public void ReportTypedStatus(int statusType, string statusText) { Add("TypedStatus " + statusType + " " + statusText); }
	public void Visit(UserQueryDialogRequest request) { lock (Requests) Requests.Add(request); }

	private void Add(string text)
	{
		lock (Events)
		{
			Events.Add(text);
			System.Threading.Monitor.PulseAll(Events);
		}
	}

	/// <summary>
	/// Waits until an event starting with the text has come, and gives a copy of all events so far.
	/// </summary>
	public List<string> WaitFor(string text, int count = 1)
	{
		lock (Events)
		{
			System.DateTime end = System.DateTime.Now.AddSeconds(10);
			while (Events.FindAll(e => e.StartsWith(text)).Count < count && System.DateTime.Now < end)
			{
				System.Threading.Monitor.Wait(Events, 100);
			}
			return new List<string>(Events);
		}
	}

	public void Clear()
	{
		lock (Events) Events.Clear();
	}
}
