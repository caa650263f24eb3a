/*
 * Runs protocols on an external instrument application held in m_winPREPApp and relays its
 * callbacks to InstrumentEvents. OpenProtocol loads a protocol file and fills ProcedureList.
 * RunProcedureList then queues the top-level procedures plus "EndTest" and sets
 * m_startProtocolEvent. ProtocolRunner, waiting on that event, runs each queued procedure and
 * blocks on m_procedureCompletionEvent, which ProcedureCompleted, ExecutionCompleted and Abort
 * set. The running flag, abort flag and current procedure name are shared across threads under
 * lock(this). Other methods resolve the working directory from the registry, read deck, labware
 * and activity files from it, and check a user's local group membership and password.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using WinPREP;
using System.Runtime.InteropServices;
using System.DirectoryServices.AccountManagement;
using System.Threading;
using System.Xml.Serialization;
using DRALAREN;
using DRALAREN.Tools;
using DRALAREN.WinPREP.ManagedCode;
using DRALAREN.Guide.Common;
using DRALAREN.WPF.Framework;
using Microsoft.Win32;
using DRALAREN.WinPREP.LightsController;
using System.Security.Principal;

namespace DRALAREN.Guide.Common
{
	public partial class WinPREPModel: BaseDataModel, IDataModel
	{
		#region Members

		/// <summary>
		/// Auto-reset, so each Set releases ProtocolRunner for exactly one protocol run.
		/// </summary>
		private readonly AutoResetEvent m_startProtocolEvent = new AutoResetEvent(false);
		/// <summary>
		/// Auto-reset; set by the completion callbacks, by Abort and by the runner's own abort and
		/// error paths. The runner resets it before each procedure, so a Set left over from an
		/// earlier procedure cannot end the next wait early.
		/// </summary>
		private readonly AutoResetEvent m_procedureCompletionEvent = new AutoResetEvent(false);
		/// <summary>
		/// A named system event, so it is shared with any other process that opens the same name.
		/// It is auto-reset: each successful wait consumes the signal.
		/// </summary>
		private readonly EventWaitHandle m_mslReadyEvent = new EventWaitHandle(false, EventResetMode.AutoReset, @"MslScriptRunningEvent");

		private SingleStepModeEnum m_singleStepMode;
		private string m_currentTopLevelProcedureName;
		private Application m_winPREPApp;
		private global::WinPREP.ProxyApplication m_winPREPAppProxy;
		private Documents m_winPREPDocuments;
		private Document m_winPREPCurrentDocument;
		private ProtocolExecutionTimeLocator m_protocolTimeLocator;

		private Thread m_protocolExecutionThread;
		private List<string> m_proceduresToExecute;
		/// <summary>
		/// Exposed inverted through ProtocolDone; starting false means ProtocolDone is true before
		/// any protocol has run.
		/// </summary>
		private bool m_protocolRunning = false;
		private bool m_abortRequested = false;

		private string _storageListFileName;
		private string _protocolTimesFileName;
		private const string DefaultProtocolTimesFileName = "ProtocolTimes.xml";
		/// <summary>
		/// The leading backslash is needed because these names are appended to the working
		/// directory by string concatenation rather than Path.Combine.
		/// </summary>
		private const string DefaultLabwareListFileName = "\\~JAAData1.xml";
		private const string DefaultStorageFileName = "\\~JAAData2.XML";
		private const string JanusExeName = "JANUS.exe";
		private const string CalmelixTseUserGroup = "Calmelix TSE";
		private const string CalmelixAdminUserGroup = "Calmelix Admin";

		private WindowsIdentity m_applicationAccountIdentity;
		#endregion Members

		#region Constructors

		public WinPREPModel()
			: this(null, null)
		{
		}
		public WinPREPModel(IInstrumentEvents instrumentEvents, DRALAREN.WinPREP.ManagedCode.IInstrumentRequestVisitor instrumentRequestVisitor, bool isStartedFromDesktop)
			: this(instrumentEvents, instrumentRequestVisitor)
		{
			// The flag is stored and the lights are set up only after the chained constructor has
			// run.
			m_isStartedFromDesktop = isStartedFromDesktop;
			InitializeLights(isStartedFromDesktop);
		}

		public WinPREPModel(bool dummy)
        {
            // Concatenation is used on purpose here: Path.Combine would treat the rooted "\~..."
            // name as a full path and drop the directory.
            LabwareListFileName = GetWorkingDirectory() + DefaultLabwareListFileName;
			_storageListFileName = GetWorkingDirectory() + DefaultStorageFileName;
			// Path.Combine is fine here because this name has no leading separator.
			_protocolTimesFileName = Path.Combine(GetWorkingDirectory(), DefaultProtocolTimesFileName);
            InstrumentEvents = null;
            InstrumentRequestVisitor = null;
            EvaluateMode = false;
            InstrumentIsHost = false;
            m_singleStepMode = SingleStepModeEnum.RunToEnd;
            CloseInstrumentControlSoftwareOnShutdown = true;

            ProcedureList = new List<ProcedureModel>();
            m_proceduresToExecute = new List<string>();

            m_protocolTimeLocator = new ProtocolExecutionTimeLocator();

		}

		#endregion Constructors

		#region Public Methods

		public IInstrumentEvents InstrumentEvents { get; set; }
		public DRALAREN.WinPREP.ManagedCode.IInstrumentRequestVisitor InstrumentRequestVisitor { get; set; }
		public List<ProcedureModel> ProcedureList { get; set; }
		public bool EvaluateMode { get; set; }
		public SingleStepModeEnum SingleStepMode 
		{ 
			get 
			{
				return m_singleStepMode;
			}
			protected set
			{
				if (m_singleStepMode != value)
				{
					m_singleStepMode = value;
				}
			}
		}
		public bool InstrumentIsHost { get; set; }
		public bool CloseInstrumentControlSoftwareOnShutdown { get; set; }
		/// <summary>
		/// Status type codes 0 to 6 that ReportTypedStatus compares against its statusType
		/// argument.
		/// </summary>
		public static int ReportStatusProcedureTotalType
		{
			get { return 0; }
		}

		public static int ReportStatusProcedureProgressType
		{
			get { return 1; }
		}
		public static int ReportStatusProcedureStartedType
		{
			get { return 2; }
		}
		public static int ReportStatusCalculateRemainingTimeType
		{
			get { return 3; }
		}
		public static int ReportStatusTimeRemainingType
		{
			get { return 4; }
		}
		public static int ReportStatusStoreLoopTimeType
		{
			get { return 5; }
		}
		public static int ReportStatusExitedSingleStepModeType
		{
			get { return 6; }
		}
		/// <summary>
		/// Reads the inverse of m_protocolRunning under the lock. The setter also forces RunToEnd
		/// and clears the current top-level name, so marking a protocol as started or done both
		/// leave single-step mode.
		/// </summary>
		public bool ProtocolDone
		{
			get
			{
				bool protocolDone;
				lock (this)
				{
					const string returnMessage = "WinPREPModel::ProtocolDone - ";

					protocolDone = !m_protocolRunning;
					Trace.WriteLine(returnMessage + protocolDone);
				}
				return protocolDone;
			}
			private set
			{
				lock (this)
				{
					SingleStepMode = SingleStepModeEnum.RunToEnd; // turn off single step the end of the protocol
					m_currentTopLevelProcedureName = null;
					m_protocolRunning = !value;
				}
			}
		}
		public string CurrentTopLevelProcedureName
		{
			get
			{
				lock (this)
				{
					return m_currentTopLevelProcedureName;
				}
			}
			private set
			{
				lock (this)
				{
					if (m_currentTopLevelProcedureName != value)
					{
						m_currentTopLevelProcedureName = value;
					}
				}
			}
		}
		/// <summary>
		/// Blocks until the named event is signalled. If the wait throws, the exception is only
		/// logged and the method continues as if signalled. Because the wait consumes the
		/// auto-reset signal, the event is set again at the end so the next waiter passes too.
		/// </summary>
		public void WaitForMslScriptReady()
		{
			try
			{
				Trace.WriteLine("WinPREPModel::WaitForMslScriptReady - Waiting for MslScriptReady");
				m_mslReadyEvent.WaitOne();
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message);
			}
			Trace.WriteLine("WinPREPModel::WaitForMslScriptReady - MslScriptReady");
			// Event was received, turn off instrument light blinking, then signal the event again.
			LightCommands.Instance.CancelDimBlink();
			m_mslReadyEvent.Set();
		}

		public void Pause()
		{
			m_winPREPApp.Pause();
		}

		public void Logon(string userName, string password, string domain)
		{
			m_winPREPApp.Logon(userName, password, domain);
		}
		public void SingleStep()
		{
			SingleStepMode = SingleStepModeEnum.SingleStep;
			m_winPREPApp.EnterSingleStepMode();
		}
		/// <summary>
		/// Sends the abort both through an MSL reply and to the application, which also leaves
		/// single-step mode. The flag is set before the completion event is released, so the
		/// waiting ProtocolRunner sees AbortRequested and stops the run.
		/// </summary>
		public void Abort()
		{
			MslRequestReply mslReply = new MslRequestReply();
			mslReply.Abort();

			InternalSendAbort();

			AbortRequested = true;
			m_procedureCompletionEvent.Set();
		}

		public void Resume()
		{
			SingleStepMode = SingleStepModeEnum.RunToEnd;
			m_winPREPApp.Resume();
		}
		/// <summary>
		/// Cleanup runs first so that labware, state and storage files from an earlier protocol are
		/// gone before the new one is opened. Any failure, including procedure names
		/// FillProcedureList rejects, is logged and returns false.
		/// </summary>
		public bool OpenProtocol(string mptFile)
		{
			Cleanup();
			try
			{
				ProcedureList.Clear();
				UserQueryDialogRequest uqdRequest = new UserQueryDialogRequest();
				uqdRequest.DeleteUserQueryFiles();

				Trace.WriteLine(mptFile);

				// These options are set on the application before the document is opened and its
				// ProcedureList is read.
				m_winPREPApp.ProcedureScript = true;
				m_winPREPApp.ProcedureListReturnsWinPREPNames = true;
				m_winPREPApp.TrackLastOpenedDocumentForRuns = true;
				m_winPREPApp.ProcedureListReturnsAllProcedures = true;

				m_winPREPCurrentDocument = m_winPREPDocuments.Open(mptFile, string.Empty) as Document;
				string[] procedureNames = m_winPREPApp.ProcedureList as string[];
				if (!FillProcedureList(procedureNames))
				{
					throw new Exception("Procedure Names were not recognized");
				}

				// Before the sequences are dispatched for execution, we need to check for an
				// initial user query. If any exist, the user must fill them in so that the mpt
				// sequences will have complete data.
				m_winPREPApp.RunInitialUserQuery();

				// The timing locator gets the procedure names and the protocol file path, so
				// timings recorded during the run are attributed to this protocol.
				m_protocolTimeLocator.SetExecutingProtocolProcedureNames(procedureNames);
				m_protocolTimeLocator.ExecutingProtocolName = mptFile;
			}
			catch (Exception e)
			{
				Trace.WriteLine("OpenProtocol failed " + e.Message);
				return false;
			}
			return true;
		}

        /// <summary>
        /// Runs an MSL request built from UserQuery1.XML in the working directory; returns false
        /// only if that throws.
        /// </summary>
        public bool GetInitialUserQuery(DRALAREN.WinPREP.ManagedCode.IInstrumentRequestVisitor instrumentRequestVisitor)
        {
            try
            {
                const string UserQueryFileName = @"UserQuery1.XML";
                string userQueryFileName = Path.Combine(GetWorkingDirectory(), UserQueryFileName);
				MslRequest.RunMslRequest(instrumentRequestVisitor, userQueryFileName);

                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine("GetInitialUserQuery failed " + e.Message);
            }
            return false;
        }

		/// <summary>
		/// Polls ProtocolDone every 100 ms for up to 10 seconds. If an earlier protocol is still
		/// running after that, it returns false without starting anything. It then kills leftover
		/// "Msl" processes and rebuilds the procedure list from the application.
		/// </summary>
		public bool RunProcedureList()
		{
			Trace.WriteLine("WinPREPModel::RunProcedureList entered.");


			DateTime start = DateTime.Now;

			while (!ProtocolDone)
			{
				Trace.WriteLine("WinPREPModel::RunProcedureList - Waiting for ProtocolDone.");
				Thread.Sleep(100);
				DateTime now = DateTime.Now;
				TimeSpan ts = now.Subtract(start);
				if (ts.TotalSeconds > 10.0)
				{
					Trace.WriteLine("WinPREPModel::RunProcedureList - Waiting for ProtocolDone took too long!");
					return false;
				}
			}

			Trace.WriteLine("WinPREPModel::RunProcedureList - ProtocolDone is true.");

			CleanupExecutionEngineProcess();

			try
			{
				string[] procedureNames = m_winPREPApp.ProcedureList as string[];
				if (!FillProcedureList(procedureNames))
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("WinPREPModel::RunProcedureList Exception: " + Misc.BuildExceptionMessage(ex, true));

				return false;
			}

			// Setting ProtocolDone to false marks the protocol as running before the runner is
			// released.
			ProtocolDone = false;

			m_proceduresToExecute.Clear();
			foreach (ProcedureModel model in ProcedureList)
			{
				// Only top-level procedures are queued; NestedLevel 0 comes from a list entry
				// starting with "1,".
				if (model.NestedLevel == 0)
				{
					m_proceduresToExecute.Add(model.Name);
				}
			}

			// Add Standard procedures
			m_proceduresToExecute.Add("EndTest");

			// Releases ProtocolRunner, which copies m_proceduresToExecute when it wakes.
			m_startProtocolEvent.Set();

			Trace.WriteLine("WinPREPModel::RunProcedureList end");

			return true;
		}

		public bool IsShuttingDown { get; private set; }

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Leaves single-step mode before telling the application to abort.
		/// </summary>
		protected void InternalSendAbort()
		{
			SingleStepMode = SingleStepModeEnum.RunToEnd; // turn off single step the end of the protocol
			m_winPREPApp.Abort();
		}
		/// <summary>
		/// Each entry has the form "level,name" and is split at the first comma only, so names may
		/// contain commas. Levels are made zero-based: "1,Main" gives NestedLevel 0 and "2,Sub"
		/// gives 1. Null input returns false with the list untouched; a malformed entry returns
		/// false, leaving the entries added so far.
		/// </summary>
		protected bool FillProcedureList(string[] procedureNames)
		{
			if (procedureNames == null)
			{
				return false;
			}

			ProcedureList.Clear();
			for (int i = 0; i < procedureNames.Length; i++)
			{
				string procedureName = procedureNames[i];
				string[] tokens = procedureName.Split(new char[] { ',' }, 2);
				if (tokens.Length != 2)
				{
					return false;
				}

				int nested;
				if (int.TryParse(tokens[0], out nested))
				{
					--nested;
					ProcedureList.Add(new ProcedureModel { Name = tokens[1], NestedLevel = nested });
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		private void ExecuteMslRequest()
		{
			// Requests that arrive during shutdown are dropped.
			if (IsShuttingDown)
			{
				Trace.WriteLine("WinPREPModel::ExecuteMslRequest received while shutting down - ignoring");
				return;
			}
			Trace.WriteLine("WinPREPModel::ExecuteMslRequest received.");
			// Runs the MSL request under the application account's identity. Undo restores the
			// caller's identity afterwards, also when the request throws.
			WindowsImpersonationContext operationsContext = m_applicationAccountIdentity.Impersonate();
			try
			{
				MslRequest.RunMslRequest(InstrumentRequestVisitor);
			}
			finally
			{
				operationsContext.Undo();
			}
		}

		/// <summary>
		/// ProtocolDone is set before the completion event, so a ProtocolRunner woken by it sees
		/// the protocol as finished and stops waiting for more procedures. The lights resume
		/// blinking even during shutdown; only forwarding to InstrumentEvents is skipped.
		/// </summary>
		private void ExecutionCompleted(int status)
		{
			Trace.WriteLine("WinPREPModel::ExecutionCompleted - status = " + status + ".");

			// Protocol execution is complete.  Resume LED blinking for Janus.
			LightCommands.Instance.ResumeDimBlink();

			ProtocolDone = true;
			m_procedureCompletionEvent.Set();

			if (!IsShuttingDown)
			{
			InstrumentEvents.ExecutionCompleted(status);
			}
			else
			{
				Trace.WriteLine("WinPREPModel::ExecutionCompleted received while shutting down - ignoring");
			}

			Trace.WriteLine("WinPREPModel::ExecutionCompleted done");
		}
		private void ProcedureCompleted(int status)
		{
			Trace.WriteLine("WinPREPModel::ProcedureCompleted, status = " + status + ".");
			// Status 3 with application error code -2 triggers a full Abort. Status 3 with any
			// other error code only marks the protocol done, so the runner stops after this
			// procedure.
			if (status == 3)
			{
				if (m_winPREPApp.ErrorCode == -2)
				{
					Trace.WriteLine("WinPREPModel::ProcedureCompleted aborted on procedure not found");
					Abort();
				}
				else
				{
					// protocol will complete with errors, but we don't want subsequent procedures to run.
					Trace.WriteLine("WinPREPModel::ProcedureCompleted protocol done due to procedure complete with errors");
					ProtocolDone = true;
				}
			}

			if (!IsShuttingDown)
			{
			InstrumentEvents.ProcedureCompleted(status);
			}
			else
			{
				Trace.WriteLine("WinPREPModel::ProcedureCompleted received while shutting down");
			}

			// Set after forwarding, so the client has seen the completion before ProtocolRunner
			// moves on.
			m_procedureCompletionEvent.Set();

			Trace.WriteLine("WinPREPModel::ProcedureCompleted done");
		}
		private void NotifyStatus(int statusCode, string statusText)
		{
			if (IsShuttingDown)
			{
				Trace.WriteLine("WinPREPModel::NotifyStatus received while shutting down - ignoring");
				return;
			}
			Trace.WriteLine("WinPREPModel::NotifyStatus - statusCode = " + statusCode + ", statusText = " + statusText + ".");
			InstrumentEvents.NotifyStatus(statusCode, statusText);
		}
		/// <summary>
		/// Dispatches on status type; unless type 2 turns it off, the original status is also
		/// forwarded to InstrumentEvents afterwards.
		/// </summary>
		private void ReportTypedStatus(int statusType, string statusText)
		{
			if (IsShuttingDown)
			{
				Trace.WriteLine("WinPREPModel::ReportTypedStatus received while shutting down - ignoring");
				return;
			}
			Trace.WriteLine("WinPREPModel::ReportTypedStatus - " + statusType + ", statusText = " + statusText + ".");


			bool callInstrumentEvents = true;
			// Type 0 text is "limit,name"; the loop limit is stored per procedure.
			if (statusType == ReportStatusProcedureTotalType)
			{
				int loopLimit = 0;
				string procedureName = string.Empty;
				ParseReportStatusProgress(statusText, out loopLimit, out procedureName);
				m_protocolTimeLocator.SetProcedureLoopLimit(procedureName, loopLimit);
			}
			// Type 3 text is "progress,name". With limit 10 and progress 4, 10 - 4 + 1 = 7
			// iterations remain, counting the current one. An estimate is sent as type 4 only when
			// there is a loop limit and this is not the first pass. The original type 3 status is
			// still forwarded afterwards.
			if (statusType == ReportStatusCalculateRemainingTimeType)
			{
				int progress = 0;
				string procedureName = statusText;
				ParseReportStatusProgress(statusText, out progress, out procedureName);

				int loopLimit = m_protocolTimeLocator.GetProcedureLoopLimit(procedureName);
				int loopIterationsRemaining = (loopLimit - progress) + 1; // for the current iteration

				// store the current iteration time
				m_protocolTimeLocator.SetProcedureIterationTime(procedureName, progress);

				// only calculate time remaining when need to
				// i.e. not protocols with no looping or in the first iteration 
				if (loopLimit > 0 && progress > 0)
				{
					long timeRemaining = m_protocolTimeLocator.GetRemainingProtocolTime(procedureName, loopIterationsRemaining);

					InstrumentEvents.ReportTypedStatus(ReportStatusTimeRemainingType, timeRemaining.ToString());
				}
			}
			// Type 5 only records the iteration time and is then forwarded unchanged.
			if (statusType == ReportStatusStoreLoopTimeType)
			{
				int progress = 0;
				string procedureName = statusText;
				ParseReportStatusProgress(statusText, out progress, out procedureName);

				// store the iteration time
				m_protocolTimeLocator.SetProcedureIterationTime(procedureName, progress);
			}

			// Type 2 text is "name, ParentProcedureName=parent". It is reported as
			// NotifyProcedureStarted instead of as a typed status.
			if (statusType == ReportStatusProcedureStartedType)
			{
				callInstrumentEvents = false;
				string[] tokens = statusText.Split(new string[] { @", ParentProcedureName=" }, StringSplitOptions.None);
				string procedureName = tokens[0];
				string parentProcedureName = tokens[1];

				m_protocolTimeLocator.SetProcedureStartTime(procedureName, parentProcedureName);

				InstrumentEvents.NotifyProcedureStarted(procedureName);
			}

			// Type 6 changes state only while in single-step mode, switching back to RunToEnd.
			if (statusType == ReportStatusExitedSingleStepModeType && SingleStepMode == SingleStepModeEnum.SingleStep)
			{
				callInstrumentEvents = true;
				SingleStepMode = SingleStepModeEnum.RunToEnd;
			}

			if (callInstrumentEvents)
			{
			InstrumentEvents.ReportTypedStatus(statusType, statusText);
		}
		}
		/// <summary>
		/// Splits at the first comma into a leading integer and the rest as the name: "3,Dispense"
		/// gives 3 and "Dispense". On failure the value is 0 and the name is empty; callers ignore
		/// the returned flag and use these defaults.
		/// </summary>
		private bool ParseReportStatusProgress(string status, out int value, out string procedureName)
		{
			value = 0;
			procedureName = string.Empty;
			string[] tokens = status.Split(new char[] { ',' }, 2);
			if (tokens.Length == 2 && int.TryParse(tokens[0], out value))
			{
				procedureName = tokens[1];
				return true;
			}
			return false;
		}

		/// <summary>
		/// Runner loop. It waits for a start signal, runs the queued procedures one at a time, then
		/// waits again. It leaves the loop only when IsShuttingDown is seen at the start of a
		/// protocol. An exception ends the thread after it is logged.
		/// </summary>
		private void ProtocolRunner(object thisObject)
		{
			try
			{
				WinPREPModel masterScheduler = thisObject as WinPREPModel;

				// Manual-reset named event; the "Global\" prefix makes it visible across sessions.
				// It is reset at the start of each protocol and polled before each procedure.
				EventWaitHandle abortEvent = new EventWaitHandle(false, EventResetMode.ManualReset, @"Global\JAAAbortRequested");

				while (true)
				{
					Trace.WriteLine("ProtocolRunner - Waiting for start protocol event.");

					masterScheduler.m_startProtocolEvent.WaitOne();

					Trace.WriteLine("ProtocolRunner - Received start protocol event.");
					if (masterScheduler.IsShuttingDown)
					{
						Trace.WriteLine("ProtocolRunner - Quit run thread at start of protocol.");
						break;
					}

					abortEvent.Reset();
					masterScheduler.AbortRequested = false;

					string requestFileName = Path.Combine(GetWorkingDirectory(), @"MslRequest.xml");

					// Any request file left from the previous run is removed before new procedures
					// start.
					if (File.Exists(requestFileName))
					{
						File.Delete(requestFileName);
					}

					// Iterates a copy, so a later RunProcedureList that changes the shared list
					// cannot disturb this loop.
					List<string> copyOfProceduresToExecute = new List<string>(masterScheduler.m_proceduresToExecute);

					foreach (string procedureName in copyOfProceduresToExecute)
					{
						Trace.WriteLine("ProtocolRunner - Start Procedure: " + procedureName);

						// A 1 ms wait acts as a poll. A signalled abort event aborts the
						// application and stops the protocol before the next procedure starts.
						if(abortEvent.WaitOne(1))
						{
							masterScheduler.InternalSendAbort();
							masterScheduler.AbortRequested = true;
							masterScheduler.m_procedureCompletionEvent.Set();
							break;
						}
						masterScheduler.InstrumentEvents.NotifyProcedureStarted(procedureName);

						// Reset before the procedure starts, so only completions for this
						// procedure end the wait below.
						masterScheduler.m_procedureCompletionEvent.Reset();
						try
						{
							masterScheduler.CurrentTopLevelProcedureName = procedureName;
							masterScheduler.m_winPREPApp.RunProcedureEx(procedureName, masterScheduler.EvaluateMode);
						}
						catch (COMException ce)
						{
							switch (ce.ErrorCode)
							{
								// Error 1002 sends an abort; the runner then still waits for the
								// completion event as usual.
								case 1002:
									{
										Trace.WriteLine("RunProcedureEx exception 1002: " + Misc.BuildExceptionMessage(ce, false));

										masterScheduler.InternalSendAbort();
										break;
									}
								// Error 1003 finishes the protocol itself. It releases a thread
								// blocked on the MSL-ready event if that event is not already
								// signalled, sets the completion event and reports completion with
								// status 3. ExecutionCompleted then marks the protocol done, so
								// the wait below returns at once and the loop stops.
								case 1003:
									{
										Trace.WriteLine("RunProcedureEx exception 1003: " + Misc.BuildExceptionMessage(ce, false));


										// cleanup thread blocked at the same time. Set it to release and move on.
										if (!masterScheduler.m_mslReadyEvent.WaitOne(1))
										{
											masterScheduler.m_mslReadyEvent.Set();
										}

										masterScheduler.m_procedureCompletionEvent.Set();
										masterScheduler.ExecutionCompleted(3);

										break;
									}
								default:
									break;
							}
						}

						// Any name containing "EndTest" skips the completion wait. Its timings are
						// saved unless the protocol ran in evaluate mode. Since it is queued last,
						// the runner then returns to waiting for the next start.
						if (procedureName.Contains("EndTest"))
						{
                            // EvaluateMode has it's own set of collected times and is saved only in the UI dir.
							if (!masterScheduler.EvaluateMode)
							{
								// only save the domain proctol execution times
								masterScheduler.m_protocolTimeLocator.StoreProtocolData(_protocolTimesFileName);
							}
							continue;
						}

						Trace.WriteLine("ProtocolRunner - Waiting for procedure completion event.");
						// Blocks until a completion callback, Abort, or one of the error paths
						// above sets the event.
						masterScheduler.m_procedureCompletionEvent.WaitOne();
						Trace.WriteLine("ProtocolRunner - Received m_procedureCompletionEvent, ProtocolDone = " 
							+ masterScheduler.ProtocolDone + " m_abortRequested = " + masterScheduler.m_abortRequested);

						// An abort flag is checked first and cleared, so the next protocol starts
						// without it.
						if (masterScheduler.AbortRequested) // abort from client
						{
							Trace.WriteLine("ProtocolRunner - Abort requested, breaking to wait for another protocol to run.");
							masterScheduler.AbortRequested = false;
							break;
						}
						if (masterScheduler.ProtocolDone) // this couldbe come from an abort
						{
							Trace.WriteLine("ProtocolRunner - Breaking to wait for another protocol to run.");
							break;
						}

						if (masterScheduler.IsShuttingDown)
						{
							Trace.WriteLine("ProtocolRunner - Quit run thread at end of procedure.");
							break;
						}
					}
				}
				Trace.WriteLine("ProtocolRunner - Done");
			}
			catch (Exception e)
			{
				Trace.WriteLine("WinPREPModel::ProtocolRunner Exception: " + Misc.BuildExceptionMessage(e, true));
			}

		}

		/// <summary>
		/// Initialize the instrument status lights.
		/// </summary>
		private void InitializeLights(bool isStartedFromDesktop)
		{
			// From the desktop, the lights controller is reset and given half a second before
			// status lights are enabled.
			if (isStartedFromDesktop)
			{
				LightCommands.Instance.Reset(ResetType.LightsControllerOnly);
				Thread.Sleep(500); // give time for both 24v and 48v dims and blinks to initialize.
			}

			// Enable the status dim/blink lights.
			LightCommands.Instance.InitializeStatusLights();
			LightCommands.Instance.SetStatusColor(StatusSetting.Ready);
		}

		/// <summary>
		/// Clear out light state to be in default software off state.
		/// </summary>
		private void UninitializeLights(bool isStartedFromDesktop)
		{
			// Only blink/dim needs to be turned off.
			LightCommands.Instance.CancelDimBlink();

			// When launched from the desktop, restore the Status lights to "off".
			if (isStartedFromDesktop)
			{
				LightCommands.Instance.SetStatusIntensity(0);
			}
		}

		/// <summary>
		/// Locked so the runner thread and callers of Abort see a consistent flag.
		/// </summary>
		private bool AbortRequested
		{
			get
			{
				lock (this)
				{
					return m_abortRequested;
				}
			}
			set
			{
				lock (this)
				{
					m_abortRequested = value;
				}
			}
		}


		/// <summary>
		/// Cleanup any previously running, but now orphaned execution processe
		/// </summary>
		/// <returns></returns>
		protected bool CleanupExecutionEngineProcess()
		{
			bool success = true;
			try
			{
				Process[] processesByName = Process.GetProcessesByName("Msl");
				if (processesByName.Length != 0)
				{
					success = Misc.KillProcesses(processesByName);
				}
			}
			catch
			{
				success = false;
			}
			return success;
		}


		static string s_ignoreCommErrorsRegistryPath = @"SOFTWARE\Calmelix Instrument Company\MultiPROBE\WinPREP";
		static string s_ignoreCommErrorsRegistryKeyName = @"IgnoreCommError";

		/// <summary>
		/// Reads a string value from the local-machine hive. It returns true only when that value
		/// is "Y" in either case. A missing key, a missing value or a non-string value all give
		/// false.
		/// </summary>
		private static bool GetIgnoreCommErrors()
		{
			RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(s_ignoreCommErrorsRegistryPath, false);
			if (registryKey != null)
			{
				string ignoreCommErrors = registryKey.GetValue(s_ignoreCommErrorsRegistryKeyName) as string;
				registryKey.Close();
				if (ignoreCommErrors == null)
				{
					return false;
				}

				if (String.Compare(ignoreCommErrors.ToUpper(CultureInfo.InvariantCulture), "Y") == 0)
				{
					return true;
				}
				return false;
			}
			return false;
		}

		#endregion Private Methods
		#region Properties
		public string LabwareListFileName { get; set; }
		#endregion Properties

		#region Public Methods

        /// <summary>
        /// Retrieve the deck layout from the deck file in the given directory.
        /// </summary>
        /// <param name="deckFilePath">Deck file directory path</param>
        /// <returns>List of decks</returns>
        public override List<DeckModel> GetDeckLayout(string deckFilePath)
        {
            const string deckFileName = "Decks.XML";
            string path = Path.Combine(deckFilePath, deckFileName);
            return base.GetDeckLayout(path);
        }

        /// <summary>
        /// Checks membership in the TSE group first and the admin group only if that fails, then
        /// validates the password for the trimmed user name. Group lookups use the name as given.
        /// An exception is logged and returns false, possibly with an empty errMessage.
        /// </summary>
        public bool ValidateDirectControlAccess(string userName, string password, out string errMessage)
		{
			errMessage = "";
			if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
			{
				errMessage = Resources.GetString("Msg1063 Empty User Or Password Error");
				return false;
			}

			bool retValue = false;

			// We need a try/catch here in case there is no current user (method returns null).
			try
			{
				using (PrincipalContext context = new PrincipalContext(ContextType.Machine))
				{
					bool usesAdminGroup = false;
					bool usesTseGroup = IsUserMemberOf(userName, CalmelixTseUserGroup, context);

					if (!usesTseGroup)
					{
						usesAdminGroup = IsUserMemberOf(userName, CalmelixAdminUserGroup, context);
					}

					// If neither group's membership is confirmed, need to ask for credentials.
					if (usesTseGroup || usesAdminGroup)
					{
						// Finally, make sure the password is valid:
						retValue = context.ValidateCredentials(userName.Trim(), password);
						if (!retValue)
						{
							errMessage = Resources.GetString("Msg1065 Invalid Password Error");
						}
					}
					else
					{
						errMessage = Resources.GetString("Msg1064 Invalid User Error");
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			return retValue;
		}
		/// <summary>
		/// Retrieve the labware currently on the deck.
		/// </summary>
		/// <returns>The labware on the deck.</returns>
		public List<LabwareModel> GetLabwareOnDeck()
		{
			List<LabwareModel> labwareList = null;
			FileStream fs = null;
			try
			{
				// Open file after ensuring that it is not locked (denyWrite), so no other program can write to it.
				fs = new FileStream(LabwareListFileName, FileMode.Open, FileAccess.Read, FileShare.Read);

				XmlSerializer serializer = new XmlSerializer(typeof(List<LabwareModel>));

				// Set flag to deserialize as if we were loading class. This is needed so that platebase can
				// properly reconstitute the well contents back to their location on the labware in 1536 cavity labware.
				LabwareModel.IsSerializingClassLoad = true;

				labwareList = serializer.Deserialize(fs) as List<LabwareModel>;
			}
			catch(Exception e)
			{
				Trace.WriteLine(e);
			}
			finally
			{
				LabwareModel.IsSerializingClassLoad = false;

				if (labwareList != null)
				{
					foreach (LabwareModel labware in labwareList)
					{
						labware.PostSerializeAction();
					}
				}

				if (fs != null)
				{
					fs.Close();
					fs.Dispose();
				}
			}
			return labwareList;
		}

		/// <summary>
		/// The file name is resolved against the working directory; exceptions pass to the caller
		/// unchanged.
		/// </summary>
		public override List<IActivityModel> GetActivities(string activityListFileName)
		{
			try
			{
				// local variables
				string path = Path.Combine(GetWorkingDirectory(), activityListFileName);
				return base.GetActivities(path);
			}
			catch
			{
				throw;
			}
		}
		public override bool SaveActivities(string activityListFileName, ObservableCollection<ActivityModel> activityList)
		{
			string path = Path.Combine(GetWorkingDirectory(), activityListFileName);
			return base.SaveActivities(path, activityList);
		}

		/// <summary>
		/// Starts from this assembly's directory. If the registry has a "Current Version" value v
		/// and a "Path" value P under the subkey named v, the result becomes P + "\Bin". Any
		/// missing key or empty value is traced and the assembly directory is used. The registry is
		/// read again on every call.
		/// </summary>
		public string GetWorkingDirectory()
		{
			string workingDirectory = Path.GetDirectoryName(typeof(WinPREPModel).Assembly.Location);

			const string MultiProbePathKey = @"SOFTWARE\Calmelix\MultiPROBE II";
			RegistryKey multiProbePathKey = Registry.LocalMachine.OpenSubKey(MultiProbePathKey);
			if (multiProbePathKey != null)
			{
				const string VersionValue = "Current Version";
				string version = multiProbePathKey.GetValue(VersionValue) as string;
				multiProbePathKey.Close();
				if (!string.IsNullOrEmpty(version))
				{
					const string PathValue = "Path";
					string pathSubKey = MultiProbePathKey + @"\" + version;
					RegistryKey multiProbeVersionPathKey = Registry.LocalMachine.OpenSubKey(pathSubKey);
					if (multiProbeVersionPathKey != null)
					{
						string pathString = multiProbeVersionPathKey.GetValue(PathValue) as string;
						multiProbeVersionPathKey.Close();
						if (!string.IsNullOrEmpty(pathString))
						{
							workingDirectory = pathString + @"\Bin";
						}
						else
						{
							Trace.WriteLine("GetInstrumentDataPath failed");
						}
					}
					else
					{
						Trace.WriteLine("GetInstrumentDataPath failed");
					}
				}
				else
				{
					Trace.WriteLine("GetInstrumentDataPath failed");
				}
			}
			else
			{
				Trace.WriteLine("GetInstrumentDataPath failed");
			}

			return workingDirectory;
		}

		/// <summary>
		/// Attributes are reset to Normal before each delete, so a read-only file does not make
		/// File.Delete fail.
		/// </summary>
		public void Cleanup()
		{
			if (File.Exists(LabwareListFileName))
			{
				File.SetAttributes(LabwareListFileName, FileAttributes.Normal);
				File.Delete(LabwareListFileName);
			}

			WinPREPState instrumentState = new WinPREPState();
			instrumentState.DeleteXmlFile();

			if (File.Exists(_storageListFileName))
			{
				File.SetAttributes(_storageListFileName, FileAttributes.Normal);
				File.Delete(_storageListFileName);
			}
		}



		public bool ShutDownClient()
		{
			return true;
		}
		public string GetInstrumentType()
		{
			return GetInstrumentType(BaseDataModel.InstrumentType.Janus);
		}

		/// <summary>
		/// Formats the JANUS.exe file version as major.minor.build. A missing file gives an empty
		/// string; other exceptions reach the caller.
		/// </summary>
		public string GetJAAVersion()
		{
			try
			{
				FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(Path.Combine(GetWorkingDirectory(), JanusExeName));
				return string.Format("{0}.{1}.{2}", myFileVersionInfo.FileMajorPart, myFileVersionInfo.FileMinorPart, myFileVersionInfo.FileBuildPart);
			}
			catch (System.IO.FileNotFoundException)
			{
				// this can happen when Janus.exe file not found, return empty string
			}
			return string.Empty;
		}

		public IInstrumentState GetInstrumentState()
		{
			return WinPREPState.Load();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Evaluates if a user is a member of a given group.
		/// </summary>
		/// <param name="userName">The user name to validate group membership.</param>
		/// <param name="groupName">The group name to validate user membership.</param>
		/// <param name="context">The container of the user and group principals to test.</param>
		/// <returns>True if the user is a member of the group, otherwise false.</returns>
		private bool IsUserMemberOf(string userName, string groupName, PrincipalContext context)
		{
			try
			{
				if (context != null)
				{
					using (GroupPrincipal group = GroupPrincipal.FindByIdentity(context, groupName))
					{
						using (UserPrincipal user = UserPrincipal.FindByIdentity(context, userName))
						{
							if (group != null && user != null && user.IsMemberOf(group))
							{
								return true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			return false;
		}
		#endregion
	}
}
