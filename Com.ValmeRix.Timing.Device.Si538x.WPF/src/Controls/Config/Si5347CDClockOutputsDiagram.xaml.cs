/*
 * Holds the XAML-defined clock-outputs diagram; the code-behind only loads its components.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
	public partial class Si5347CDClockOutputsDiagram : UserControl
	{
		public Si5347CDClockOutputsDiagram()
		{
			InitializeComponent();
		}
	}
}
