/*
 * Checks how the data model turns UserQueryItem records into typed question models, and how those
 * models validate their values. Questions are built through GetQuestions of the shared TestData
 * model, one item at a time by the Question helper. Their validation text is read through
 * IDataErrorInfo for Value, where null means valid. The tests cover the mapping from control type
 * to model type, grouping by page title, range messages for each type, messages for unreadable
 * values and limits, and the forms a time period may take.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRALAREN.Guide.Common;
using DRALAREN.WinPREP.ManagedCode;
using Xunit;

public class QuestionTests
{
	/// <summary>
	/// UsesLimits is set only when a minimum is given, so passing min and max turns range checking
	/// on. The name Q appears in limit messages.
	/// </summary>
	private static IVariableModel Question(string controlType, string value, string min = null, string max = null, string helpText = null, string comboBoxEntries = null)
	{
		UserQueryItem item = new UserQueryItem { RuntimeVariableName = "Q", ControlType = controlType, RuntimeVariableDefaultValue = value, Min = min, Max = max, UsesLimits = min != null, HelpText = helpText, ComboBoxEntries = comboBoxEntries };
		return TestData.DataModel.GetQuestions(new List<UserQueryItem> { item }).Single();
	}

	/// <summary>
	/// Reads the validation text for Value; null means the value passed.
	/// </summary>
	private static string Error(IVariableModel question)
	{
		return ((IDataErrorInfo)question)["Value"];
	}

	[Fact]
	public void QueryItemsBecomeTypedQuestionsInGroups()
	{
		string[] controls = { "TextEditBox", "IntegerEditBox", "FloatEditBox", "FileBrowser", "ToggleButton", "Date", "TimeOfDay", "TimePeriod", "ComboBox", "Unknown" };
		// The first five items go to page Setup and the rest to Run, and every default starts
		// empty.
		List<UserQueryItem> items = controls.Select((c, i) => new UserQueryItem { ControlType = c, RuntimeVariableName = c, PageTitle = i < 5 ? "Setup" : "Run", RuntimeVariableDefaultValue = "" }).ToList();
		// A verbatim string with doubled backslashes; the question's value is expected to have
		// single ones.
		items[3].RuntimeVariableDefaultValue = @"C:\\Data\\Out";
		// The toggle default y is expected to read as 1.
		items[4].RuntimeVariableDefaultValue = "y";
		items[5].RuntimeVariableDefaultValue = "3/7/2024";

		List<IVariableModel> questions = TestData.DataModel.GetQuestions(items);

		// Unknown has no model type, so its place in the list is null rather than removed.
		Assert.Equal(new[] { typeof(TextVariableModel), typeof(IntegerVariableModel), typeof(FloatVariableModel), typeof(TextVariableModel), typeof(BooleanVariableModel), typeof(DateVariableModel), typeof(TimeVariableModel), typeof(TimeSpanVariableModel), typeof(TextVariableModel), null },
			questions.Select(q => q == null ? null : q.GetType()));
		Assert.Equal(@"C:\Data\Out", questions[3].Value);
		Assert.Equal("1", questions[4].Value);
		Assert.Equal("3/7/2024", questions[5].Value);
		Assert.Null(Error(questions[5]));
		Assert.Null(Error(questions[6]));
		// An empty period default becomes zero in the D H:MM:SS form.
		Assert.Equal("0 0:00:00", questions[7].Value);
		Assert.Equal("time period", questions[7].FriendlyVariableTypeName);
		// Take(9) leaves out the null entry of Unknown.
		Assert.Equal(new[] { "Setup", "Run" }, TestData.DataModel.GetQuestionCategories(questions.Take(9).ToList()).Select(g => g.Name));
		// A null item list gives an empty list, without an exception.
		Assert.Empty(TestData.DataModel.GetQuestions(null));
		Assert.Null(Question("FileBrowser", null).Value);
	}

	[Fact]
	public void ValuesOutsideTheirLimitsGiveTheRangeMessage()
	{
		// Limits are inclusive: 5 is outside 1 to 3, while 3 passes.
		Assert.Equal("The value must be from 1 to 3.", Error(Question("IntegerEditBox", "5", "1", "3")));
		Assert.Null(Error(Question("IntegerEditBox", "3", "1", "3")));
		// Help text, when given, follows the message on a new line.
		Assert.Equal("The value must be from 0.5 to 10.\r\nEnter a volume", Error(Question("FloatEditBox", "0.4", "0.5", "10", "Enter a volume")));
		// Limits are echoed in a fixed form, so 1/1/2024 shows as 01/01/2024.
		Assert.Equal("The value must be from 01/01/2024 to 12/31/2024.", Error(Question("Date", "6/15/2025", "1/1/2024", "12/31/2024")));
		// 8:0:0 is echoed as 08:00:00.
		Assert.Equal("The value must be from 08:00:00 to 17:00:00.", Error(Question("TimeOfDay", "18:30:00", "8:0:0", "17:00:00")));
		// A bare 10 is read as seconds. 2:0:0 is two hours, above the one-hour maximum, while
		// 59:59 in M:S form is just under it.
		Assert.Equal("The value must be from 0 0:00:10 to 0 1:00:00.", Error(Question("TimePeriod", "2:0:0", "10", "1:0:0")));
		Assert.Null(Error(Question("TimePeriod", "59:59", "10", "1:0:0")));
		// For text, the limits bound the length: six characters exceed 4, and one character falls
		// short of 2.
		Assert.Equal("The text must be from 2 to 4 characters long.", Error(Question("TextEditBox", "abcdef", "2", "4")));
		Assert.False(((VariableModel)Question("TextEditBox", "a", "2", "4")).IsValid);
	}

	[Fact]
	public void ValuesAndLimitsThatCannotBeReadGiveTheirMessages()
	{
		Assert.Equal("The value cannot be read as integer.", Error(Question("IntegerEditBox", "abc")));
		Assert.Equal("The value cannot be read as number.", Error(Question("FloatEditBox", "")));
		// A limit that cannot be read gives a message naming both limits and the variable.
		Assert.Equal("The limits x and 3 of Q cannot be read as integer values.", Error(Question("IntegerEditBox", "2", "x", "3")));
		Assert.Equal("The limits a and b of Q cannot be read as text values.", Error(Question("TextEditBox", "2", "a", "b")));
		// 25:00:00 is not a time of day, so the limits fail even though 1 can be read.
		Assert.Equal("The limits 1 and 25:00:00 of Q cannot be read as time of day values.", Error(Question("TimeOfDay", "1:0:0", "1", "25:00:00")));
		IVariableModel time = Question("TimeOfDay", "", "1:0:0", "2:0:0");
		// Setting Value after construction revalidates, giving the form message for noon.
		time.Value = "noon";
		Assert.Equal("The time must have the form HH:MM:SS.", Error(time));
		Assert.Equal("The limits 1/1/2024 and x of Q cannot be read as date values.", Error(Question("Date", "1/2/2024", "1/1/2024", "x")));
		TimeSpanVariableModel period = (TimeSpanVariableModel)Question("TimePeriod", "");
		period.Value = "soon";
		Assert.Equal("The time period must have the form D H:M:S, H:M:S, M:S or S.", Error(period));
		DateVariableModel date = (DateVariableModel)Question("Date", "");
		// A year-first date is rejected; only month/day/year is accepted.
		date.Value = "2024-01-01";
		Assert.Equal("The date must have the form MM/DD/YYYY.", Error(date));
		// A value not among the newline-separated entries fails, with the help text appended.
		Assert.Equal("Choose a value from the list.\r\nPick one", Error(Question("ComboBox", "Blue", helpText: "Pick one", comboBoxEntries: "Red\nGreen")));
		Assert.Null(Error(Question("ComboBox", "Green", comboBoxEntries: "Red\nGreen")));
		// A read-only question reports no error, even for an unreadable integer.
		IVariableModel readOnly = TestData.DataModel.GetQuestions(new List<UserQueryItem> { new UserQueryItem { ControlType = "IntegerEditBox", RuntimeVariableDefaultValue = "abc", IsReadonly = true } }).Single();
		Assert.Null(Error(readOnly));
	}

	[Fact]
	public void PeriodsAreReadInEachForm()
	{
		TimeSpanVariableModel period = new TimeSpanVariableModel();
		TimeSpan value;
		// Parse returns null on success and gives the value through out; otherwise it returns a
		// message.
		Assert.Null(period.Parse("1 2:3:4", out value));
		Assert.Equal(new TimeSpan(1, 2, 3, 4), value);
		// Spaces around the parts are ignored.
		Assert.Null(period.Parse(" 2 : 3 : 4 ", out value));
		Assert.Equal(new TimeSpan(2, 3, 4), value);
		Assert.Null(period.Parse("3:4", out value));
		Assert.Equal(new TimeSpan(0, 3, 4), value);
		// A single number is seconds, so 90 gives one minute thirty.
		Assert.Null(period.Parse("90", out value));
		Assert.Equal(TimeSpan.FromSeconds(90), value);
		// A number too large gives a different message than a bad form.
		Assert.Equal("Time Period Parse failed", period.Parse("99999999999", out value));
		Assert.Equal("The time period must have the form D H:M:S, H:M:S, M:S or S.", period.Parse("90 minutes", out value));
	}
}
