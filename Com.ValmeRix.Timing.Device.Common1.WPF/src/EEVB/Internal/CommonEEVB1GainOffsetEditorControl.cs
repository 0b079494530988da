namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
	/// <summary>
	/// The name the internal-voltage calibration page uses for the ADC gain/offset editor
	/// (Bind(evb, location)): the editor is CommonEEVB1_Test_ADC2UserControl.
	/// </summary>
	internal class CommonEEVB1GainOffsetEditorControl : CommonEEVB1_Test_ADC2UserControl
	{
	}
}
