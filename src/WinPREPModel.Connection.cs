using System.Security.Principal;
using System.Threading;
using DRALAREN.WinPREP.ManagedCode;

namespace DRALAREN.Guide.Common
{
	/// <summary>
	/// The connection to the WinPREP program: construction and shutdown.
	/// </summary>
	public partial class WinPREPModel
	{
		#region Members

		private bool m_isStartedFromDesktop;

		#endregion Members

		#region Constructors

		/// <summary>
		/// Reads the stored protocol times, connects to WinPREP, joins its events and starts the
		/// protocol runner thread.
		/// </summary>
		public WinPREPModel(IInstrumentEvents instrumentEvents, DRALAREN.WinPREP.ManagedCode.IInstrumentRequestVisitor instrumentRequestVisitor)
			: this(false)
		{
			InstrumentEvents = instrumentEvents;
			InstrumentRequestVisitor = instrumentRequestVisitor;

			// The times of earlier runs estimate the time remaining; a new locator when none are stored.
			m_protocolTimeLocator = ProtocolExecutionTimeLocator.Deserialize(_protocolTimesFileName) ?? new ProtocolExecutionTimeLocator();

			// MSL requests are run under the account this application runs as.
			m_applicationAccountIdentity = WindowsIdentity.GetCurrent();

			m_winPREPAppProxy = new global::WinPREP.ProxyApplication();
			m_winPREPApp = m_winPREPAppProxy.Application;
			m_winPREPDocuments = m_winPREPApp.Documents;

			m_winPREPApp.ExecuteMslRequest += ExecuteMslRequest;
			m_winPREPApp.ExecutionCompleted += ExecutionCompleted;
			m_winPREPApp.ProcedureCompleted += ProcedureCompleted;
			m_winPREPApp.NotifyStatus += NotifyStatus;
			m_winPREPApp.ReportTypedStatus += ReportTypedStatus;

			m_protocolExecutionThread = new Thread(ProtocolRunner);
			m_protocolExecutionThread.Name = "ProtocolRunner";
			m_protocolExecutionThread.IsBackground = true;
			m_protocolExecutionThread.Start(this);
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Ends the protocol runner thread and waits for it, puts the lights back and closes WinPREP when
		/// CloseInstrumentControlSoftwareOnShutdown is set.
		/// </summary>
		public void Shutdown()
		{
			IsShuttingDown = true;

			// A runner waiting for a procedure leaves its run, then quits at the start event.
			m_procedureCompletionEvent.Set();
			m_startProtocolEvent.Set();

			// Returns once the runner has ended, after it has stored the run's times. A runner that
			// reports a 1003 error as completed may call here itself, and does not wait for itself.
			if (Thread.CurrentThread != m_protocolExecutionThread)
			{
				m_protocolExecutionThread?.Join();
			}

			UninitializeLights(m_isStartedFromDesktop);

			if (CloseInstrumentControlSoftwareOnShutdown)
			{
				m_winPREPApp.Quit();
			}
		}

		#endregion Public Methods
	}
}
