using Com.ValmeRix.Timing.Device.IO;
using static Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1;

namespace A
{
	/// <summary>
	/// The name the external-current calibration page uses for the ADC gain/offset editor; UQ is its
	/// Bind(evb, location). The editor is CommonEEVB1_Test_ADC2UserControl.
	/// </summary>
	internal class GDZ : Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.CommonEEVB1_Test_ADC2UserControl
	{
		internal void UQ(IEVB evb, ADCGainOffsetEepromLoc loc)
		{
			Bind(evb, loc);
		}
	}
}
