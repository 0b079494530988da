/*
 * Code-behind for the shaded panel placed behind each output group.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Outputs
{
	partial class Si55xxOutputGroupBackgroundControl : UserControl
	{
		public Si55xxOutputGroupBackgroundControl()
		{
			InitializeComponent();
		}
	}
}
