using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device
{
	/// <summary>
	/// The name the report and help-text code gives the line-by-line text builder
	/// (ManagedStringBuilder).
	/// </summary>
	public class StrBuilder : ManagedStringBuilder
	{
	}
}
