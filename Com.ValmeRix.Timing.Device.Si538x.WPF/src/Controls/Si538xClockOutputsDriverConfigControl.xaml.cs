/*
 * Hosts a driver configuration editor named l and passes the design given to Bind straight on to
 * it, keeping no state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
	public partial class Si538xClockOutputsDriverConfigControl
		: UserControl
	{
		public Si538xClockOutputsDriverConfigControl()
		{
			this.InitializeComponent();
		}

		public void Bind(Si538xDesign design)
		{
			l.Bind(design);
		}
	}
}
