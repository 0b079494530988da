/*
 * Code-behind half of the calibration control: it derives from CommonEEVB1UserControl and loads
 * the XAML layout in its constructor.
 */
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
	using ValmeRix.Timing.WPF.Controls;
	using ValmeRix.Timing.WPF.Misc;
	using System.Windows.Controls;

	public partial class CommonEEVB1VoltageDividerCalibrationControl: CommonEEVB1UserControl
    {
		public CommonEEVB1VoltageDividerCalibrationControl()
		{
			this.InitializeComponent();
		}
	}
}
