/*
 * Fills a WPF view with one input row per input name of an Si538x design, and shows or hides the
 * grid's fourth column depending on whether the design supports gapped clocks. The constructor
 * records that column's starting width, which Design_To_View later restores or sets to zero.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Views
{
    [DesignTimeVisible(false)]
    partial class Uc_Outputs_With_Inputs
    {
        private int Input_Inputs_Width;

        public Uc_Outputs_With_Inputs()
        {
            InitializeComponent();

            if (UIUtils.Is_Design_Time(this))
                Design_To_View(SingleDeviceDesign<
                    Si538xPartFamilyService,
                    Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>.Sample());

            HelpTooltip.ToolTip = Si538xUIUtils.Gapped_Clock_Tooltip;

            // Stores the XAML width so that Design_To_View can restore the column after another
            // design hid it.
            Input_Inputs_Width = (int)IO_Grid.ColumnDefinitions[3].Width.Value;
        }

        public void Design_To_View(Si538xDesign design)
        {
            Outputs_Panel.Children.RemoveAllButFirst(1);

            // A design without gapped-clock support gets width 0, which hides column index 3.
            int inputs_width = design.Meta.Supports_Gapped_Clock ? Input_Inputs_Width : 0;
            UIUtils.Set_Grid_Col_Width(IO_Grid, 3, inputs_width.ToString());

            foreach (var input in design.Part.Inputs.Names)
            {
                var c = new Uc_Input_Row(input, design);
                c.Width = double.NaN; //need to set this explicitly, otherwise first has it and other don't follow
                // Docking each row to the top stacks the rows in the order of the part's input
                // names.
                DockPanel.SetDock(c, Dock.Top);
                int index = Outputs_Panel.Children.Add(c);
            }
        }
    }
}
