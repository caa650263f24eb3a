using System;
using System.Xml.Serialization;

namespace DRALAREN.Guide.Common
{
   public class ProcedureTime
   {
      #region Public fields/properties
      public string ParentProcedureName { get; set; }

      public string ProcedureName { get; set; }

      public DateTime StartTime { get; set; }

      public Int64 ElapsedTime { get; set; }

      public int Iterations { get; set; }

      public Int64 CumulativeElapsedTime { get; set; }

      public Int64 CumulativeIterations { get; set; }

      [XmlIgnore]
      public int LoopLimit { get; set; }
      #endregion

      #region Public methods
      /// <summary>
      /// Returns an estimate scaled from past timings. Example: 4 iterations in 2000 time units
      /// with 3 loops left gives 1500.
      /// </summary>
      public Int64 GetRemainingTime(int numberOfLoopsRemaining)
      {
         double remainingtime = 0.0;

         // Zero when no timing data exist yet, which also avoids dividing by zero.
         if (Iterations == 0 && CumulativeIterations == 0)
         {
            // We don't have any valid estimate, so just return zero
            return 0;
         }
         else if (CumulativeIterations == 0 || (Iterations > CumulativeIterations && ElapsedTime > CumulativeElapsedTime))
         {
            // The current number of Iterations is the larger (or the only one), so use that to determine the estimate
            remainingtime = ElapsedTime * (double)numberOfLoopsRemaining / Iterations;
         }
         else
         {
            // The Cumulative number of Iterations is the larger, so use that to determine the estimate
            remainingtime = CumulativeElapsedTime * (double)numberOfLoopsRemaining / CumulativeIterations;
         }
         return (Int64)remainingtime; // note: the caller is responsible for converting to a more "better human" digestible format
      }
      #endregion
   }
}
