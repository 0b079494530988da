/*
 * Shows a design's output settings by passing the design and Grid_Outputs to
 * Si538xUIUtils.Bind_Output_Controls, and keeps the design and device API from its two Bind calls.
 * The stored pair is read only by the alternate frequency plan button handler, which hands both to
 * a modal window. Both Bind calls must therefore have run before that button is clicked, or the
 * window receives null.
 */
using Com.ValmeRix.Timing.Device.Data;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Markup;

using Com.ValmeRix.Timing.Core.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	[DesignTimeVisible(false)]
	partial class Si538xDividerBugOutputsControl : UserControl, ISi538xBindDesign, IBindable<Si538xAPI>
	{
		Si538xDesign _design;
		Si538xAPI _api;

		// ##################################################
		// ##################################################
		// ##################################################

		public Si538xDividerBugOutputsControl()
		{
			InitializeComponent();

			// Collapsed, unlike Hidden, removes the button from layout so it takes no space.
			this.Button_Alt_Plans.Visibility = System.Windows.Visibility.Collapsed;
		}

		void Button_Alt_Plans_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// ShowDialog blocks until the window closes, and setting Owner keeps the window above
			// the hosting window.
			var window = new Windows.Si5347AltFreqPlanWindow(_api, _design);
			window.Owner = UIUtils.Find_Parent<System.Windows.Window>(this);
			window.ShowDialog();
		}

		// ##################################################
		// ##################################################
		// ##################################################

		public void Bind(Si538xDesign design)
		{
			_design = design;

			Si538xUIUtils.Bind_Output_Controls(design, this.Grid_Outputs);
		}

		public void Bind(Si538xAPI api)
		{
			_api = api;
		}
	}
}
