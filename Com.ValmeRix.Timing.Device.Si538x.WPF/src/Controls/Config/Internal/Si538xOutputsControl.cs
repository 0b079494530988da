/*
 * Binds a design's output settings into Grid_Outputs through the shared Si538xUIUtils helper. It
 * then fills the names of the 1 Hz capable outputs into a text template and inserts a
 * part-specific outputs diagram into Grid_Diagram. Only Si5389A and Si5388A have a diagram; any
 * other part ID throws NotSupportedException, after the grid and text were already bound. The API
 * from the second Bind overload is only stored.
 */
using DevExpress.Xpf.Core;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	[DesignTimeVisible(false)]
	partial class Si538xOutputsControl : UserControl, ISi538xBindDesign, IBindable<Si538xAPI>
	{
		Si538xDesign _design;
		Si538x.Misc.Si538xAPI _api;

		// ####################################################
		// ####################################################
		// ####################################################

		public Si538xOutputsControl()
		{
			InitializeComponent();
		}

		// ####################################################
		// ####################################################
		// ####################################################

		public void Bind(Si538xDesign design)
		{
			_design = design;

			Si538xUIUtils.Bind_Output_Controls(design, this.Grid_Outputs);

			// Replace works on the current Text, so the @OUTPUTS@ token is filled only on the
			// first Bind; a later Bind finds no token and leaves the first design's names shown.
			TextBlock_1Hz_Outputs.Text = TextBlock_1Hz_Outputs.Text.Replace("@OUTPUTS@", design.Meta.One_Hertz_Capable_Output_Names);

			UserControl child;
			switch (design.Part_ID)
			{
				case PartID.Si5389A: child = new Controls.Config.Internal.Si5389OutputsDiagram(); break;
				case PartID.Si5388A: child = new Controls.Config.Internal.Si5388OutputsDiagram(); break;
				default: throw new System.NotSupportedException();
			}


			// The diagram goes in at index 0 so it sits before any children the XAML already
			// placed in Grid_Diagram; a diagram from an earlier Bind call is removed first.
			if (this.Grid_Diagram.Children.Count > 0 && (this.Grid_Diagram.Children[0] is Controls.Config.Internal.Si5388OutputsDiagram || this.Grid_Diagram.Children[0] is Controls.Config.Internal.Si5389OutputsDiagram))
				this.Grid_Diagram.Children.RemoveAt(0);
			this.Grid_Diagram.Children.Insert(0, child);
		}

		public void Bind(Si538xAPI api)
		{
			_api = api;
		}
	}
}
