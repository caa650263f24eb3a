using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// For each protocol list its procedures and execution 
    /// time for estimating the time remaining for that procedure
    /// in the protocol
    /// </summary>
    public class ProtocolTime
    {
        #region Properties
        public string ProtocolName { get; set; }
        public List<ProcedureTime> ProcedureTimes { get; set; }
        #endregion

        public ProtocolTime()
        {
            this.ProcedureTimes = new List<ProcedureTime>();
        }

        public long GetRemainingTime()
        {
            long remainingTime = 0;

            if (ProcedureTimes.Count > 0)
            {
                // The first stored procedure is taken as the top procedure and estimated from its
                // full loop limit.
                ProcedureTime procedureTime = Find(ProcedureTimes.ElementAt(0).ProcedureName);
                if (procedureTime != null)
                {
                    remainingTime = GetRemainingTime(procedureTime.ProcedureName, procedureTime.LoopLimit);
                }
            }

            return remainingTime;
        }

        /// <summary>
        /// Returns 0, no estimate, if procedureName is not stored.
        /// </summary>
        public long GetRemainingTime(string procedureName, 
                                     int numberOfLoopsRemaining)
        {
            long remainingTime = 0; 
 
            // Running procedure may not have been stored in the ProcedureTime list
            ProcedureTime procedureTime = Find(procedureName);             
            if (procedureTime == null)
            {
                return remainingTime;
            }

            // Determine the index of the executing procedure in the stored protocol
            int index = this.ProcedureTimes.IndexOf(procedureTime );
            index++; // Start the index at the next procedure

            // Aggregate the execution time of all remaining procedures to the end of the protocol
            // Remaining Procedures In Executing Loop:
            remainingTime = procedureTime.GetRemainingTime(numberOfLoopsRemaining);

            // Remaining Procedures In Enclosing Loop(s) to End of Protocol:
            for (int i = index; i < ProcedureTimes.Count; ++i)
            {
                ProcedureTime nextProcedureTime = ProcedureTimes.ElementAt(i);

                // Child procedures are called with parent procedure multiple times. It is not
                // necessary to recompute those again here. They should already be accounted
                // for in the one-pass of the loop/parent procedure calculation
                if (nextProcedureTime.ParentProcedureName == procedureTime.ParentProcedureName)
                {                
                    remainingTime += nextProcedureTime.GetRemainingTime(nextProcedureTime.Iterations);
                }
            }

            long enclosingLoopRemainingTime = 0;
            ProcedureTime enclosingProcedureTime = procedureTime;

            // To end of protocol, all remaining loops enclosing the executing procedure
            while (true)
            {
                // Find the next enclosing procedure
                enclosingProcedureTime = Find(enclosingProcedureTime.ParentProcedureName);
                
                // We want to walk until the parent procedure name returns null.
                // Null implies that we have completed top procedure in the protocol
                // and have computed all aggregate remaining times.
                if (enclosingProcedureTime == null)
                {
                    break;
                }

                // Account for the remaining procedures/loops following the enclosing procedure
                for (int i = ProcedureTimes.IndexOf(enclosingProcedureTime) + 1; i < ProcedureTimes.Count; ++i)
                {
                    ProcedureTime nextProcedureTime = ProcedureTimes.ElementAt(i);
                    // Child procedures are called with parent procedure multiple times. It is not
                    // necessary to recompute those again here. They should already be accounted
                    // for in the one-pass of the loop/parent procedure calculation
                    if (nextProcedureTime.ParentProcedureName == enclosingProcedureTime.ParentProcedureName)
                    {                
                        remainingTime += nextProcedureTime.GetRemainingTime(nextProcedureTime.Iterations);
                    }
                }

                // Counts only the remaining passes of the enclosing loop after the current one,
                // hence the minus one; e.g. limit 5 at iteration 2 leaves 2 passes.
                enclosingLoopRemainingTime += enclosingProcedureTime.GetRemainingTime(enclosingProcedureTime.LoopLimit - enclosingProcedureTime.Iterations - 1);
            }

            remainingTime = enclosingLoopRemainingTime + remainingTime;

            // This can happen if the remainder of the protocol has been loaded 
            // with previous execution times from a prior power cycle, and previous
            // procedures have been modified, which may still skew the times.
            if ( remainingTime < 0 )
            {
                remainingTime = 0;
            }
            
            Trace.WriteLine("Remaining protocol time for procedure " + procedureName + " = " + remainingTime.ToString());

            return remainingTime;
        }

        public ProcedureTime Find(string procedureName)
        {
            ProcedureTime procedureTime = null;

            foreach (ProcedureTime pt in this.ProcedureTimes)
            {
                // Case-sensitive, unlike the protocol lookup in the locator.
                if (pt.ProcedureName == procedureName)
                {
                    procedureTime = pt;
                    break;
                }
            }

            return procedureTime;
        }
    }
}
