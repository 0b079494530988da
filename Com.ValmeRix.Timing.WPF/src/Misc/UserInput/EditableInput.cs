namespace Com.ValmeRix.Timing.WPF.Misc.UserInput
{
	/// <summary>
	/// The editable input that an editor binds by default (the Si535x design editor binds its ppm spin and hex
	/// edits to it). Which member that is, the code does not state: its name is blank.
	/// </summary>
	public static class EditableInput
	{
		public static readonly string DefaultMemberName = string.Empty;
	}
}
