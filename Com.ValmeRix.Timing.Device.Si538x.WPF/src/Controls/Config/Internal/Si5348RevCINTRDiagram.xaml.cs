/*
 * Code-behind for a diagram control with no logic beyond loading its XAML-defined layout.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5348RevCINTRDiagram.xaml 的交互逻辑
	/// </summary>
	public partial class Si5348RevCINTRDiagram : UserControl
	{
		public Si5348RevCINTRDiagram()
		{
			InitializeComponent();
		}
	}
}
