/*
 * Diagram control with no logic beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5384OutputsDiagram.xaml 的交互逻辑
	/// </summary>
	public partial class Si5384OutputsDiagram : UserControl
	{
		public Si5384OutputsDiagram()
		{
			InitializeComponent();
		}
	}
}
