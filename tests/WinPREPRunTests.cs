/*
 * Drives WinPREPModel through whole runs of a small protocol file. The test plays the instrument's
 * side through Script, raising its events and checking its state, while RecordingFrontEnd collects
 * what the model passes on. Each test opens Protocol.mpt, whose lines give a nesting level and a
 * procedure name, runs it, and waits on the recorded events with WaitFor. Dispose shuts the model
 * down after every test. The constructor deletes ProtocolTimes.xml first, so timings stored by
 * earlier tests do not feed the remaining-time estimates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DRALAREN.Guide.Common;
using DRALAREN.WinPREP.LightsController;
using DRALAREN.WinPREP.ManagedCode;
using Xunit;

/// <summary>
/// WinPREPModel over the WinPREP stand-in; the test plays the instrument's script where one is needed.
/// </summary>
public class WinPREPRunTests : IDisposable
{
	private readonly RecordingFrontEnd m_frontEnd = new RecordingFrontEnd();
	private readonly WinPREPModel m_model;
	private readonly string m_protocol;

	public WinPREPRunTests()
	{
		// Level 1 is top level: Main holds Wash, which holds Rinse, and Finish is a second
		// top-level procedure.
		m_protocol = TestData.Write("Protocol.mpt", "1,Main\n2,Wash\n3,Rinse\n1,Finish\n");
		TestData.Delete("ProtocolTimes.xml");
		// The one front end serves both as event sink and as request visitor.
		m_model = new WinPREPModel(m_frontEnd, m_frontEnd);
	}

	public void Dispose()
	{
		m_model.Shutdown();
	}

	/// <summary>
	/// The running WinPREP program, as the instrument's script reaches it.
	/// </summary>
	private static WinPREP.Application Script
	{
		// Gives a new proxy on every access. Comparing two results with Assert.Same tells whether
		// the same WinPREP program is still running.
		get { return new WinPREP.ProxyApplication().Application; }
	}

	/// <summary>
	/// The expected event order of one full run. Each top-level procedure is reported started twice
	/// and ends with ProcedureCompleted 0, and the run closes with an EndTest procedure and
	/// ExecutionCompleted 0.
	/// </summary>
	private static readonly string[] OneRun =
	{
		"Started Main", "Started Main", "Started Wash", "Started Rinse", "ProcedureCompleted 0",
		"Started Finish", "Started Finish", "ProcedureCompleted 0", "Started EndTest", "ExecutionCompleted 0"
	};

	[Fact]
	public void AProtocolIsOpenedAndRunToTheEndTwice()
	{
		Assert.True(m_model.OpenProtocol(m_protocol));
		// NestedLevel is the file's level minus one.
		Assert.Equal(new[] { "Main 0", "Wash 1", "Rinse 2", "Finish 0" }, m_model.ProcedureList.Select(p => p.Name + " " + p.NestedLevel));

		Assert.True(m_model.RunProcedureList());
		Assert.Equal(OneRun, m_frontEnd.WaitFor("ExecutionCompleted"));
		Assert.True(m_model.ProtocolDone);

		m_frontEnd.Clear();
		// A second run on the same open protocol is expected to give exactly the same events.
		Assert.True(m_model.RunProcedureList());
		Assert.Equal(OneRun, m_frontEnd.WaitFor("ExecutionCompleted"));
		Assert.Equal("Janus", m_model.GetInstrumentType());
	}

	[Fact]
	public void AMalformedProcedureEntryFailsTheOpen()
	{
		// A line without a comma, a level that is not a number, and a missing file each fail the
		// open.
		Assert.False(m_model.OpenProtocol(TestData.Write("Bad.mpt", "1,Main\nWash\n")));
		Assert.False(m_model.OpenProtocol(TestData.Write("Bad.mpt", "1,Main\nx,Wash\n")));
		Assert.False(m_model.OpenProtocol(Path.Combine(TestData.Dir, "Missing.mpt")));
	}

	[Fact]
	public void TheInitialUserQueryGoesToTheVisitor()
	{
		Assert.True(m_model.OpenProtocol(m_protocol));
		// Without UserQuery1.XML there is no initial query.
		Assert.False(m_model.GetInitialUserQuery(m_frontEnd));

		UserQueryDialogRequest request = new UserQueryDialogRequest { IsInitiaUserQuery = true };
		request.QueryItems.Add(new UserQueryItem { RuntimeVariableName = "Volume", ControlType = "FloatEditBox" });
		TestData.Serialize("UserQuery1.XML", request);
		Assert.True(m_model.GetInitialUserQuery(m_frontEnd));
		Assert.Equal("Volume", m_frontEnd.Requests.Single().QueryItems.Single().RuntimeVariableName);

		// Opening the protocol again deletes the query file.
		Assert.True(m_model.OpenProtocol(m_protocol));
		Assert.False(TestData.Exists("UserQuery1.XML"));
	}

	[Fact]
	public void TheScriptsReportsReachTheFrontEndDuringAPausedRun()
	{
		Assert.True(m_model.OpenProtocol(m_protocol));
		// Logon is expected to reach the program as its logged-on user.
		m_model.Logon("operator", "secret", "LAB");
		Assert.Equal("operator", Script.LoggedOnUser);
		// When paused before starting, the run still reports procedures up to Rinse, after which
		// the program is paused.
		m_model.Pause();
		Assert.True(m_model.RunProcedureList());
		m_frontEnd.WaitFor("Started Rinse");
		Assert.True(Script.Paused);
		Assert.False(m_model.ProtocolDone);
		Assert.Equal("Main", m_model.CurrentTopLevelProcedureName);

		Script.RaiseNotifyStatus(5, "Aspirating");
		UserQueryDialogRequest request = new UserQueryDialogRequest();
		request.QueryItems.Add(new UserQueryItem { RuntimeVariableName = "Barcode" });
		TestData.Serialize(MslRequest.RequestFileName, request);
		// The request is read from the request file and reaches the visitor before this call
		// returns, as the next line checks at once.
		Script.RaiseExecuteMslRequest();
		Assert.Equal("Barcode", m_frontEnd.Requests.Single().QueryItems.Single().RuntimeVariableName);
		m_model.SingleStep();
		Assert.Equal(SingleStepModeEnum.SingleStep, m_model.SingleStepMode);
		Assert.True(Script.SingleStepMode);
		// Typed status 6 takes the model out of single step mode.
		Script.RaiseReportTypedStatus(6, "left single step");
		Assert.Equal(SingleStepModeEnum.RunToEnd, m_model.SingleStepMode);

		m_model.Resume();
		List<string> events = m_frontEnd.WaitFor("ExecutionCompleted");
		// Besides start and completion events, only the status and typed status raised by the
		// script appear.
		Assert.Equal(new[] { "NotifyStatus 5 Aspirating", "TypedStatus 6 left single step" }, events.Where(e => !e.StartsWith("Started") && !e.Contains("Completed")));
		Assert.Equal("ExecutionCompleted 0", events.Last());
		Assert.False(Script.Paused);
	}

	[Fact]
	public void AnAbortEndsTheRunAndTheNextRunWorks()
	{
		Assert.True(m_model.OpenProtocol(m_protocol));
		m_model.Pause();
		Assert.True(m_model.RunProcedureList());
		m_frontEnd.WaitFor("Started Rinse");
		// Abort ends both the procedure and the run with code 3 before Finish starts, and the
		// following run is whole again.
		m_model.Abort();
		List<string> events = m_frontEnd.WaitFor("ExecutionCompleted");
		Assert.Equal(new[] { "ProcedureCompleted 3", "ExecutionCompleted 3" }, events.Skip(events.Count - 2));
		Assert.DoesNotContain("Started Finish", events);

		m_frontEnd.Clear();
		Assert.True(m_model.RunProcedureList());
		Assert.Equal(OneRun, m_frontEnd.WaitFor("ExecutionCompleted"));
	}

	[Fact]
	public void LoopReportsGiveTheTimeRemainingAndTheTimesAreKeptForTheNextModel()
	{
		Assert.True(m_model.OpenProtocol(m_protocol));
		m_model.Pause();
		m_model.RunProcedureList();
		m_frontEnd.WaitFor("Started Rinse");
		// Typed status 0 reports 4 iterations left in Main, and status 3 reports 2 left about 1.1
		// seconds later. Two iterations took about 1 second, so the model is expected to send
		// typed status 4 with 1 second for the 2 left, ahead of that second report.
		Script.RaiseReportTypedStatus(0, "4,Main");
		Thread.Sleep(1100);
		Script.RaiseReportTypedStatus(3, "2,Main");
		m_model.Resume();
		List<string> events = m_frontEnd.WaitFor("ExecutionCompleted");
		Assert.Equal(new[] { "TypedStatus 0 4,Main", "TypedStatus 4 1", "TypedStatus 3 2,Main" }, events.Where(e => e.StartsWith("TypedStatus")));
		// No typed status 2 is expected from the model.
		Assert.DoesNotContain(events, e => e.StartsWith("TypedStatus 2"));

		// After Shutdown, ProtocolTimes.xml holds the measured times under the protocol's path.
		m_model.Shutdown();
		ProtocolTime stored = ProtocolExecutionTimeLocator.Deserialize(Path.Combine(TestData.Dir, "ProtocolTimes.xml")).ProtocolTimes.Single(p => p.ProtocolName == m_protocol);
		Assert.Equal(new[] { "Main", "Wash", "Rinse", "Finish" }, stored.ProcedureTimes.Select(p => p.ProcedureName));
		// Main counted the 2 iterations between its two reports.
		Assert.Equal(2, stored.ProcedureTimes[0].CumulativeIterations);

		// A new model estimates from the stored times: 1 second for 2 iterations, 4 iterations left.
		RecordingFrontEnd frontEnd = new RecordingFrontEnd();
		WinPREPModel next = new WinPREPModel(frontEnd, frontEnd);
		try
		{
			Assert.True(next.OpenProtocol(m_protocol));
			next.Pause();
			next.RunProcedureList();
			frontEnd.WaitFor("Started Rinse");
			Script.RaiseReportTypedStatus(0, "4,Main");
			Script.RaiseReportTypedStatus(3, "1,Main");
			Assert.Contains("TypedStatus 4 2", frontEnd.Events);
			next.Abort();
		}
		finally
		{
			next.Shutdown();
		}

		// A procedure not stored gives no estimate; one whose stored passes counted no iterations
		// is estimated from the current pass: 1 second for 2 iterations, 3 left.
		ProtocolTime times = new ProtocolTime();
		times.ProcedureTimes.Add(new ProcedureTime { ProcedureName = "Main", Iterations = 2, ElapsedTime = 1, CumulativeElapsedTime = 5 });
		Assert.Equal(0, times.GetRemainingTime("Other", 3));
		// 1 second for 2 iterations, times 3 left, is 1.5, which is expected back as 1.
		Assert.Equal(1, times.GetRemainingTime("Main", 3));
	}

	[Fact]
	public void CleanupDeletesTheRunsDataFilesAndTheStateIsRead()
	{
		// Saving empty labware and storage lists and writing a state file give Cleanup something
		// to delete.
		new LabwareListModel().Save(m_model);
		new StorageListModel().Save(m_model);
		TestData.WriteState(new List<WinPREPOnDeckLabwareItem>());
		Assert.Equal("protocol.mpt", m_model.GetInstrumentState().ActiveDocument);

		m_model.Cleanup();
		Assert.False(TestData.Exists("~JAAData1.xml"));
		Assert.False(TestData.Exists("~JAAData2.XML"));
		Assert.Null(m_model.GetInstrumentState());
		// This model gives null here, where the Maestro model gives an empty list after Cleanup.
		Assert.Null(m_model.GetLabwareOnDeck());
		Assert.Equal(string.Empty, m_model.GetJAAVersion());
	}

	[Fact]
	public void TheShutdownEndsTheRunnerPutsTheLightsBackAndClosesWinPREP()
	{
		RecordingFrontEnd frontEnd = new RecordingFrontEnd();
		// With the third argument true, the lights are expected to be dim and blinking once the
		// model is built.
		WinPREPModel model = new WinPREPModel(frontEnd, frontEnd, true);
		Assert.True(LightCommands.Instance.DimBlinking);
		WinPREP.Application program = Script;

		model.Shutdown();

		Assert.True(model.IsShuttingDown);
		// The runner thread is read from the private field m_protocolExecutionThread by
		// reflection, so renaming that field breaks this test.
		Thread runner = (Thread)typeof(WinPREPModel).GetField("m_protocolExecutionThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(model);
		Assert.False(runner.IsAlive);
		Assert.False(LightCommands.Instance.DimBlinking);
		Assert.Equal(0, LightCommands.Instance.StatusIntensity);
		// A different application now means the earlier WinPREP program was closed.
		Assert.NotSame(program, Script);

		// With CloseInstrumentControlSoftwareOnShutdown false, the same program stays running
		// after Shutdown.
		WinPREPModel keepsWinPREP = new WinPREPModel(frontEnd, frontEnd) { CloseInstrumentControlSoftwareOnShutdown = false };
		program = Script;
		keepsWinPREP.Shutdown();
		Assert.Same(program, Script);
	}
}
