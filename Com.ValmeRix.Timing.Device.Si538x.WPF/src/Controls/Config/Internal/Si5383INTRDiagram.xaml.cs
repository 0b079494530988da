/*
 * Static diagram control whose constructor only loads the layout declared in XAML.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5383INTRDiagram.xaml 的交互逻辑
	/// </summary>
	public partial class Si5383INTRDiagram : UserControl
	{
		public Si5383INTRDiagram()
		{
			InitializeComponent();
		}
	}
}
