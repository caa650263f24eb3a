namespace DRALAREN.Guide.Common
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using DRALAREN.WPF.Framework;
  using DRALAREN.Tools;
  public class TimeSpanVariableModel : VariableModel
  {
    public TimeSpanVariableModel()
    {
      FriendlyVariableTypeName = Resources.GetString("Msg1060 Time Period");
      StringFormat = "{0:D1} {1:D1}:{2:D2}:{3:D2}";
    }

    /// <summary>
    /// Returns null on success and an error message otherwise; the TimeSpan is Zero unless parsing
    /// succeeded. Accepts "d h:m:s", "h:m:s", "m:s" or "s", tried from longest to shortest.
    /// </summary>
    public string Parse(string value, out TimeSpan timeSpan)
    {
      var regExParse = new string[] {
        @"\s*(\d+)\s+(\d+)\s*:\s*(\d+)\s*:\s*(\d+)\s*",
        @"\s*(\d+)\s*:\s*(\d+)\s*:\s*(\d+)\s*",
        @"\s*(\d+)\s*:\s*(\d+)\s*",
        @"\s*(\d+)\s*"
      };
      timeSpan = TimeSpan.Zero;
      // Each pattern is expected to return one entry more than its groups. Starting at 5 matches
      // "d h:m:s"; the count drops by one for each pattern tried, ending at 2.
      var entriesCount = 5;
      // The array is reused across patterns, so any slot not written by the matching pattern keeps
      // 0 from creation.
      var partValues = new int[4];
      foreach (var s in regExParse)
      {
        List<string> entries = DRALAREN.Tools.RegExp.RegExParse(value, s);
        //  Parse returns one more entry than the number of parenthesized
        //  expressions in the regular expression.
        //  Since there are only 4 entries that can be parsed, and since
        //  only one expression will match, only examine the adjacent expressions.
        if (entries != null && entries.Count == entriesCount)
        {
          // Entries are read from last to first, down to entry 1 (entry 0 is the whole match), so
          // the seconds land in index 0 and missing leading parts stay 0. For example, "5:30"
          // gives seconds 30, minutes 5, hours 0, days 0.
          int destination = entries.Count - 1;
          int partIndex = 0;
          while (destination >= 1)
          {
            // A number too large for int fails here and gives the unlocalized message instead of
            // the format message.
            if (!int.TryParse(entries[destination], out partValues[partIndex]))
              return "Time Period Parse failed";
            destination--;
            partIndex++;
          }
          // TimeSpan normalises overflowing parts, so "90" seconds becomes 1 minute 30 seconds.
          timeSpan = new TimeSpan(partValues[3], partValues[2], partValues[1], partValues[0]);
          return null;
        }
        else
          --entriesCount;
      }
      return BaseApplication.GetString("Msg1061 Bad Time Span Format");
    }

    protected override string ValidateValue()
    {
      TimeSpan valueTimeSpan;
      // A parse failure message is returned as is, and the limits are not checked.
      string  validationMessage = Parse(Value, out valueTimeSpan);
      if (validationMessage == null && UsesLimits)
      {
        TimeSpan minTimeSpan;
        TimeSpan maxTimeSpan;
        // Both limits must parse before the range check runs.
        if (Parse(Min, out minTimeSpan) == null && Parse(Max, out maxTimeSpan) == null)
        {
          validationMessage = BaseModel.ValidateNumberLimitsFormat(valueTimeSpan, minTimeSpan, maxTimeSpan, "Msg1048 Value Range Error", "",
                   String.Format(CultureInfo.InvariantCulture, StringFormat, minTimeSpan.Days, minTimeSpan.Hours, minTimeSpan.Minutes, minTimeSpan.Seconds),
                   String.Format(CultureInfo.InvariantCulture, StringFormat, maxTimeSpan.Days, maxTimeSpan.Hours, maxTimeSpan.Minutes, maxTimeSpan.Seconds), HelpText);
        }
        else
        {
          validationMessage = BaseApplication.GetString("Msg1050 Min Max Convert Error", Min, Max, RuntimeVariableName, FriendlyVariableTypeName);
        }
      }
      return validationMessage;
    }
  }
}
