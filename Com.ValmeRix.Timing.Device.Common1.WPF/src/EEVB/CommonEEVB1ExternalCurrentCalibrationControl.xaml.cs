/*
 * Hosts the shared ADC gain and offset calibration control and, after the base binding, points it
 * at the external-current EEPROM location.
 */
using static Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
	public partial class CommonEEVB1ExternalCurrentCalibrationControl : CommonEEVB1UserControl
	{
		public CommonEEVB1ExternalCurrentCalibrationControl()
		{
			InitializeComponent();
		}

		public override void Bind(IEVB evb)
		{
			base.Bind(evb);
			ADC_Calibration.Bind(evb, ADCGainOffsetEepromLoc.ExternalCurrent);
		}
	}
}
