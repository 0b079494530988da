/*
 * Code-behind for a diagram control whose constructor only builds its XAML layout.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5383OutputsDiagram.xaml 的交互逻辑
	/// </summary>
	public partial class Si5383OutputsDiagram : UserControl
	{
		public Si5383OutputsDiagram()
		{
			InitializeComponent();
		}
	}
}
