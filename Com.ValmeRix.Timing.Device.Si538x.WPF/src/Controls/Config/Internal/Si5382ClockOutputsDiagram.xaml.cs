/*
 * Plain diagram control whose constructor just loads its XAML layout.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5382ClockOutputsDiagram.xaml 的交互逻辑
	/// </summary>
	public partial class Si5382ClockOutputsDiagram : UserControl
	{
		public Si5382ClockOutputsDiagram()
		{
			InitializeComponent();
		}
	}
}
