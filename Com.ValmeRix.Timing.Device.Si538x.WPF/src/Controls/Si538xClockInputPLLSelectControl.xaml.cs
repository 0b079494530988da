/*
 * Presents one checkbox per PLL so the user can choose which PLLs take a given input clock, and
 * writes each choice straight into the design configuration. Bind stores the design and clock
 * name, sets each checkbox's visibility, and loads each checkbox's label, checked state and
 * enabled state. The change handler reads that stored state, so Bind must run first. The file also
 * defines fixed-choice combo editors for generation, device and die revision, and DUT
 * communication mode.
 */
using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    public partial class Si538xClockInputPLLSelectControl : UserControl
    {
        /// <summary>
        /// The four PLL checkboxes in order, so a checkbox's position equals its PLL index; left
        /// null at design time.
        /// </summary>
        private SiCheckEdit[] check_edits_;
        /// <summary>
        /// A counter rather than a flag. While it is above zero, the change handler returns at
        /// once, so updates made by Bind are not written back to the configuration.
        /// </summary>
        private int suppress_events;
        private string clock_name;

        private Si538xDesign design;

        public Si538xClockInputPLLSelectControl()
        {
            InitializeComponent();

            if (!UIUtils.Is_Design_Time(this))
                {
                check_edits_ = new SiCheckEdit[] { CheckPLL0, CheckPLL1, CheckPLL2, CheckPLL3 };
                foreach (SiCheckEdit cb in check_edits_)
                    {
                    cb.EditValueChanged += new System.EventHandler<DevExpress.Xpf.Editors.EditValueChangedEventArgs>(Check_EditValueChanged);
                    }
                }
            }

        public void Bind(Si538xDesign design, string clock_name)
        {
            this.design = design;
            this.clock_name = clock_name;

            // Make PLL checkboxes visible / invisible
            for (int pll_index = 0; pll_index < check_edits_.Count(); pll_index++)
                {
                SiCheckEdit check_pll = check_edits_[pll_index];
                // Visibility is set for all four checkboxes from the design metadata, whatever the
                // part's PLL count.
                bool is_pll_avail = design.Meta.Is_PLL_Available(pll_index);
                check_pll.SetVisible(is_pll_avail);
                }

            // Refresh checkbox selections, and disable if necessary
            for (int pll_index = 0; pll_index < design.Part.Num_PLLs; pll_index++)
                {
                // Only the first Num_PLLs checkboxes get content and state, which requires
                // Num_PLLs to be at most four.
                SiCheckEdit check_pll = check_edits_[pll_index];
                // A PLL can be toggled only if it supports input clock assignment and is not
                // free-running. A free-run PLL still shows its assignment but stays disabled.
                bool enabled = design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.InputClockAssignment, pll_index) && !design.Meta.Is_Free_Run_PLL(pll_index);

                suppress_events++;
                check_pll.Content = TimingUtils.PLL_Name(design, pll_index, true);
                check_pll.IsChecked = design.Config.PLLs[pll_index].Inputs[clock_name].Assigned;
                check_pll.IsEnabled = enabled;
                suppress_events--;
                }
            }

        private void Check_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (suppress_events > 0)
                {
                return;
                }

            // The sender's Tag, parsed as an integer, selects the PLL. The new value is then read
            // from the checkbox at that index in check_edits_.
            int pll_index = int.Parse((sender as SiCheckEdit).Tag.ToString());
            design.Config.PLLs[pll_index].Inputs[clock_name].Assigned = check_edits_[pll_index].GetChecked();
        }
    }

    public class Si538xGenerationComboEditControl : EnumComboEditControl<Si538xGenerationID>
    {
        public Si538xGenerationComboEditControl()
        {
            // Only these two generations are offered.
            Add(Si538xGenerationID.Series5);
            Add(Si538xGenerationID.Second);
        }
    }

    public class Si538xDeviceRevisionComboEditControl : EnumComboEditControl<Si538xDeviceRevision?>
    {
        public Si538xDeviceRevisionComboEditControl()
        {
            Add();
            Caption_None = "Click To Select...";
        }
    }

    public class Si538xDieRevisionComboEditControl : EnumComboEditControl<Si538xDieRevision?>
    {
        public Si538xDieRevisionComboEditControl()
        {
            Add();
            Caption_None = "Click To Select...";
        }
    }

    public class Si538xDUTCommunicationModeComboEditControl : EnumComboEditControl<DUTCommunicationMode>
    {
        public Si538xDUTCommunicationModeComboEditControl()
        {
            Add(DUTCommunicationMode.Comm_Only, "Communication Only");
            Add(DUTCommunicationMode.Burst_Read_Write, "Burst Read/Write");
        }
    }
}
