namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// Provides a common interface that model can use to invoke methods in the viewmodel
    /// that frontend may implement and wish to invoke.
    /// </summary>
    public interface IInstrumentEvents
    {
        /// <summary>
        /// Status codes are passed through as plain ints.
        /// </summary>
        void ExecutionCompleted(int statusCode);

        void ProcedureCompleted(int statusCode);

        void NotifyStatus(int statusCode, string statusText);

        void NotifyProcedureStarted(string procedureName);

        /// <summary>
        /// statusType is an int category chosen by the sender.
        /// </summary>
        void ReportTypedStatus(int statusType, string statusText);
    }
}
