namespace DRALAREN.WPF.Framework
{
	/// <summary>
	/// The front end's manager of user actions, handed around through IInstrumentViewModel.
	/// </summary>
	public class ActionManager
	{
	}
}
