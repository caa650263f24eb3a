namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// Run control commands sent to the instrument.
    /// </summary>
    public interface IRuntimeCommands
    {
        /// <summary>
        /// Read-only; reports the current stepping mode.
        /// </summary>
        SingleStepModeEnum SingleStepMode { get; }

        /// <summary>
        /// Tells the interface to Run the protocol
        /// </summary>
        bool Run();

        /// <summary>
        /// Tells the interface to Pause the protocol
        /// </summary>
        bool Pause();

        /// <summary>
        /// Tells the interface to Resume the protocol
        /// </summary>
        bool Resume();

        /// <summary>
        /// Tells the interface to Abort the protocol
        /// </summary>
        bool Abort();

        /// <summary>
        /// Tells the interface to Quit running the protocol
        /// </summary>
        void Quit();

        /// <summary>
        /// Tells the interface to SingleStep the protocol
        /// </summary>
        bool SingleStep();

        /// <summary>
        /// Indicates whether the model resumed single stepping...
        /// </summary>
        void ResumeSingleStepFromInstructionNotification();
    }
}
