using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace A
{
	/// <summary>
	/// The clock-control binding of TimingUIUtils under the short name 022's editors call:
	/// every IBindClock control in the panel whose Tag names a clock is bound to it.
	/// </summary>
	internal static class JVA
	{
		public static void AZ<TDesign>(TDesign design, Panel parent_panel) where TDesign : ISingleDeviceDesign
		{
			TimingUIUtils.Bind_Clock_Controls(design, parent_panel);
		}
	}
}
