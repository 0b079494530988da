/*
 * A WPF user control that shows and edits the enhanced phase delay of one N divider. It has a
 * static delay and a dynamic delay, and a nested helper for each one connects its spin edit,
 * actual-value text, error indicator and any extra controls. Bind must be called with the divider
 * model first: it fills in the name, the value and the output list, then binds both helpers, which
 * load the stored goal into their spin edits and show the actual delay. A user edit writes the
 * goal back in seconds, then either recomputes static delays through the frequency plan or
 * refreshes the dynamic readout. Enable_Disable reads the design through the bound divider, so it
 * only works after Bind.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    public partial class Si538xEnhancedPhaseDelayDividerControl : UserControl
    {
        /// <summary>
        /// Set by Bind; Design and N_Divider dereference it, so neither can be used before the
        /// first Bind.
        /// </summary>
        private Si538xEnhancedPhaseDelayForDivider Phase_Delay_Divider;
        private readonly DelayControlHelper Dynamic_Helper;

        public readonly GridRowColResizer Grid_Sizer;
        public readonly DelayControlHelper Static_Helper;
        public Si538xEnhancedPhaseDelayDividerControl()
        {
            InitializeComponent();
            // Only the static helper gets the sysref offset text and only the dynamic one gets the
            // direction popup; Set_From_Desired writes TB_Sysref_Offset only on its static path,
            // which depends on this pairing.
            Static_Helper = new DelayControlHelper(Si538xEnhancedPhaseDelayForDivider.DelayType.Static, Static_Spin_Edit, Static_TB_Actual, Static_Error_Control, null, Static_TB_Sysref_Offset);
            Dynamic_Helper = new DelayControlHelper(Si538xEnhancedPhaseDelayForDivider.DelayType.Dynamic, Dynamic_Spin_Edit, Dynamic_TB_Actual, Dynamic_Error_Control, Dynamic_Direction_Popup_Edit, null);
            Grid_Sizer = new GridRowColResizer(Main_Grid);
        }
        private Si538xDesign Design => Phase_Delay_Divider.Design;
        /// <summary>
        /// Null when the design has no plan; otherwise the plan's N entry at this divider's index.
        /// </summary>
        private Si538x.FrequencyPlan.Core.NDivider N_Divider => Design.Plan?.N[Phase_Delay_Divider.Index];
        public void Bind(Si538xEnhancedPhaseDelayForDivider divider, bool show_top_border)
        {
            Phase_Delay_Divider = divider;
            Top_Border.SetVisible(show_top_border);
            TB_Name.Text = "N " + divider.Index;
            RationalFraction value = divider.N_Divider()?.Value;
            // Left empty when the divider has no value.
            TB_Divider_Value.Text = value == null ? "" : value.IF(20);
            bool show_error = false;
            string tooltip = null;
            // A missing plan counts as an error through the ?? true, so the branches below
            // dereference N_Divider only when a plan exists without errors.
            if (Design.Plan?.Has_Error ?? true)
            {
                TB_Outputs.Text = "N/A";
            }
            else if (N_Divider.Outputs.Count == 0)
            {
                TB_Outputs.Text = "(No Outputs)";
            }
            else
            {
                TB_Outputs.Text = Output_Descriptions().LZ(Environment.NewLine);
                // The lock icon is shown when divider 0 serves an enabled ZDB or when the divider
                // was not manually assigned; if both hold, the tooltip shows the ZDB text.
                bool is_zdb_common_clock = (Design.Config.ZDB?.Enable ?? false) && Phase_Delay_Divider.Index == 0;
                bool owns_ddr_divider = !N_Divider.Is_Manually_Assigned;
                show_error = is_zdb_common_clock || owns_ddr_divider;
                Img_Locked.ToolTip = is_zdb_common_clock ? "ZDB enabled" :
                    "DDR Clock Chip Divider" + Environment.NewLine + Environment.NewLine + "To disable, turn off at least one Output Clock";
                tooltip = Phase_Delay_Divider.N_Divider().Name + " = " + Phase_Delay_Divider.N_Divider().Value.ToDividerString();
            }
            // In the N/A and no-output branches the tooltip stays null, which clears any tooltip
            // left by an earlier Bind.
            TB_Name.ToolTip = TB_Outputs.ToolTip = tooltip;
            Dynamic_Direction_Popup_Edit.Bind(Phase_Delay_Divider.Dynamic, "Sets whether sysref events should be propagated on the rising edge, falling edge, or both");
            Img_Locked.SetVisible(show_error);
            Static_Helper.Bind(Phase_Delay_Divider.Static);
            Dynamic_Helper.Bind(Phase_Delay_Divider.Dynamic);
        }
        public void Enable_Disable()
        {
            var spin_edit = Static_Helper.Spin_Edit;
            var tb_actual = Static_Helper.TB_Actual;
            // Static editing is enabled only when the nullable static enable flag is exactly true
            // and the divider is manually assigned; with no plan the ?? gives false.
            spin_edit.IsEnabled = tb_actual.IsEnabled = Design.Config.Enhanced_Phase_Delay.Static_Enable == true && (N_Divider?.Is_Manually_Assigned ?? false);
        }
        private IEnumerable<string> Output_Descriptions()
        {
            // One line per output: name and frequency, plus a suffix for JESD outputs only. A
            // differential output with a DCLK gets the DCLK name in parentheses, a differential
            // one without gets "(No DCLK)", and any other mode gets "(Single-Ended)".
            foreach (var output in N_Divider.Outputs)
                yield return output.Name + " - " + output.Frequency.ToFreqString(RationalFraction.FormatMode.NORMAL, 16) + (output.JESD204 == null || !output.JESD204.Is_JESD ? "" : (output.JESD204.Mode == Com.ValmeRix.Timing.Device.Data.ClockPairMode.DIFFERENTIAL ? (output.JESD204.DCLK != null ? " (" + output.JESD204.DCLK_Name + ")" : " (No DCLK)") : " (Single-Ended)"));
        }

        public class DelayControlHelper
        {
            public Si538xEnhancedPhaseDelayForDivider.DelayTime Delay;

            public readonly Si538xEnhancedPhaseDelayForDivider.DelayType Type;
            public readonly SpinEditControl Spin_Edit;
            public readonly TextBlock TB_Actual;
            public readonly TextBlock TB_Sysref_Offset;
            public readonly ErrorControl Error_Control;
            public readonly Si538xEnhancedPhaseDelayDynamicDirectionRadioPopupEditControl Dynamic_Direction_Popup_Edit;
            /// <summary>
            /// Above zero while code itself is writing the spin edit value; both change handlers
            /// return early during that time.
            /// </summary>
            private int Update_Lock = 0;
            public DelayControlHelper(Si538xEnhancedPhaseDelayForDivider.DelayType type, SpinEditControl spin_edit, TextBlock tb_actual,
                ErrorControl error_control, Si538xEnhancedPhaseDelayDynamicDirectionRadioPopupEditControl dynamic_direction_popup_edit,
                TextBlock tb_sysref_offset)
            {
                Type = type;
                Spin_Edit = spin_edit; TB_Actual = tb_actual; Error_Control = error_control;
                Dynamic_Direction_Popup_Edit = dynamic_direction_popup_edit;
                TB_Sysref_Offset = tb_sysref_offset;
                // Subscribed once here, so later Bind calls can swap Delay without subscribing
                // again.
                Spin_Edit.ValueUpdated += Spin_Edit_Value_Updated;
                if (Dynamic_Direction_Popup_Edit != null)
                    Dynamic_Direction_Popup_Edit.SelectedItemChanged += Dynamic_Direction_Changed;
            }
            /// <summary>
            /// These casts decide which branch Set_From_Desired and Spin_Edit_Value_Updated take.
            /// </summary>
            public Si538xEnhancedPhaseDelayForDivider.StaticDelayTime Delay_Static => Delay as Si538xEnhancedPhaseDelayForDivider.StaticDelayTime;
            public Si538xEnhancedPhaseDelayForDivider.DynamicDelayTime Delay_Dynamic => Delay as Si538xEnhancedPhaseDelayForDivider.DynamicDelayTime;
            public Si538xEnhancedPhaseDelayForDivider Divider => Delay.Divider;
            public Si538xDesign Design => Divider.Design;
            public void Bind(Si538xEnhancedPhaseDelayForDivider.DelayTime dt)
            {
                Delay = dt;
                // Only a static delay on a high-resolution divider gets three decimals and 0.001
                // steps; every other case uses two decimals and 0.01.
                if (Divider.High_Resolution_Delay && Type == Si538xEnhancedPhaseDelayForDivider.DelayType.Static)
                {
                    Spin_Edit.Decimal_Places = 3;
                    Spin_Edit.Increment = 0.001;
                }
                else
                {
                    Spin_Edit.Decimal_Places = 2;
                    Spin_Edit.Increment = 0.01;
                }
                bool enable = false;
                // With no plan, or no N list in it, the actual text becomes a placeholder, the
                // spin value is cleared and the error icon is hidden; a plan with errors shows the
                // icon instead.
                if (Design.Plan?.N == null)
                {
                    TB_Actual.Text = "<not Available>";
                    if (TB_Sysref_Offset != null)
                        TB_Sysref_Offset.Text = "";
                    Goal_ns = null;
                    Error_Control.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (Design.Plan.Has_Error)
                {
                    TB_Actual.Text = "<Has Errors>";
                    if (TB_Sysref_Offset != null)
                        TB_Sysref_Offset.Text = "";
                    Goal_ns = null;
                    Error_Control.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    if (Type == Si538xEnhancedPhaseDelayForDivider.DelayType.Dynamic)
                    {
                        // Only the dynamic delay has its range set here, from 0 to unbounded; the
                        // static range is left unchanged.
                        Spin_Edit.Minimum = 0;
                        Spin_Edit.Maximum = double.MaxValue;
                    }
                    enable = Divider.N_Divider().Outputs.Count != 0 && Divider.N_Divider().Is_Manually_Assigned;
                    // The goal is stored in seconds and the spin edit shows nanoseconds: 2.5e-9 s
                    // times 1e9 gives 2.5.
                    Goal_ns = (Delay.Goal * 1e9).To_Double();
                    Set_From_Desired();
                }
                Spin_Edit.IsEnabled = enable;
                if (Dynamic_Direction_Popup_Edit != null)
                    Dynamic_Direction_Popup_Edit.IsEnabled = enable;
            }
            private void Dynamic_Direction_Changed(object sender, EventArgs e)
            {
                if (Update_Lock > 0)
                    return;
                Set_From_Desired();
            }
            private void Spin_Edit_Value_Updated(object sender, DoubleValueUpdatedEventArgs e)
            {
                if (Update_Lock > 0)
                    return;
                // This is the reverse conversion, so 2.5 ns becomes 2.5e-9 s. A static goal makes
                // the plan recompute its static delays, while a dynamic goal just refreshes the
                // readout here.
                Delay.Goal = new RationalFraction(Spin_Edit.Value.Value) / 1e9;
                if (Delay_Static != null)
                    Design?.Plan?.Compute_Enhanced_Static_Delay();
                else
                    Set_From_Desired();
            }
            /// <summary>
            /// Write-only setter that raises the lock around the assignment, so the ValueUpdated
            /// the spin edit raises is ignored and loading a value neither writes Goal back nor
            /// starts a recompute.
            /// </summary>
            private double? Goal_ns { set { Update_Lock++; Spin_Edit.Value = value; Update_Lock--; } }
            public void Set_From_Desired()
            {
                if (Delay_Dynamic != null)
                    TB_Actual.Text = Delay_Dynamic.Actual_Formatted;
                else
                {
                    // Each output adds one entry to both lists, so the actual-delay lines and the
                    // sysref-offset lines match up row by row.
                    PelsaRel<string> list1 = new PelsaRel<string>(), list2 = new PelsaRel<string>();
                    foreach (var output in Divider.N_Divider().Outputs)
                    {
                        string p1 = Delay_Static.Actual_Formatted(output);
                        string errors = output.JESD204?.Static_Delay_Error_Flags() ?? "";
                        // Any JESD static-delay error flags are put in front of the actual value,
                        // as "flags - actual".
                        if (errors.Any())
                            p1 = errors + " - " + p1;
                        list1.Add(p1);
                        list2.Add(output.JESD204?.Sysref_Offset_From_DCLK_Formatted ?? "");
                    }
                    TB_Actual.Text = list1.LZ(Environment.NewLine);
                    TB_Sysref_Offset.Text = list2.LZ(Environment.NewLine);
                }
                // The error text becomes the tooltip, and the error control is visible only when
                // that text is not empty.
                var tooltip = Delay.Error();
                Error_Control.ToolTip = tooltip;
                Error_Control.SetVisible(!string.IsNullOrEmpty(tooltip));
            }
        }
    }
}
