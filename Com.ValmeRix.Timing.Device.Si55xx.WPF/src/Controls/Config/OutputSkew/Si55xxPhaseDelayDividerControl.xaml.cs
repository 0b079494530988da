/*
 * Edits the static and dynamic phase delay of one output divider and shows the delay the frequency
 * plan actually achieves. Bind attaches the control to a divider and subscribes to its design's
 * FreqPlanCalculated event. It then fills the label, tooltips and sub-editors, and hands the
 * divider's Static and Dynamic delay times to two DelayControlHelper instances. Each helper links
 * a spin editor, which works in nanoseconds, to a delay Goal, which is held in seconds. Each
 * helper also refreshes the actual-value text, the error indicator and, for the static delay, the
 * SYSREF offset text. When the plan is recalculated, both helpers refresh synchronously through
 * UIUtils.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.OutputSkew {
    public partial class Si55xxPhaseDelayDividerControl : UserControl {
        #region Fields
        /// <summary>
        /// Set by Bind, so Bind must run before Enable_Disable or the Design property is used.
        /// </summary>
        private Si55xxPhaseDelayForDivider Divider;
        public readonly GridRowColResizer Grid_Sizer;
        public readonly DelayControlHelper Static_Helper;
        private readonly DelayControlHelper Dynamic_Helper;
        #endregion

        #region Lifetime
        public Si55xxPhaseDelayDividerControl() {
            InitializeComponent();
            // The static helper gets the SYSREF offset text and no direction popup, and the
            // dynamic helper gets the reverse; the static path of Set_From_Desired writes
            // TB_Sysref_Offset without a null check.
            Static_Helper = new DelayControlHelper(Si55xxPhaseDelayForDivider.DelayType.Static, SE_Static, TB_Static_Actual, Error_Static, null, TB_Sysref_Offset);
            Dynamic_Helper = new DelayControlHelper(Si55xxPhaseDelayForDivider.DelayType.Dynamic, SE_Dynamic, TB_Dynamic_Actual, Error_Dynamic, Dynamic_Direction, null);
            Grid_Sizer = new GridRowColResizer(Grid_Main);
        }
        #endregion

        #region Properties
        private Si55xxDesign Design {
            get {
                return Divider.Design;
            }
        }
        #endregion

        #region Methods
        public void Bind(Si55xxPhaseDelayForDivider divider, bool show_top_border) {
            // Detaching from the previous design keeps its plan recalculations from refreshing
            // this control after it is rebound to another divider.
            if (Divider != null) {
                Divider.Design.FreqPlanCalculated -= Design_FreqPlanCalculated;
            }
            Divider = divider;
            Divider.Design.FreqPlanCalculated += Design_FreqPlanCalculated;
            Rect_Top_Border.SetVisible(show_top_border);
            TB_Label.Text = divider.Output.JESD204_Label;
            bool supported = false;
            Image_Skew_Info.ToolTip = supported ? A.YFK.ZZ(19963) : A.YFK.ZZ(19241) + Environment.NewLine + Environment.NewLine + A.YFK.ZZ(19691);
            // The help icon appears only for a SYSREF output whose pulser is not supported, and
            // its tooltip carries the reason.
            Help_Pulser_Not_Supported.SetVisible(!divider.Output.JESD204.Is_SYSREF_Pulser_Supported && divider.Output.JESD204.Is_SYSREF);
            Help_Pulser_Not_Supported.ToolTip = divider.Output.JESD204.Reason_SYSREF_Pulser_Not_Supported;
            Pulser_Mode.Bind(divider.Output.JESD204);
            CE_Static.Bind(divider.Static, A.YFK.ZZ(20173));
            Dynamic_Direction.Bind(Divider.Dynamic, A.YFK.ZZ(20208));
            Image_Skew_Info.SetVisible(supported);
            // The helpers are bound last; each one sets its editor's enabled state from whether
            // the current plan has an error.
            Static_Helper.Bind(Divider.Static);
            Dynamic_Helper.Bind(Divider.Dynamic);
        }

        public void Enable_Disable() {
            // This overrides the enabled state that the dynamic helper's Bind set: the spin editor
            // stays enabled only if its actual-value text is enabled and the die revision for
            // write is later than A1.
            bool enable_dynamic = Design.Die_Revision_For_Write > Si55xxDieRevision.A1;
            Dynamic_Helper.Spin_Edit.IsEnabled = Dynamic_Helper.TB_Actual.IsEnabled && enable_dynamic ? true : false;
        }

        private void Design_FreqPlanCalculated(object sender, EventArgs e) {
            // Set_All_From_Desired changes controls, so it is run through
            // UIUtils.Run_On_UI_Thread_Sync rather than called directly from the event.
            UIUtils.Run_On_UI_Thread_Sync(Set_All_From_Desired);
        }

        private void Set_All_From_Desired() {
            Static_Helper.Set_From_Desired();
            Dynamic_Helper.Set_From_Desired();
        }

        #endregion

        #region DelayControlHelper
        /// <summary>
        /// Links one delay time (static or dynamic) to its spin editor, actual-value text, error
        /// indicator and, optionally, a direction popup or a SYSREF offset text.
        /// </summary>
        public class DelayControlHelper {
            #region Fields
            public Si55xxPhaseDelayForDivider.DelayTime Delay;
            public readonly Si55xxPhaseDelayForDivider.DelayType Type;
            /// <summary>
            /// Counter raised around programmatic writes to Spin_Edit.Value, so
            /// Spin_Edit_ValueUpdated does not write the displayed value back into Delay.Goal.
            /// </summary>
            private int Updating;
            public readonly SpinEditControl Spin_Edit;
            public readonly TextBlock TB_Actual;
            public readonly TextBlock TB_Sysref_Offset;
            public readonly ErrorControl Error_Control;
            public readonly Si55xxPhaseDelayDynamicDirectionRadioPopupEditControl Dynamic_Direction_Popup_Edit;
            #endregion

            #region Lifetime
            public DelayControlHelper(Si55xxPhaseDelayForDivider.DelayType type, SpinEditControl spin_edit, TextBlock tb_actual, ErrorControl error_control,
                Si55xxPhaseDelayDynamicDirectionRadioPopupEditControl dynamic_direction_popup_edit, TextBlock tb_sysref_offset) {
                Type = type;
                Spin_Edit = spin_edit;
                TB_Actual = tb_actual;
                Error_Control = error_control;
                Dynamic_Direction_Popup_Edit = dynamic_direction_popup_edit;
                TB_Sysref_Offset = tb_sysref_offset;
                Spin_Edit.ValueUpdated += Spin_Edit_ValueUpdated;
                if (Dynamic_Direction_Popup_Edit != null) {
                    Dynamic_Direction_Popup_Edit.SelectedItemChanged += Dynamic_Direction_SelectedItemChanged;
                }
            }
            #endregion

            #region Properties
            public Si55xxPhaseDelayForDivider.StaticDelayTime Delay_Static {
                get {
                    return Delay as Si55xxPhaseDelayForDivider.StaticDelayTime;
                }
            }

            public Si55xxPhaseDelayForDivider.DynamicDelayTime Delay_Dynamic {
                get {
                    return Delay as Si55xxPhaseDelayForDivider.DynamicDelayTime;
                }
            }

            public Si55xxPhaseDelayForDivider Divider {
                get {
                    return Delay.Divider;
                }
            }

            public Si55xxOutputConfig Output {
                get {
                    return Divider.Output;
                }
            }

            public Si55xxDesign Design {
                get {
                    return Divider.Design;
                }
            }
            #endregion

            #region Methods
            /// <summary>
            /// Static delays edit at 0.001 ns steps with three decimals and dynamic delays at 0.01
            /// ns with two. The Goal in seconds is shown in ns, so 2.5e-9 s appears as 2.5. With no
            /// plan or a plan in error, both texts get the same placeholder, the error indicator is
            /// hidden and the editors are disabled. Otherwise the limits are set, the results are
            /// refreshed and the editors are enabled.
            /// </summary>
            public void Bind(Si55xxPhaseDelayForDivider.DelayTime dt) {
                Delay = dt;
                Si55xxPhaseDelayForDivider.StaticDelayTime sdt = dt as Si55xxPhaseDelayForDivider.StaticDelayTime;
                if (sdt != null) {
                    sdt.PropertyChanged += Static_PropertyChanged;
                }
                if (Type == Si55xxPhaseDelayForDivider.DelayType.Static) {
                    Spin_Edit.Decimal_Places = 3;
                    Spin_Edit.Increment = 0.001;
                }
                else {
                    Spin_Edit.Decimal_Places = 2;
                    Spin_Edit.Increment = 0.01;
                }
                bool enable = false;
                Set_Spin_Value((double)(Delay.Goal * (RationalFraction)1e9));
                // A null plan is treated the same as a plan with an error.
                if ((Design.Plan?.Has_Error ?? true)) {
                    TB_Actual.Text = A.YFK.ZZ(5940);
                    if (TB_Sysref_Offset != null) {
                        TB_Sysref_Offset.Text = (A.YFK.ZZ(5940));
                    }
                    Error_Control.Visibility = System.Windows.Visibility.Collapsed;
                }
                else {
                    Update_Limits();
                    enable = true;
                    Set_From_Desired();
                }
                Spin_Edit.IsEnabled = enable;
                if (Dynamic_Direction_Popup_Edit != null) {
                    Dynamic_Direction_Popup_Edit.IsEnabled = enable;
                }
            }

            private void Dynamic_Direction_SelectedItemChanged(object sender, EventArgs e) {
                if (this.Updating > 0) {
                    return;
                }
                Set_From_Desired();
            }

            private void Spin_Edit_ValueUpdated(object sender, DoubleValueUpdatedEventArgs e) {
                if (this.Updating > 0) {
                    return;
                }
                // Converts the user's nanoseconds back to seconds, so an entry of 1.25 stores a
                // Goal of 1.25e-9 as an exact rational.
                Delay.Goal = new RationalFraction(Spin_Edit.Value.Value) / (RationalFraction)1e9;
            }

            private void Set_Spin_Value(double? value) {
                this.Updating++;
                Spin_Edit.Value = value;
                this.Updating--;
            }

            /// <summary>
            /// A dynamic delay shows only its actual value. Otherwise the delay is assumed to be
            /// static, and both the actual value and the output's SYSREF offset from DCLK are
            /// written. The error indicator is shown only when Delay.Error() returns a non-empty
            /// string, which is also used as its tooltip.
            /// </summary>
            public void Set_From_Desired() {
                if (Delay_Dynamic != null) {
                    TB_Actual.Text = Delay_Dynamic.Actual_Formatted;
                }
                else {
                    A.MultiLineText actual_strings = new MultiLineText(), offset_strings = new MultiLineText();
                    actual_strings.Add(Delay_Static.Actual_Formatted);
                    offset_strings.Add(Output.JESD204.Sysref_Offset_From_DCLK_Formatted);
                    TB_Actual.Text = A.QGL.LZ(actual_strings, Environment.NewLine);
                    TB_Sysref_Offset.Text = A.QGL.LZ(offset_strings, Environment.NewLine);
                }
                string error = Delay.Error();
                Error_Control.ToolTip = error;
                Error_Control.SetVisible(!string.IsNullOrEmpty(error));
            }

            /// <summary>
            /// Converts seconds to nanoseconds, floored to whole picoseconds. For example,
            /// 1.23456e-9 s gives 1234.56 ps, which floors to 1234 and returns 1.234 ns.
            /// </summary>
            private double Floor_To_ns(RationalFraction value) {
                return Math.Floor((double)value * 1e12) / 1000d;
            }

            /// <summary>
            /// Limits come from the divider's Static or Dynamic member according to the helper's
            /// Type, not from the bound Delay object.
            /// </summary>
            private void Update_Limits() {
                if (Type == Si55xxPhaseDelayForDivider.DelayType.Dynamic) {
                    Spin_Edit.Minimum = Floor_To_ns(Divider.Dynamic.Min_Delay);
                    Spin_Edit.Maximum = Floor_To_ns(Divider.Dynamic.Max_Delay);
                }
                else {
                    Spin_Edit.Minimum = Floor_To_ns(Divider.Static.Min_Delay);
                    Spin_Edit.Maximum = Floor_To_ns(Divider.Static.Max_Delay);
                }
            }

            /// <summary>
            /// Only static delay times raise this, because Bind subscribes only when the bound
            /// delay is a StaticDelayTime. A change to the property whose name matches the key also
            /// passed to CE_Static.Bind recomputes the spin editor's range.
            /// </summary>
            private void Static_PropertyChanged(object sender, PropertyChangedEventArgs e) {
                if (e.PropertyName == A.YFK.ZZ(20173)) {
                    Update_Limits();
                }
            }
            #endregion
        }
        #endregion
    }
}
