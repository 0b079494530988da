using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
	/// <summary>
	/// Binds the clock table of the input select control: every IBindClock control in the panel whose Tag names a
	/// clock is bound to it (TimingUIUtils.Bind_Clock_Controls).
	/// </summary>
	internal static class Si535xClockGeneratorSREService
	{
		public static void SetClockTable(Si535xDesign design, Panel clock_table)
		{
			TimingUIUtils.Bind_Clock_Controls(design, clock_table);
		}
	}

	/// <summary>
	/// The input select control's table header: a header label of the clock table (Si535xHeaderTBK).
	/// </summary>
	internal class Si535xConfigHeader : Si535xHeaderTBK
	{
	}

	/// <summary>
	/// A section header of the input select control: a header label of the clock table (Si535xHeaderTBK).
	/// </summary>
	internal class Si535xSectionHeader : Si535xHeaderTBK
	{
	}
}
