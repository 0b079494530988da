namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Misc
{
	/// <summary>
	/// The name the config controls give Si538x.WPF.Misc.ISi538xBindDesign: the same interface.
	/// </summary>
	public interface ISi538xBindDesign : WPF.Misc.ISi538xBindDesign
	{
	}
}
