/*
 * Validates time-of-day variables: Value, Min and Max all go through the same parser, and limits
 * are checked only when the value itself parses.
 */
namespace DRALAREN.Guide.Common
{
  using System;
  using System.Globalization;
  using DRALAREN.WPF.Framework;
  public class TimeVariableModel : VariableModel
  {
    public TimeVariableModel()
    {
      FriendlyVariableTypeName = Resources.GetString("Msg1059 Time Of Day");
      StringFormat = "{0:HH:mm:ss}";
    }

    /// <summary>
    /// The pattern "H:m:s" accepts one- or two-digit fields, so both "7:5:9" and the "07:05:09"
    /// written by StringFormat read back. No date is parsed, so each value falls on the current
    /// date and compares by time alone.
    /// </summary>
    public bool Parse(string value, out DateTime time)
    {
      return DateTime.TryParseExact(value, "H:m:s", CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AllowWhiteSpaces, out time);
    }

    protected override string ValidateValue()
    {
      string validationMessage = null;
      DateTime valueDateTime;
      if (Parse(Value, out valueDateTime))
      {
        if (UsesLimits)
        {
          DateTime minDateTime;
          DateTime maxDateTime;
          // Both limits must parse; otherwise the convert-error message names Min and Max instead
          // of checking a range.
          if (Parse(Min, out minDateTime) && Parse(Max, out maxDateTime))
          {
            validationMessage = BaseModel.ValidateNumberLimitsFormat(valueDateTime, minDateTime, maxDateTime, "Msg1048 Value Range Error", "", String.Format(CultureInfo.InvariantCulture, StringFormat, minDateTime), String.Format(CultureInfo.InvariantCulture, StringFormat, maxDateTime), HelpText);
          }
          else
          {
            validationMessage = BaseApplication.GetString("Msg1050 Min Max Convert Error", Min, Max, RuntimeVariableName, FriendlyVariableTypeName);
          }
        }
      }
      else
      {
        validationMessage = BaseApplication.GetString("Msg1053 Bad Time Format");
      }
      return validationMessage;
    }
  }
}
