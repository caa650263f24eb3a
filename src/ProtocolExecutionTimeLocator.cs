/*
 * Records how long each procedure of a protocol takes and how many times it loops, keeps those
 * records across runs in an XML file, and answers remaining-time queries for the running protocol.
 * A caller sets ExecutingProtocolProcedureNames and then ExecutingProtocolName. That setter finds
 * or creates the protocol's ProtocolTime and replaces it if its stored procedure list no longer
 * matches. During the run, SetProcedureStartTime, SetProcedureIterationTime and the loop-limit
 * methods update ProcedureTime entries looked up by protocol name and procedure name, and
 * GetRemainingProtocolTime hands the estimate to ProtocolTime. StoreProtocolData adds the run to
 * cumulative totals and writes the whole object with Serialize, and Deserialize reads it back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;


namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// XmlSerializer writes only ProtocolTimes, because the executing name and the procedure name
    /// list are marked XmlIgnore and the cached entry is private. A deserialized instance therefore
    /// has no executing protocol until ExecutingProtocolName is set.
    /// </summary>
    public class ProtocolExecutionTimeLocator
    {
        #region Properties

        // Stored information, and persisted to a file
        public List<ProtocolTime> ProtocolTimes { get; set; }

        // Protocol currently being executed
        [XmlIgnore]
        public string ExecutingProtocolName
        {
            get
            {
                return m_executingProtocolName;
            }
            set
            {
                // The name is stored before the lookup because ProtocolHasChanged reads it back
                // through this getter.
                m_executingProtocolName = value;
                // The lookup ignores case, so "ABC" and "abc" share one stored entry.
                m_executingProtocolTime = Find(value);

                // An unknown protocol gets an empty entry, and SetProcedureStartTime appends its
                // procedures as they start.
                if (m_executingProtocolTime == null)
                {
                    m_executingProtocolTime = new ProtocolTime();
                    m_executingProtocolTime.ProtocolName = value;
                    ProtocolTimes.Add(m_executingProtocolTime);
                }
                else
                {                    
                    // Reset the LoopLimit since it may have been changed on a previous run by the pipette
                    // x readback, Y readback, or Z readback functions to reduce the duration of those functions.
                    // But if any of those functions fail the loop limit must be set back to the accurate value 
                    // for the next run.
                    foreach (ProcedureTime procedureTime in m_executingProtocolTime.ProcedureTimes)
                    {
                        // For example, a procedure that recorded 5 iterations on its last run gets
                        // LoopLimit 5 again, whatever SetProcedureLoopLimit set before.
                        procedureTime.LoopLimit = procedureTime.Iterations;
                    }

                    // If the protocol has changed, remove the old entry and create a new entry
                    if (ProtocolHasChanged())
                    {
                        // The old entry is discarded with all its timings and cumulative totals,
                        // so estimates start again from an empty record whenever the procedure
                        // names or their order differ.
                        ProtocolTimes.Remove(m_executingProtocolTime);

                        // Create new entry
                        m_executingProtocolTime = new ProtocolTime();
                        m_executingProtocolTime.ProtocolName = value;
                        ProtocolTimes.Add(m_executingProtocolTime);
                    }
                }
            }
        }

        [XmlIgnore]
        public List<string> ExecutingProtocolProcedureNames { get; set; }
        #endregion

        #region Public Functions

        /// <summary>
        /// Both lists start empty rather than null, so lookups and ProtocolHasChanged can iterate
        /// them before anything is loaded.
        /// </summary>
        public ProtocolExecutionTimeLocator()
        {
            ProtocolTimes = new List<ProtocolTime>();
            ExecutingProtocolProcedureNames = new List<string>();
        }

        /// <summary>
        /// Each entry is split on commas and only the second field is kept, so "x,Name" adds
        /// "Name". Every entry must contain at least one comma. Call this before setting
        /// ExecutingProtocolName, because the setter compares against this list.
        /// </summary>
        public void SetExecutingProtocolProcedureNames(string[] procedureNames)
        {
            ExecutingProtocolProcedureNames.Clear();

            foreach (string procedureName in procedureNames)
            {
                string[] filePathAndName = procedureName.Split( new char[] {','});
                ExecutingProtocolProcedureNames.Add(filePathAndName[1]);
            }
        }

        /// <summary>
        /// Compares the stored procedures with ExecutingProtocolProcedureNames, first by count and
        /// then name by name in order. For example, stored A,B against new A,C returns true at the
        /// second position. Procedure names are compared case-sensitively here, unlike protocol
        /// names. The executing protocol must already be stored.
        /// </summary>
        public bool ProtocolHasChanged()
        {
			ProtocolTime executingProtocolTime = Find(ExecutingProtocolName);
			if (executingProtocolTime.ProcedureTimes.Count != ExecutingProtocolProcedureNames.Count)
			{
				return true;
			}

			int index = 0;
			foreach (string procedureName in ExecutingProtocolProcedureNames)
			{
				if (procedureName != executingProtocolTime.ProcedureTimes.ElementAt(index).ProcedureName)
				{
					return true;
				}
				index++;
			}

            return false;
        }

        /// <summary>
        /// Procedures are appended to the stored list in the order they first start, and
        /// ProtocolTime.GetRemainingTime relies on that order to find what follows the running
        /// procedure. LoopLimit and the cumulative totals survive the reset; only this run's values
        /// start again.
        /// </summary>
        public void SetProcedureStartTime(string procedureName, 
                                            string parentProcedureName)
        {
            ProcedureTime procedureTime = Find(ExecutingProtocolName, procedureName);
            bool isNewProcedure = false;
            if (procedureTime == null)
            {
                // Add the new procedure to the stored protocol
                procedureTime = new ProcedureTime();
                isNewProcedure = true;
            }

            // Reset everything
            procedureTime.ProcedureName = procedureName;
            procedureTime.StartTime = DateTime.Now;
            procedureTime.ElapsedTime = 0;
            procedureTime.Iterations = 0;
            procedureTime.ParentProcedureName = parentProcedureName;

            // The protocol is looked up again so that, if no entry exists yet, one is created here
            // and added to ProtocolTimes.
            ProtocolTime protocolTime = Find(ExecutingProtocolName);
            bool isNewProtocol = false;
            if (protocolTime == null)
            {
                // Add the new procedure to the stored protocol
                protocolTime = new ProtocolTime();
                isNewProtocol = true;
            }

            protocolTime.ProtocolName = ExecutingProtocolName;
            if (isNewProcedure)
            {
                protocolTime.ProcedureTimes.Add(procedureTime);
            }
            if (isNewProtocol)
            {
                ProtocolTimes.Add(protocolTime);
            }
        }

        /// <summary>
        /// SetProcedureStartTime must already have run for this procedure. Elapsed time is counted
        /// in whole seconds since that start and truncated, so 12.9 s is stored as 12.
        /// </summary>
        public void SetProcedureIterationTime(string procedureName, int iteration)
        {
            ProcedureTime procedureTime = Find(ExecutingProtocolName, procedureName);
            procedureTime.Iterations = iteration;
            TimeSpan difference = (DateTime.Now - procedureTime.StartTime);
            procedureTime.ElapsedTime = (long)difference.TotalSeconds;
        }

        /// <summary>
        /// Overrides the loop count that the estimates use for this run. Setting
        /// ExecutingProtocolName again restores it to the recorded iteration count.
        /// </summary>
        public void SetProcedureLoopLimit(string procedureName, 
                                          int loopLimit)
        {
            ProcedureTime procedureTime = Find(ExecutingProtocolName, procedureName);
            procedureTime.LoopLimit = loopLimit;
        }

        public int GetProcedureLoopLimit(string procedureName)
        {
            ProcedureTime procedureTime = Find(ExecutingProtocolName, procedureName);
            return procedureTime.LoopLimit;
        }

        public long GetRemainingProtocolTime()
        {
            // Get the first procedure added to the entire protocol (the main procedure)
            // Get the remaining time to end process for that procedure (implies recursion 
            // estimating all remaining times for nested procedures underneath the main proc)
            ProtocolTime protocolTime = Find(ExecutingProtocolName);
            // ProtocolTime starts from its first stored procedure and uses that procedure's
            // LoopLimit.
            return protocolTime.GetRemainingTime();
        }

        /// <summary>
        /// Estimates from a named running procedure with a loop count given by the caller.
        /// ProtocolTime returns 0 when that name is not stored.
        /// </summary>
        public long GetRemainingProtocolTime(string procedureName, 
                                              int numberOfLoopsRemaining)
        {
            ProtocolTime protocolTime = Find(ExecutingProtocolName);
            return protocolTime.GetRemainingTime(procedureName, numberOfLoopsRemaining);
        }
        #endregion

        #region StoreProtocolData
        /// <summary>
        /// Calculate the cumulative totals for the execution time and iterations
        /// and call serialize to store to file
        /// </summary>
        /// <param name="protocolTimesFilePath"></param>
        public void StoreProtocolData(string protocolTimesFilePath)
        {
            // The m_executingProtocolTime has just completed. The parent procedure
            // iterations, the elapsed times, and the cumulative sums must be updated
            foreach (ProcedureTime procedureTime in m_executingProtocolTime.ProcedureTimes)
            {
                // ExecutingProtocolName must have been set so that m_executingProtocolTime exists.
                // Each total gains this run's last recorded value, so a cumulative 30 s plus an
                // elapsed 12 s gives 42 s.
                procedureTime.CumulativeElapsedTime += procedureTime.ElapsedTime;
                procedureTime.CumulativeIterations += procedureTime.Iterations;
            }

            Serialize(protocolTimesFilePath);
        }
        #endregion

        #region Serialization
        public void Serialize(string protocolTimesFilePath)
        {
            FileStream fs = null;

            try
            {
                // FileMode.Create replaces any existing file, so the file ends up holding only
                // this object's current data.
                fs = new FileStream(protocolTimesFilePath, FileMode.Create);
                XmlSerializer xmlSerializer =
                    new XmlSerializer(typeof(ProtocolExecutionTimeLocator));
                xmlSerializer.Serialize(fs, this);
            }

            catch (Exception exception)
            {
                // Write errors are only traced, and the caller gets no result that shows the store
                // failed.
                Trace.WriteLine(exception.Message);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
        }

        public static ProtocolExecutionTimeLocator Deserialize(string protocolTimesFilePath)
        {
            ProtocolExecutionTimeLocator protocolExecutionTimeLocator = null;
            FileStream fs = null;

            try
            {
                fs = new FileStream(protocolTimesFilePath, FileMode.Open, FileAccess.Read);

                XmlSerializer xmlSerializer =
                    new XmlSerializer(typeof(ProtocolExecutionTimeLocator));
                // The result is null when the file is missing, because only FileNotFoundException
                // is caught. Other errors reach the caller after the stream is closed.
                protocolExecutionTimeLocator = xmlSerializer.Deserialize(fs) as ProtocolExecutionTimeLocator;              
            }

            catch (FileNotFoundException fileNotFoundException)
            {
                Trace.WriteLine(fileNotFoundException.Message);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }

            return protocolExecutionTimeLocator;
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Matching ignores case and the first match is returned; the result is null when nothing
        /// matches.
        /// </summary>
        private ProtocolTime Find(string protocolName)
        {
            ProtocolTime protocol = null;

            foreach (ProtocolTime protocolTime in ProtocolTimes)
            {
                if (protocolTime.ProtocolName.ToLower().CompareTo(protocolName.ToLower()) == 0)
                {
                    protocol = protocolTime;
                    break;
                }
            }

            return protocol;
        }

        /// <summary>
        /// Returns null when either the protocol or the procedure is not stored. The procedure name
        /// must match exactly.
        /// </summary>
        private ProcedureTime Find(string protocolName, 
                                   string procedureName)
        {
            ProcedureTime procedureTime = null;

            ProtocolTime protocolTime = Find(protocolName);
            if (protocolTime != null)
            {
                procedureTime = protocolTime.Find(procedureName);
            }

            return procedureTime;
        }
        #endregion

        #region Private Members (Fields)
        private string m_executingProtocolName;
        /// <summary>
        /// Cached entry for the executing protocol. Only the ExecutingProtocolName setter assigns
        /// it, and StoreProtocolData reads it.
        /// </summary>
        private ProtocolTime m_executingProtocolTime;
        #endregion
    }
}
