/*
 * Code-behind for a fixed diagram control; the constructor just loads the XAML layout.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5383LOLDiagram.xaml 的交互逻辑
	/// </summary>
	public partial class Si5383LOLDiagram : UserControl
	{
		public Si5383LOLDiagram()
		{
			InitializeComponent();
		}
	}
}
