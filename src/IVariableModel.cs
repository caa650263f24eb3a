/*
 * Describes one user query variable and how to present it: the control type, prompt and help text,
 * combo entries, file dialog settings, limits and current value. Numeric settings such as Min, Max
 * and IncrementMagnitude are held as strings, so callers must parse them before comparing or
 * stepping values.
 */
namespace DRALAREN.Guide.Common
{
    public interface IVariableModel
    {
        string ComboBoxEntries { get; set; }

        string ControlType { get; set; }

        string DefaultExtension { get; set; }

        bool FileButtonIsSave { get; set; }

        string Filter { get; set; }

        string FriendlyVariableTypeName { get; set; }

        string GroupName { get; set; }

        string HelpText { get; set; }

        string IncrementMagnitude { get; set; }

        string InitialDirectory { get; set; }

        bool IsReadOnly { get; set; }

        bool IsSpinControlUsed { get; set; }

        string Max { get; set; }

        string Min { get; set; }

        string Prompt { get; set; }

        string RuntimeVariableDefaultValue { get; set; }

        string RuntimeVariableName { get; set; }

        string RuntimeVariableType { get; set; }

        string StringFormat { get; set; }

        string Title { get; set; }

        bool UsesLimits { get; set; }

        string Value { get; set; }
    }   
}
