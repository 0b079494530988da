/*
 * Code-behind for a static diagram control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5381PhaseDelayDiagram.xaml 的交互逻辑
	/// </summary>
	public partial class Si5381PhaseDelayDiagram : UserControl
	{
		public Si5381PhaseDelayDiagram()
		{
			InitializeComponent();
		}
	}
}
