/*
 * Shows the clock outputs of a design: Bind sets the divider column header from the design, then
 * binds each output control in the outputs grid to that design.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using System.ComponentModel;
using Com.ValmeRix.Timing.WPF.Misc;

namespace A
{
	[DesignTimeVisible(false)]
	partial class ClockOutputsConfigControl : UserControl, ISi538xBindDesign
	{
		public ClockOutputsConfigControl()
		{
			InitializeComponent();
		}

		public void Bind(Si538xDesign design)
		{
			Divider_Column_Text.Text = Si538xUIUtils.Divider_Column_Label(design);
			Si538xUIUtils.Bind_Output_Controls(design, Outputs_Grid);
		}
	}
}
