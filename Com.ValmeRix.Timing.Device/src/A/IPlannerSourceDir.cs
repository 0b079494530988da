namespace A
{
	/// <summary>
	/// A planner engine that runs code from a folder: the folder it was started from.
	/// </summary>
	public interface IPlannerSourceDir
	{
		string Source_Dir { get; }
	}
}
