/*
 * Edits the drive format of one clock output: its mode, I/O voltage, impedance and disabled state.
 * Init stores the output config, subscribes weakly to changes on its Format and hands that Format
 * to the child combos. When Format's Mode changes, the voltage choices are rebound and the
 * impedance layout is rebuilt. OutputDisabledStateCombo normally offers three disabled states. In
 * SYNCE clock mode, when the design's meta says the design is not master with outputs in profile,
 * it empties and disables itself, and it checks again whenever the clock mode changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Si5332_PSU_GUI.WPF {
    partial class ClockOutputFormatMultiControl : UserControl {
        private Si5332ClockOutputConfig OutConfig;

        public ClockOutputFormatMultiControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Call this before anything else: the handlers and layout code below read OutConfig and
        /// would fail while it is null. The voltage combo is bound before the layout runs, and the
        /// layout then binds the impedance combo.
        /// </summary>
        public void Init(Si5332ClockOutputConfig outConfig) {
            OutConfig = outConfig;
            OutConfig.Format.Add_PropertyChanged_Weak_Handler(Format_PropertyChanged);

            OutputModeCombo.Init(outConfig);

            Bind_Format_Combo();
            ResCombo.Init(outConfig.Format);
            Disabled_State_Combo.Init(outConfig.Format);
            Layout_Read_Format_Controls();
        }

        /// <summary>
        /// Only a Mode change affects the allowed voltages and the impedance row, so other Format
        /// properties are ignored here.
        /// </summary>
        private void Format_PropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs) {
            if (propertyChangedEventArgs.PropertyName == ClockOutputFormat.Mode_Key) {
                Bind_Format_Combo();
                Layout_Read_Format_Controls();
            }
        }

        /// <summary>
        /// CMOS limits the I/O voltage choices to 2.5 and 3.3; every other mode also offers 1.8.
        /// </summary>
        private void Bind_Format_Combo() {
            switch (OutConfig.Format.Mode) {
                case OutputModeID.CMOS:
                    FormatCombo.Bind(OutConfig.Format, ClockOutputFormat.IO_Voltage_Key, new[] { 2.5d, 3.3d });
                    break;
                default:
                    FormatCombo.Bind(OutConfig.Format, ClockOutputFormat.IO_Voltage_Key, new[] { 1.8d, 2.5d, 3.3d });
                    break;
            }
        }

        private void Layout_Read_Format_Controls() {
            // Suspends dispatcher processing while visibility, row heights and possibly the
            // impedance value change, and resumes it when the using block ends. The impedance
            // combo is bound after that.
            using (Dispatcher.DisableProcessing()) {
                // Resets every mode-dependent control to hidden and auto height first, so nothing
                // from the previous mode stays visible; the resistance controls stay collapsed in
                // this method.
                Format_Row_Def.Height = GridLength.Auto;
                ImpedanceLabel.Visibility = Visibility.Collapsed;
                ImpedanceCombo.Visibility = Visibility.Collapsed;
                ResLabel.Visibility = Visibility.Collapsed;
                ResCombo.Visibility = Visibility.Collapsed;
                Res_Row_Def.Height = GridLength.Auto;

                // Grid row 2 is hidden by default; only HCSL shows it again below.
                UIUtils.Set_Grid_Row_Visibility(My_Grid, 2, false, "0");

                ImpedanceLabel.Content = UI_SPECIFIC.IMPEDANCE_STR;

                // HCSL and the four modes in Uses_Impedance_Row get a 31-pixel format row with the
                // impedance controls. HCSL also relabels them as common-mode impedance and shows
                // row 2.
                if (OutConfig.Format.Mode == OutputModeID.HCSL || Uses_Impedance_Row(OutConfig.Format.Mode)) {
                    Format_Row_Def.Height = new GridLength(31);
                    ImpedanceLabel.Visibility = Visibility.Visible;
                    ImpedanceCombo.Visibility = Visibility.Visible;

                    if (OutConfig.Format.Mode == OutputModeID.HCSL) {
                        ImpedanceLabel.Content = UI_SPECIFIC.COMMON_MODE_IMPEDANCE;
                        UIUtils.Set_Grid_Row_Visibility(My_Grid, 2, true, "");
                    }
                }

                double[] Fmt_Impedances = Si5332Globals.Get_Format_Impedances(OutConfig.Format);
                // Coerces the impedance into the allowed set. With allowed values {50, 100} and a
                // current value of 85, it becomes 50; an empty set leaves the value unchanged.
                if (!Fmt_Impedances.Contains(OutConfig.Format.Impedance) && Fmt_Impedances.Length > 0) {
                    OutConfig.Format.Impedance = Fmt_Impedances[0];
                }
            }
            ImpedanceCombo.Bind(OutConfig.Format, ClockOutputFormat.Impedance_Key, Si5332Globals.Get_Format_Impedances(OutConfig.Format));
        }

        private bool Uses_Impedance_Row(OutputModeID mode) {
            return mode == OutputModeID.LVCMOS || mode == OutputModeID.LVPECL ||
                   mode == OutputModeID.LVDS || mode == OutputModeID.CML;
        }
    }

    class OutputDisabledStateCombo : ComboEditControl<OutputDisabledStateID> {
        private Si5332ClockOutputConfig OutputConfig;

        public OutputDisabledStateCombo() {
        }

        /// <summary>
        /// A name that matches no output leaves the combo uninitialised. No exception is thrown.
        /// </summary>
        public void Init_From_Design_Output_Name(Si5332Design design, string name) {
            Si5332ClockOutputConfig OutputConfig = design.Config.Outputs.Find_By_Name(name);
            if (OutputConfig == null)
                return;

            Init(OutputConfig);
        }

        /// <summary>
        /// The weak handler watches the output's clock Mode rather than the Format's Mode, so the
        /// visibility check below runs again whenever the clock mode changes.
        /// </summary>
        public void Init(Si5332ClockOutputConfig outputConfig) {
            OutputConfig = outputConfig;
            OutputConfig.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);

            Check_Master_Visibility();
        }

        public void Init(Si5332ClockOutputFormat format) {
            Bind(format, ClockOutputFormat.Disabled_State_Key, new[] { OutputDisabledStateID.HiZ, OutputDisabledStateID.StopLow, OutputDisabledStateID.StopHigh });
        }

        void Clock_PropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs) {
            if (propertyChangedEventArgs.PropertyName == ClockConfig.Mode_Key) {
                Check_Master_Visibility();
            }
        }

        /// <summary>
        /// Shown when the combo has no items, as in the restricted SYNCE case below.
        /// </summary>
        protected override string Caption_For_Empty(ComboEditCaptionMode mode) {
            return UI_SPECIFIC.NOT_ALLOWED;
        }

        private void Check_Master_Visibility() {
            // In the restricted SYNCE case the combo is unbound, refilled with no items and
            // disabled, so its caption falls back to Caption_For_Empty. Otherwise the three
            // disabled-state choices are bound again and the combo is enabled.
            if (OutputConfig.Mode == ClockConfigMode.SYNCE && !OutputConfig.Design.Meta.Is_Master_And_Outputs_In_Profile) {
                Unbind();
                base.Init(new List<OutputDisabledStateID>(), false, false, null);
                Combo_Edit.SelectedIndex = 0;
                Input_Needed = false;
                IsEnabled = false;
                return;
            }

            Init(OutputConfig.Format);
            IsEnabled = true;
        }

        /// <summary>
        /// Maps each of the three offered disabled states to its UI string; any other value uses
        /// the base caption.
        /// </summary>
        protected override string Caption_Fixed(ComboEditCaptionMode mode, OutputDisabledStateID item) {
            switch (item) {
                case OutputDisabledStateID.StopLow:
                    return UI_SPECIFIC.DISABLED_LOW;
                case OutputDisabledStateID.HiZ:
                    return UI_SPECIFIC.DISABLED_HIGH_Z;
                case OutputDisabledStateID.StopHigh:
                    return UI_SPECIFIC.DISABLED_HIGH;
                default:
                    return base.Caption_Fixed(mode, item);
            }
        }
    }
}
