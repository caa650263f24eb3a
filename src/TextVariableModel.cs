/*
 * Validates text variables, which the factory in this namespace also uses for file and combo-box
 * controls: a ComboBox value must match a listed entry, and otherwise enabled limits bound the
 * value's length.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DRALAREN.WinPREP.ManagedCode;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
  public class TextVariableModel : VariableModel
  {
    public TextVariableModel()
    {
      FriendlyVariableTypeName = Resources.GetString("Msg1056 Text");
    }
    protected override string ValidateValue()
    {
      string validationMessage = null;
      if (String.Compare(ControlType, "ComboBox", StringComparison.InvariantCulture) == 0)
      {
        // Wrapping both sides in newlines means only whole entries match: with entries
        // "Red\nGreen", "Red" is found but "Re" is not.
        var brk = "\n";
        var possibleValues = brk + ComboBoxEntries + brk;
        var userEntry = brk + Value + brk;
        if (possibleValues.IndexOf(userEntry) < 0)
        {
          validationMessage = DRALAREN.WPF.Framework.BaseApplication.GetString("Msg1062 List Selection Error");
          if (HelpText != null) validationMessage += "\r\n" + HelpText;
        }
      }
      else if (UsesLimits)
      {
        int min, max;
        // Min and Max count characters here; if either is not an integer, the message reports the
        // limits themselves.
        if (Int32.TryParse(Min, out min) && Int32.TryParse(Max, out max))
        {
          validationMessage = BaseModel.ValidateStringLength(Value, Int32.Parse(Min, CultureInfo.InvariantCulture),
            Int32.Parse(Max, CultureInfo.InvariantCulture), "Msg1049 Length Error", "", HelpText);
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
