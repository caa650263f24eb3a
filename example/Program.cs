// What a front end does with the library, on the WinPREP stand-in: list the protocol categories,
// open a protocol and run it, printing what the instrument reports.
using System;
using System.IO;
using System.Threading;
using DRALAREN.Guide.Common;
using DRALAREN.WinPREP.ManagedCode;

/// <summary>
/// Acts as both the event sink and the request visitor of the model: it prints each report it
/// receives, and it signals Completed when execution completes so that Main can stop waiting.
/// </summary>
class FrontEnd : IInstrumentEvents, IInstrumentRequestVisitor
{
	/// <summary>
	/// This starts unsignalled, and Main waits on it after starting the run. Because it is a
	/// manual-reset event, it stays set once set, so a completion that arrives before Main reaches
	/// WaitOne still counts.
	/// </summary>
	public readonly ManualResetEvent Completed = new ManualResetEvent(false);

	public void NotifyProcedureStarted(string procedureName) { Console.WriteLine("  started " + procedureName); }
	public void ProcedureCompleted(int statusCode) { Console.WriteLine("  procedure completed, status " + statusCode); }
	public void NotifyStatus(int statusCode, string statusText) { Console.WriteLine("  status " + statusCode + ": " + statusText); }
	public void ReportTypedStatus(int statusType, string statusText) { Console.WriteLine("  typed status " + statusType + ": " + statusText); }
	public void Visit(UserQueryDialogRequest request) { Console.WriteLine("  user query of " + request.QueryItems.Count + " items"); }

	public void ExecutionCompleted(int statusCode)
	{
		Console.WriteLine("  execution completed, status " + statusCode);
		Completed.Set();
	}
}

static class Program
{
	static int Main()
	{
		FrontEnd frontEnd = new FrontEnd();
		// The same object is passed as both the event sink and the request visitor.
		WinPREPModel model = new WinPREPModel(frontEnd, frontEnd);
		string folder = model.GetWorkingDirectory();
		string protocol = Path.Combine(folder, "Serial Dilution.mpt");
		// The protocol is written into the model's working directory before OpenProtocol is given
		// its path.
		File.WriteAllText(protocol, "1,Prepare\n2,Add Buffer\n1,Dilute\n2,Mix\n3,Wash Tips\n1,Finish\n");
		// This writes two categories with one protocol each. Only Serial Dilution.mpt is written
		// to the folder.
		File.WriteAllText(Path.Combine(folder, "Categories.xml"),
			"<ArrayOfCategoryModel><CategoryModel Name=\"Dilutions\"><ProtocolList><ProtocolModel FileName=\"Serial Dilution.mpt\" Description=\"1:2 series\" /></ProtocolList></CategoryModel>" +
			"<CategoryModel Name=\"Maintenance\"><ProtocolList><ProtocolModel FileName=\"Flush.mpt\" Description=\"Flush the lines\" /></ProtocolList></CategoryModel></ArrayOfCategoryModel>");

		CategoryListViewModel categories = new CategoryListViewModel();
		categories.Load(model);
		Console.WriteLine("Categories:");
		foreach (CategoryViewModel category in categories.CategoryViewModelList)
		{
			Console.WriteLine("  " + category.Name);
			foreach (ProtocolViewModel protocolViewModel in category.ProtocolViewModelList)
			{
				Console.WriteLine("    " + protocolViewModel.FileName + " (" + protocolViewModel.Description + ")");
			}
		}

		if (!model.OpenProtocol(protocol))
		{
			Console.WriteLine("The protocol could not be opened.");
			return 1;
		}
		Console.WriteLine("Procedures:");
		foreach (ProcedureModel procedure in model.ProcedureList)
		{
			// Each nesting level indents by two spaces, so a procedure at level 2 gets four spaces
			// before its name.
			Console.WriteLine("  " + new string(' ', 2 * procedure.NestedLevel) + procedure.Name + " (level " + procedure.NestedLevel + ")");
		}

		Console.WriteLine("Run:");
		// The && short-circuits, so when RunProcedureList returns false there is no wait.
		// Otherwise WaitOne gives false if ExecutionCompleted has not fired within 30 seconds.
		bool completed = model.RunProcedureList() && frontEnd.Completed.WaitOne(TimeSpan.FromSeconds(30));
		// Shutdown is called whether the run completed or timed out.
		model.Shutdown();
		// The exit code is 0 only when the run started and its completion arrived in time.
		return completed ? 0 : 1;
	}
}
