/*
 * Static diagram control whose constructor only builds the component tree declared in XAML.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5348InputDSPLLDiagram.xaml 的交互逻辑
	/// </summary>
	public partial class Si5384InputDSPLLDiagram : UserControl
	{
		public Si5384InputDSPLLDiagram()
		{
			InitializeComponent();
		}
	}
}
