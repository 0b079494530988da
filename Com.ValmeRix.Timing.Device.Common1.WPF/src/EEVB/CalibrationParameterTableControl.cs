namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
	/// <summary>
	/// The name the calibration pages use for the ADC gain/offset editor (Bind(evb, location)):
	/// the editor is CommonEEVB1_Test_ADC2UserControl.
	/// </summary>
	internal class CalibrationParameterTableControl : CommonEEVB1_Test_ADC2UserControl
	{
	}
}
