/*
 * Diagram control whose Bind call writes the design's ungraded part name into a text block of its
 * loaded XAML, so Bind must follow construction, once InitializeComponent has built that content.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    using System.Windows.Controls;
    using A;
	using Com.ValmeRix.Timing.Device.Si538x.Data;
	using Com.ValmeRix.Timing.WPF.Misc;

	/// <summary>
	/// Interaction logic for Si5348_XAXBDiagram.xaml
	/// </summary>
	public partial class Si5348XAXBDiagram : UserControl {
        public Si5348XAXBDiagram() {
            this.InitializeComponent();
        }

        public void Bind(Si538xDesign design) {
			UIUtils.Edit_TextBlock_Exact(this,
			YUF.ZZ(70217), design.Part_Name_Ungraded, false); 
        }
    }
}
