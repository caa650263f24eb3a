using DRALAREN.Guide.Common;

namespace DRALAREN.Guide.Common
{
    //
    // This is the Instrument Event notification mechanism to communicate 
    // asynchronous events to the applications. 
    //
    public class UnitTest_InstrumentEvents : IInstrumentEvents
    {
        #region IInstrumentEvents Members

        /// <summary>
        /// Test double for instrument events. Every notification is accepted and ignored, so code
        /// under test can raise events without a live instrument.
        /// </summary>
        public void ExecutionCompleted(int statusCode)
        {
        }

        public void ProcedureCompleted(int statusCode)
        {
        }

        public void NotifyStatus(int statusCode, string statusText)
        {
        }

        public void NotifyProcedureStarted(string procedureName)
        {
        }

        public void ReportTypedStatus(int statusType, string statusText)
        {
        }

        #endregion
    }
}
