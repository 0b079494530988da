/*
 * Code-behind for a user control whose only logic is loading its XAML layout in the parameterless
 * constructor.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5383CommunicationDiagram.xaml 的交互逻辑
	/// </summary>
	public partial class Si5383CommunicationDiagram : UserControl
	{
		public Si5383CommunicationDiagram()
		{
			InitializeComponent();
		}
	}
}
