/*
 * Code-behind for a static diagram control; its constructor does nothing beyond loading the XAML
 * layout.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5348VCF.xaml 的交互逻辑
	/// </summary>
	internal partial class Si5338ClockOutputsDiagram : UserControl
	{
		internal Si5338ClockOutputsDiagram()
		{
			InitializeComponent();
		}
	}
}
