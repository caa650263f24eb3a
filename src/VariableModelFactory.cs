/*
 * Builds the view model for one user query item: the control type picks a VariableModel subclass,
 * InitVariableModel copies the item's settings into it, and some cases then rewrite the default
 * and Value. InitVariableModel already sets Value from the raw default, so any case that changes
 * the default must assign Value again. An unrecognized control type leaves the result null.
 */
namespace DRALAREN.Guide.Common
{
  using System.Diagnostics;
  using System;
  using System.Globalization;
  using DRALAREN.WinPREP.ManagedCode;
  public class VariableModelFactory
  {
    /// <summary>
    /// ControlType is matched exactly and case-sensitively, so "textEditBox" falls to the default
    /// case and yields null.
    /// </summary>
    public static VariableModel Create(UserQueryItem userQueryItem)
    {
      VariableModel variableModel = null;
      Trace.WriteLine("Creating Variable: " + userQueryItem.RuntimeVariableName + " " + userQueryItem.RuntimeVariableType + " " + userQueryItem.ControlType);
      switch (userQueryItem.ControlType)
      {
        case "TextEditBox":
          variableModel = new TextVariableModel();
          InitVariableModel(variableModel, userQueryItem);
          break;
        // Integer and float models are built like text ones, with no adjustment to the default.
        case "IntegerEditBox":
          variableModel = new IntegerVariableModel();
          InitVariableModel(variableModel, userQueryItem);
          break;
        case "FloatEditBox":
          variableModel = new FloatVariableModel();
          InitVariableModel(variableModel, userQueryItem);
          break;
        case "FileBrowser":
          //  Use a text box for the GUI control and FileBrowser (through a button control) to set value
          //  TextBox's TWO WAYS Binding does not work for FileBrowser since mode == TWO WAYS doesn't work
          //  on a read only property e.g. Value for FileNameModel
          variableModel = new TextVariableModel();
          InitVariableModel(variableModel, userQueryItem);
          // Doubled backslashes in the stored default are collapsed to single ones before the
          // default is shown as a path; a missing default stays null. Value is set again because
          // InitVariableModel copied the unconverted default.
          variableModel.RuntimeVariableDefaultValue = variableModel.RuntimeVariableDefaultValue?.Replace(@"\\", @"\");
          variableModel.Value = variableModel.RuntimeVariableDefaultValue;
          break;
        // The default becomes "1" only for "Y" in either case or for exactly "1"; null, empty,
        // "yes" and "true" all become "0".
        case "ToggleButton":
          variableModel = new BooleanVariableModel();
          InitVariableModel(variableModel, userQueryItem);
          if (string.IsNullOrEmpty(variableModel.RuntimeVariableDefaultValue) ||
            (string.Compare(variableModel.RuntimeVariableDefaultValue, "Y", true, CultureInfo.InvariantCulture) != 0 && string.Compare(variableModel.RuntimeVariableDefaultValue, "1") != 0))
          {
            variableModel.RuntimeVariableDefaultValue = "0";
          }
          else
          {
            variableModel.RuntimeVariableDefaultValue = "1";
          }
          variableModel.Value = variableModel.RuntimeVariableDefaultValue;
          break;
        // A missing or unparsable date default is replaced by today's date in MM/dd/yyyy form. A
        // valid default is kept as written, even unpadded, because InitVariableModel already put
        // it into Value.
        case "Date":
          variableModel = new DateVariableModel();
          InitVariableModel(variableModel, userQueryItem);
          DateTime date;
          if (string.IsNullOrEmpty(variableModel.RuntimeVariableDefaultValue) || !((variableModel as DateVariableModel).Parse(variableModel.RuntimeVariableDefaultValue, out date)))
          {
            // Today's date is formatted with the invariant culture, so the slashes match what
            // Parse expects when the value is read back.
            variableModel.RuntimeVariableDefaultValue = String.Format(CultureInfo.InvariantCulture, variableModel.StringFormat, DateTime.Now);
            variableModel.Value = variableModel.RuntimeVariableDefaultValue;
          }
          break;
        // Same rule for time of day: a missing or bad default becomes the current time as
        // HH:mm:ss.
        case "TimeOfDay":
          variableModel = new TimeVariableModel();
          InitVariableModel(variableModel, userQueryItem);
          DateTime time;
          if (string.IsNullOrEmpty(variableModel.RuntimeVariableDefaultValue) || !((variableModel as TimeVariableModel).Parse(variableModel.RuntimeVariableDefaultValue, out time)))
          {
            variableModel.RuntimeVariableDefaultValue = String.Format(CultureInfo.InvariantCulture, variableModel.StringFormat, DateTime.Now);
            variableModel.Value = variableModel.RuntimeVariableDefaultValue;
          }
          break;
        // Parse returns null on success, so any non-null message replaces the default with a zero
        // period, formatted as "0 0:00:00".
        case "TimePeriod":
          variableModel = new TimeSpanVariableModel();
          InitVariableModel(variableModel, userQueryItem);
          TimeSpan timeSpan;
          if (string.IsNullOrEmpty(variableModel.RuntimeVariableDefaultValue) || (variableModel as TimeSpanVariableModel).Parse(variableModel.RuntimeVariableDefaultValue, out timeSpan) != null)
          {
            var defaultTimeSpan = TimeSpan.Zero;
            variableModel.RuntimeVariableDefaultValue = String.Format(CultureInfo.InvariantCulture, variableModel.StringFormat, defaultTimeSpan.Days, defaultTimeSpan.Hours, defaultTimeSpan.Minutes, defaultTimeSpan.Seconds);
            variableModel.Value = variableModel.RuntimeVariableDefaultValue;
          }
          break;
        // ComboBox also uses the text model, whose ValidateValue checks the value against
        // ComboBoxEntries.
        case "ComboBox":
          variableModel = new TextVariableModel();
          InitVariableModel(variableModel, userQueryItem);
          break;
        default:
          break;
      }
      return variableModel;
    }
    /// <summary>
    /// Copy corresponding values from the UserQueryItem to the VariableModel
    /// </summary>
    /// <param name="variableModel"></param>
    /// <param name="userQueryItem"></param>
    protected static void InitVariableModel(VariableModel variableModel, UserQueryItem userQueryItem)
    {
      // If either the model or the item is null, nothing is copied and no error is raised.
      if (variableModel != null && userQueryItem != null)
      {
        variableModel.RuntimeVariableName = userQueryItem.RuntimeVariableName;
        variableModel.RuntimeVariableDefaultValue = userQueryItem.RuntimeVariableDefaultValue;
        variableModel.RuntimeVariableType = userQueryItem.RuntimeVariableType;
        variableModel.ControlType = userQueryItem.ControlType;
        variableModel.HelpText = userQueryItem.HelpText;
        variableModel.Prompt = userQueryItem.Prompt;
        // Models are grouped by the item's page title.
        variableModel.GroupName = userQueryItem.PageTitle;
        variableModel.UsesLimits = userQueryItem.UsesLimits;
        variableModel.ComboBoxEntries = userQueryItem.ComboBoxEntries;
        variableModel.IsReadOnly = userQueryItem.IsReadonly;
        // Value is copied from the default before Min and Max are set. The cases in Create rely on
        // this and reassign Value only when they rewrite the default.
        variableModel.Value = variableModel.RuntimeVariableDefaultValue;
        variableModel.Min = userQueryItem.Min;
        variableModel.Max = userQueryItem.Max;
        variableModel.InitialDirectory = userQueryItem.InitialDirectory;
        variableModel.DefaultExtension = userQueryItem.DefaultExtension;
        variableModel.Title = userQueryItem.Title;
        variableModel.Filter = userQueryItem.Filter;
        variableModel.FileButtonIsSave = userQueryItem.FileButtonIsSave;
      }
    }


    public VariableModelFactory()
    {
    }
  }
}
