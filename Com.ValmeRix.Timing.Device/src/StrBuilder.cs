using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device
{
	/// <summary>
	/// The name the report and help-text code gives the line-by-line text builder
	/// (ManagedStringBuilder). OAL is its short name for AppendLine.
	/// </summary>
	public class StrBuilder : ManagedStringBuilder
	{
		public ManagedStringBuilder OAL(string format, params object[] args) { return AppendLine(format, args); }
	}
}
