/*
 * Bindable contract that a user interface uses for one instrument. It exposes the procedures and
 * the current protocol, the run state together with its change reason and run mode, the passed and
 * failed sample results, and the protocol errors. It also links the data model, the runtime
 * commands and the event sinks, and raises OnInstrumentStatusUpdateEvent when a new status comes
 * in.
 */
using System.Collections.ObjectModel;
using DRALAREN.WinPREP.ManagedCode;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// Provides a common interface to all the methods and properties of a view model class
    /// that a user interface could consume to be data bound to properties
    /// </summary>
    public interface IInstrumentViewModel
    {
        ObservableCollection<ProcedureViewModel> Procedures { get; set; }

        event OnInstrumentStatusUpdateHandler OnInstrumentStatusUpdateEvent;

        IInstrumentEvents InstrumentEvents { get; set; }

        IInstrumentRequestVisitor InstrumentRequestVisitor { get; set; }

        ProtocolViewModel CurrentProtocol { get; set; }

        ProcedureViewModel CurrentProcedure { get; set; }

        SingleStepModeEnum StepMode { get; set; }

        IDataModel DataModel { get; set; }

        bool EvaluateMode { get; set; }

        InstrumentConfiguration InstrumentConfiguration { get; set; }

        bool ReadyToRun { get; set; }

        /// <summary>
        /// Paired with RunState so that a state change can record that the user aborted, rather
        /// than recording no reason.
        /// </summary>
        ProtocolRunStateChangeReason RunStateChangeReason { get; set; }

        ProtocolRunStateEnum RunState { get; set; }

        RunModes RunMode { get; set; }

        ActionManager PrepareToRunAction { get; set; }

        ActionManager ReadyToRunAction { get; set; }

        bool InstrumentIsHost { get; set; }

        bool RunInitialUserQuery(IInstrumentRequestVisitor visitor);

        bool InstrumentCommandsAllowed { get; set; }

        bool IsSubsystemAvailable(string subsystem);

        IRuntimeCommands RuntimeCommands { get; set; }

        void DisconnectFromAutomationClient();

        /// <summary>
        /// Get-only, unlike most members here, so consumers of this interface can read the access
        /// level but cannot set it.
        /// </summary>
        UserAccessLevelEnum AccessLevel { get; }

        ObservableCollection<SampleResults> PassedSamples { get; set; }

        ObservableCollection<SampleResults> FailedSamples { get; set; }

        ObservableCollection<string> ProtocolErrors { get; set; }
    }
}
