/*
 * Host control whose Update method rebuilds a Si5388ModeWithoutBCDiagram for the given design and
 * places it in the W_Diagram panel.
 */
using System.Windows.Controls;

using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5388ModeDiagram.xaml 的交互逻辑
	/// </summary>
	public partial class Si5388ModeDiagram : UserControl
	{
		public Si5388ModeDiagram()
		{
			InitializeComponent();
		}

		public void Update(Si538xDesign design)
		{
			// A new child is built on each call and W_Diagram is cleared before it is added, so
			// repeated updates do not stack diagrams.
			UserControl userControl = new Si5388ModeWithoutBCDiagram();
			// NaN is WPF's Auto size, so the child sizes itself to the layout of the host panel.
			userControl.Width = double.NaN;
			userControl.Height = double.NaN;
			userControl.Edit_TextBlock_Exact("T_Part_Name", design.Part_Name_Ungraded, false);
			W_Diagram.Clear_Children();
			W_Diagram.Children.Add(userControl);
		}
	}
}
