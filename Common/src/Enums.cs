namespace ExecuteManager
{
	/// <summary>
	/// State of an action; SaveActions writes and LoadActions reads these names.
	/// </summary>
	public enum ActionStatus
	{
		Wait,
		Run,
		Finished
	}

	/// <summary>
	/// What Common.ExitWindows does when an action with shutDown set ends.
	/// </summary>
	public enum ShutDownStyle
	{
		None,
		ShutDown,
		Restart,
		Logout
	}

	public enum MainPanelSelected
	{
		ProcessManagerSelected,
		ActionsManagerSelected,
		StartupProgramsSelected
	}

	public enum ProcessManagerSelected
	{
		ProcessExplorerSelected,
		WriterSelected,
		ProcessBlocatorSelected
	}
}
