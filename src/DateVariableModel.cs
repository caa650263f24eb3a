namespace DRALAREN.Guide.Common
{
  using System;
  using System.Globalization;
  using DRALAREN.WPF.Framework;
  public class DateVariableModel : VariableModel
  {
    public DateVariableModel()
    {
      FriendlyVariableTypeName = Resources.GetString("Msg1058 Date");
      StringFormat = "{0:MM/dd/yyyy}";
    }

    /// <summary>
    /// The parse pattern "M/d/yyyy" accepts single-digit months and days, so both "3/7/2024" and
    /// the "03/07/2024" produced by StringFormat read back. The invariant culture keeps the slash
    /// as the separator, as StringFormat writes it, whatever the current culture.
    /// </summary>
    public bool Parse(string value, out DateTime date)
    {
      return DateTime.TryParseExact(value, "M/d/yyyy", CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date);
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
          // The limits are parsed with the same pattern as the value. If either limit fails, the
          // limits error is returned in place of a range check.
          if (Parse(Min, out minDateTime) && Parse(Max, out maxDateTime))
          {
            // The limits are shown in StringFormat with the invariant culture, so the message has
            // the same layout the value is entered in.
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
        validationMessage = BaseApplication.GetString("Msg1052 Bad Date Format");
      }
      return validationMessage;
    }
  }
}
