/*
 * Shows a zero-delay-buffer setup view for a bound Si538x config. Bind stores the config and
 * passes it to the embedded ZDB editor. It then swaps in a diagram chosen by the design's part ID.
 * After adding the diagram, Bind walks the control's logical tree and rewrites placeholder text in
 * Run and TextBlock elements, so the changes also reach text inside the new diagram. Bind must run
 * before Is_Valid is read, because that property reads the stored config.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows.Markup;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
	/// <summary>
	/// Interaction logic for Si538xZDBFullControl.xaml
	/// </summary>
	public partial class Si538xZDBFullControl : UserControl, IBindZDBFull
	{
        private Si538xConfig config;

        public Si538xZDBFullControl()
        {
            InitializeComponent();
        }

        public bool Is_Valid => config.ZDB.Is_Valid;

        public void Bind(Si538xConfig config)
        {
            this.config = config;

	        this.zdbControl.Bind(config);

	        // Clearing first makes a repeated Bind replace the diagram instead of stacking a
	        // second one in the grid.
	        UIUtils.Clear_Children(this.grid_parent);
			UserControl ctrl = this.Create_Part_Specific_Control();
	        // NaN width and height let WPF size the diagram automatically to its content and the
	        // grid.
	        ctrl.Width = double.NaN;
	        ctrl.Height = double.NaN;
	        ctrl.VerticalAlignment = VerticalAlignment.Top;
	        int event_index = this.grid_parent.Children.Add(ctrl);

	        // Do standard replacements
	        Run[] runs = UIUtils.Find_Logical_Children<Run>(this).ToArray();
	        foreach (Run r in runs)
	        {
	            // The pattern has no regex metacharacters, so every literal "<RECOMMENDED_OUTPUT>"
	            // marker in the run is replaced by the config's recommended output text.
	            r.Text = Regex.Replace(r.Text, "<RECOMMENDED_OUTPUT>", config.ZDB.Recommended_Output);
	        }
	        TextBlock[] textblocks = UIUtils.Find_Logical_Children<TextBlock>(this).ToArray();
			foreach (TextBlock t in textblocks)
	        {
		        // With more than one PLL available, the phrase about using the first PLL is
		        // deleted. For example, Num_PLLs_Avail 2 removes it, while 1 leaves the text as
		        // written.
		        if (config.Design.Meta.Num_PLLs_Avail > 1)
		        {
					t.Text = t.Text.Replace("Utilize the first PLL on the die and", "");
		        }
	        }
        }

        private UserControl Create_Part_Specific_Control()
        {
	        // Several part IDs share one diagram; for example, SI5380_A and SI5380_PROD both get
	        // Si5381ZDBDiagram. Any ID without a case falls through to the exception below, which
	        // Bind does not catch.
	        switch (this.config.Design.Part_ID)
	        {
#pragma warning disable IDE0010 // Add missing cases
				case Com.ValmeRix.Timing.Device.Misc.PartID.SI5380_A:
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5380_PROD:
			        return new Si5381ZDBDiagram();
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5382_PROD:
			        return new Si5382ZDBDiagram();
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5380_P:
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5380_P_PROD:
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5380_R_PROD:
			        return new Si5380ZDBDiagram();
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5342_B:
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5342_A_PROD:
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5342_R_PROD:
			        return new Si5342ZDBDiagram();
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5344_B:
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5344A_PROD:
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5344R_PROD:
			        return new Si5344ZDBDiagram();
		        case Com.ValmeRix.Timing.Device.Misc.PartID.Si5370A:
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5370_PROD:
			        return new Si5370AZDBDiagram();
		        case Com.ValmeRix.Timing.Device.Misc.PartID.Si5370B:
			        return new Si5370BZDBDiagram();
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5345_B:
		        case Com.ValmeRix.Timing.Device.Misc.PartID.SI5345_REV_D_PROD:
			        return new Si5345ZDBDiagram();
	        }
	        throw new Exception("Incompatible part");
        }
	}
}

/// <summary>
/// The ZDB view's name in its markup (the global namespace, xmlns "clr-namespace:") for the Controls ZDB editor.
/// </summary>
public class Si538xZDBControl : Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Si538xZDBControl
{
}
