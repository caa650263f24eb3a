// Stand-in for the WinPREP instrument control program (a host program, reached through COM): a
// plain program that lets the library run. It opens a protocol file in a plain form, one
// "level,name" line a procedure, runs procedures off the caller's thread and reports them through
// the five events as the instrument does. A caller standing for the instrument's script reaches the
// running program through ProxyApplication and raises the script's events with the Raise* methods.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace WinPREP
{
	public delegate void ExecuteMslRequestEventHandler();
	public delegate void CompletionEventHandler(int status);
	public delegate void StatusEventHandler(int statusCode, string statusText);

	/// <summary>
	/// Connects to the running WinPREP program, starting it when none runs.
	/// </summary>
	public class ProxyApplication
	{
		private static readonly object s_lock = new object();
		private static Application s_running;

		public Application Application
		{
			get
			{
				lock (s_lock)
				{
					if (s_running == null)
					{
						s_running = new Application();
					}
					return s_running;
				}
			}
		}

		internal static void Closed(Application application)
		{
			lock (s_lock)
			{
				if (s_running == application)
				{
					s_running = null;
				}
			}
		}
	}

	public class Application
	{
		/// <summary>Procedure-started type of ReportTypedStatus.</summary>
		public const int ProcedureStartedStatusType = 2;
		/// <summary>Status of a procedure and a run that Abort ends.</summary>
		public const int AbortedStatus = 3;
		public const string EndTestProcedure = "EndTest";

		private readonly object m_lock = new object();
		private int m_runId;
		private bool m_procedureRunning;
		private bool m_runActive;

		internal Application()
		{
			Documents = new Documents(this);
		}

		public event ExecuteMslRequestEventHandler ExecuteMslRequest;
		public event CompletionEventHandler ExecutionCompleted;
		public event CompletionEventHandler ProcedureCompleted;
		public event StatusEventHandler NotifyStatus;
		public event StatusEventHandler ReportTypedStatus;

		public Documents Documents { get; private set; }
		public Document ActiveDocument { get; internal set; }

		public bool ProcedureScript { get; set; }
		public bool ProcedureListReturnsWinPREPNames { get; set; }
		public bool TrackLastOpenedDocumentForRuns { get; set; }
		public bool ProcedureListReturnsAllProcedures { get; set; }

		public bool Paused { get; private set; }
		public bool SingleStepMode { get; private set; }
		public string LoggedOnUser { get; private set; }
		public string LoggedOnDomain { get; private set; }
		public int ErrorCode { get; private set; }

		/// <summary>
		/// The "level,name" lines of the open protocol, or null when none is open.
		/// </summary>
		public object ProcedureList
		{
			get { return ActiveDocument == null ? null : ActiveDocument.Procedures.ToArray(); }
		}

		/// <summary>
		/// The protocol's initial user query is the script's part: it leaves UserQuery1.XML in the
		/// working directory for the front end.
		/// </summary>
		public void RunInitialUserQuery()
		{
		}

		public void Logon(string user, string password, string domain)
		{
			LoggedOnUser = user;
			LoggedOnDomain = domain;
			ErrorCode = 0;
		}

		/// <summary>
		/// Runs the procedure off the caller's thread: reports it and the procedures nested in it as
		/// started, then ProcedureCompleted(0) once it is not paused; EndTest ends the run with
		/// ExecutionCompleted(0).
		/// </summary>
		public void RunProcedureEx(string procedure, bool evaluateMode)
		{
			int runId;
			lock (m_lock)
			{
				runId = ++m_runId;
				m_runActive = true;
				m_procedureRunning = procedure != EndTestProcedure;
			}
			ThreadPool.QueueUserWorkItem(delegate { Run(procedure, runId); });
		}

		public void Pause()
		{
			lock (m_lock)
			{
				Paused = true;
			}
		}

		public void Resume()
		{
			lock (m_lock)
			{
				Paused = false;
				SingleStepMode = false;
				Monitor.PulseAll(m_lock);
			}
		}

		public void EnterSingleStepMode()
		{
			SingleStepMode = true;
		}

		/// <summary>
		/// Ends the running procedure and the run, each with AbortedStatus.
		/// </summary>
		public void Abort()
		{
			bool procedureRunning, runActive;
			lock (m_lock)
			{
				procedureRunning = m_procedureRunning;
				runActive = m_runActive;
				m_procedureRunning = m_runActive = Paused = false;
				m_runId++;
				ErrorCode = AbortedStatus;
				Monitor.PulseAll(m_lock);
			}
			if (procedureRunning && ProcedureCompleted != null)
			{
				ProcedureCompleted(AbortedStatus);
			}
			if (runActive && ExecutionCompleted != null)
			{
				ExecutionCompleted(AbortedStatus);
			}
		}

		/// <summary>
		/// Closes the program; the next ProxyApplication starts a new one.
		/// </summary>
		public void Quit()
		{
			ProxyApplication.Closed(this);
		}

		public void RaiseExecuteMslRequest()
		{
			if (ExecuteMslRequest != null)
			{
				ExecuteMslRequest();
			}
		}

		public void RaiseNotifyStatus(int statusCode, string statusText)
		{
			if (NotifyStatus != null)
			{
				NotifyStatus(statusCode, statusText);
			}
		}

		public void RaiseReportTypedStatus(int statusType, string statusText)
		{
			if (ReportTypedStatus != null)
			{
				ReportTypedStatus(statusType, statusText);
			}
		}

		private void Run(string procedure, int runId)
		{
			if (procedure == EndTestProcedure)
			{
				lock (m_lock)
				{
					if (runId != m_runId)
					{
						return;
					}
					m_runActive = false;
				}
				if (ExecutionCompleted != null)
				{
					ExecutionCompleted(0);
				}
				return;
			}

			foreach (KeyValuePair<string, string> started in StartedProcedures(procedure))
			{
				RaiseReportTypedStatus(ProcedureStartedStatusType, started.Key + ", ParentProcedureName=" + started.Value);
			}
			lock (m_lock)
			{
				while (Paused && runId == m_runId)
				{
					Monitor.Wait(m_lock);
				}
				if (runId != m_runId)
				{
					return;
				}
				m_procedureRunning = false;
			}
			if (ProcedureCompleted != null)
			{
				ProcedureCompleted(0);
			}
		}

		/// <summary>
		/// The procedure and those nested in it, in file order, each with its parent's name ("" at
		/// the top).
		/// </summary>
		private IEnumerable<KeyValuePair<string, string>> StartedProcedures(string procedure)
		{
			List<KeyValuePair<int, string>> entries = ActiveDocument == null ? new List<KeyValuePair<int, string>>() : ActiveDocument.Entries();
			int start = entries.FindIndex(e => e.Value == procedure);
			if (start < 0)
			{
				yield return new KeyValuePair<string, string>(procedure, string.Empty);
				yield break;
			}
			Dictionary<int, string> openAtLevel = new Dictionary<int, string>();
			for (int i = start; i < entries.Count && (i == start || entries[i].Key > entries[start].Key); i++)
			{
				string parent;
				if (!openAtLevel.TryGetValue(entries[i].Key - 1, out parent))
				{
					parent = string.Empty;
				}
				openAtLevel[entries[i].Key] = entries[i].Value;
				yield return new KeyValuePair<string, string>(entries[i].Value, parent);
			}
		}
	}

	public class Documents
	{
		private readonly Application m_application;

		internal Documents(Application application)
		{
			m_application = application;
		}

		/// <summary>
		/// Opens a protocol file and makes it the program's active document.
		/// </summary>
		public Document Open(string file, string password)
		{
			Document document = new Document(file, File.ReadAllLines(file).Where(line => line.Trim().Length > 0).ToList());
			m_application.ActiveDocument = document;
			return document;
		}
	}

	public class Document
	{
		internal Document(string fullName, List<string> procedures)
		{
			FullName = fullName;
			Procedures = procedures;
		}

		public string FullName { get; private set; }

		/// <summary>
		/// The "level,name" lines of the protocol.
		/// </summary>
		public List<string> Procedures { get; private set; }

		internal List<KeyValuePair<int, string>> Entries()
		{
			List<KeyValuePair<int, string>> entries = new List<KeyValuePair<int, string>>();
			foreach (string line in Procedures)
			{
				string[] tokens = line.Split(new char[] { ',' }, 2);
				int level;
				if (tokens.Length == 2 && int.TryParse(tokens[0], out level))
				{
					entries.Add(new KeyValuePair<int, string>(level, tokens[1]));
				}
			}
			return entries;
		}
	}
}
