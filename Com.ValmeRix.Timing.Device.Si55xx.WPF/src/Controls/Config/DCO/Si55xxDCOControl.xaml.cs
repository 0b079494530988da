/*
 * Hosts the DCO (frequency multiplier) panel for a design and opens its text report. Bind must run
 * first. It stores the design, adds one divider editor and one checkbox for each supported
 * divider, and keeps each checkbox in step with its divider through delegates that capture that
 * divider. Show_Module_Report reads the stored design and builds the report only once a frequency
 * plan exists without errors.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Si55xxDCOForDividerControl = Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Divider.Si55xxDCOSteppedControl;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.DCO
{
    public partial class Si55xxDCOControl : UserControl, ISi55xxDesignBind
    {
        /// <summary>
        /// Set by Bind and read later by Show_Module_Report.
        /// </summary>
        Si55xxDesign Design;

        public Si55xxDCOControl()
        {
            InitializeComponent();
        }

        public void Bind(Si55xxDesign design)
        {
            Design = design;
            Si55xxDCOConfig dcoConfig = Design.Config.DCO;

            var npll = Design.Meta.Num_PLLs_Avail;
            Button_Report.ToolTip = "Configuration report for frequency multiplier";
            HelpTooltip.ToolTip = "This panel allows control of the frequency multiplier DCO in the FOD blocks of the device";
            // The lock image shows only when the topology has Anti-PTP enabled.
            Locked_Image_Anti_PTP.SetVisible(Design.Config.Topology.Anti_PTP_Enable);
            Locked_Image_Anti_PTP.ToolTip = "Can not change values of fields marked as Locked_Image_Anti_PTP for Anti-PTP devices(" +
                                            Design.Part_Name_Ungraded + ")";

            var checked_dividers = from d in dcoConfig.Dividers
                where d.Is_Supported
                select d;

            //CheckBoxes
            Panel_DCO.Clear_Children(); Panel_CheckBoxes.Clear_Children();
            int dividerIdx = 0;
            foreach (Si55xxDCOForDivider mdiv in checked_dividers)
            {
                // The delegates below capture md, so each checkbox and its handlers act on their
                // own divider.
                var md = mdiv;
                dividerIdx++;

                Si55xxDCOForDividerControl ctl_value = new Si55xxDCOForDividerControl();
                // The second argument is true only for the first supported divider. With three
                // dividers, only the first editor gets true.
                ctl_value.Bind(md, dividerIdx == 1);
                // NaN lets WPF size the editor to its content.
                ctl_value.Width = double.NaN;
                ctl_value.Height = double.NaN;
                Panel_DCO.Children.Add(ctl_value);

                SiCheckEdit chk = new SiCheckEdit();
                chk.Content = md.Label_Short;
                chk.SetMarginLeft(10);

                // While Update_Enabled sets IsChecked from the model, this flag stops
                // EditValueChanged from writing that value back to Finc_Fdec_Enable.
                bool Binding = false;
                Action Update_Enabled = delegate
                {
                    Binding = true;
                    // The box is checked only when the divider is enabled and increment/decrement
                    // is on. It can be edited only on an enabled divider that is not Anti-PTP.
                    chk.IsChecked = md.Finc_Fdec_Enable && md.Enable;
                    chk.IsEnabled = md.Enable && !md.Is_Anti_PTP;
                    Binding = false;
                };
                Update_Enabled();

                chk.EditValueChanged += delegate
                {
                    // A null (indeterminate) IsChecked is stored as false.
                    if (!Binding) md.Finc_Fdec_Enable = chk.IsChecked == true;
                };
                md.PropertyChanged += (s2, e2) =>
                {
                    if (e2.PropertyName == MethodBase.GetCurrentMethod().GetPropertyName())
                    {
                        Update_Enabled();
                    }
                };
                Panel_CheckBoxes.Children.Add(chk);
            }

            // When no divider is supported, a note replaces the editors and no checkboxes are
            // added.
            if (Panel_DCO.Children.Count == 0)
            {
                TextBlock infoTextBlock = new TextBlock
                {
                    Text = "No available DCOs in this product type"
                };
                Panel_DCO.Children.Add(infoTextBlock);
            }
        }

        private void Button_Report_Click(object sender, RoutedEventArgs e)
        {
            Show_Module_Report();
        }
        private void Edit_HelpText(string name, string help_html)
        {
            UIUtils.Edit_TextBlock_Substring(Grid_All, name, help_html, false);
        }
        internal void Show_Module_Report()
        {
            // Without a plan, or with a plan that has errors, the user gets an error dialog and no
            // report window.
            if (Design.Plan == null || Design.Plan.Has_Error)
            {
                MessageWindow.Do_Show_Error_Dialog("Inputs are not frequency-planned yet","No report. Configure " +
                    "DPLL targets and run frequency planner first. The configuration report is available after the frequency plan is evaluated.","");
                return;
            }

            string data;

            try
            {
                data = Design.Config.DCO.ToTextReport();
            }
            catch (Exception ex)
            {
                data = "Error producing report:" + Environment.NewLine +
                       ex.ToString() + Environment.NewLine + Environment.NewLine +
                       "Run frequency planner to create the frequency configuration. The configuration report is available after the frequency plan is evaluated.";
            }
            // The save file name is Other_Filename plus "_DCO_Report.txt", and the window opens
            // modal over the active window.
            new SimpleTextWindow(Design.Part_Name + " DCO Report", data, Design.Other_Filename + "_DCO_Report.txt", @"", @"")
            {
                Width = 770,
                Height = 675,
                Owner = UIUtils.Get_Active_Window()
            }.ShowDialog();
        }
    }
}
