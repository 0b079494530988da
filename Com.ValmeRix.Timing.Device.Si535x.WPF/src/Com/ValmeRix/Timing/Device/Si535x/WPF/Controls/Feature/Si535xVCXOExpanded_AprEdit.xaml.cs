/*
 * Constructs the popup control whose Apr_Spin_Edit the APR manager rebinds to the design's pull
 * range before each opening.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using A;


namespace Com.ValmeRix.Timing.Device.Si535x.WPF.Controls.Feature {
	/// <summary>
	/// Interaction logic for Si535xVCXOExpanded_AprEdit.xaml
	/// </summary>
	public partial class Si535xVCXOExpanded_AprControl {
		public Si535xVCXOExpanded_AprControl() {
			InitializeComponent();
		}
	}
}
