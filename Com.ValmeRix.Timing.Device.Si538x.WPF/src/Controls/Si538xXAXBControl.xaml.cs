/*
 * Hosts the crystal or reference-clock input editor for a design. Bind passes the design to the
 * nested control and adjusts the layout for W parts, and a link handler opens an application note.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Dialogs;
using Com.ValmeRix.Timing.Device.WPF.Dialogs;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
	public partial class Si538xXAXBControl : UserControl, ISi538xBindDesign
	{
		private Si538xDesign design = null; 

		public Si538xXAXBControl()
		{
			InitializeComponent();
		}

		public void Bind(Si538xDesign design)
		{
			this.design = design;

			this.control_CrystalOrRefCLK.Bind(design);

			// For W parts only, column 1 of grid_1 is set to width "80"; other parts keep the
			// width set in the markup.
			if (design.Meta.Is_W_Part)
			{
				UIUtils.Set_Grid_Col_Width(this.grid_1, 1, "80");
			}
		}

		private void Link_AN_Click(object sender, RoutedEventArgs e)
		{
			bool ok = UIUtils.Launch_URL("https://docs.vendor.example/AN853.pdf", "https://www.vendor.example/timing/applicationinformation#applicationnotes");
		}
	}
}
