namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
	/// <summary>
	/// The name the pull-up/down page uses for the sense-resistor selector: the selector is
	/// SenseResistorComboEditControl.
	/// </summary>
	internal class SenseResistorSelectorControl : SenseResistorComboEditControl
	{
	}
}
