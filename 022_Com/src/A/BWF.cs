using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace A
{
	/// <summary>
	/// The output label of a phase-delay row (Si535xDelayControls): the clock name control, under
	/// the short name the markup uses; OZ is its Bind.
	/// </summary>
	internal class BWF : ClockNameControl
	{
		public void OZ(IClockConfig clock)
		{
			this.Bind(clock);
		}
	}
}
