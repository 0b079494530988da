/*
 * Diagram control that loads its XAML layout and then writes the design's ungraded part name into
 * its T_Part_Name text block.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5346InputDSPLLDiagram.xaml 的交互逻辑
	/// </summary>
	public partial class Si5346InputDSPLLDiagram : UserControl
	{
		public Si5346InputDSPLLDiagram(Si538xDesign design)
		{
			InitializeComponent();
			// A null design throws here, because Part_Name_Ungraded is read before the call.
			this.Edit_TextBlock_Exact("T_Part_Name", design.Part_Name_Ungraded, false);
		}
	}
}
