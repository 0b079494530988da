/*
 * Code-behind for a static diagram control that just loads its XAML layout.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5384LOLDiagram.xaml 的交互逻辑
	/// </summary>
	public partial class Si5384LOLDiagram : UserControl
	{
		public Si5384LOLDiagram()
		{
			InitializeComponent();
		}
	}
}
