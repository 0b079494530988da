/*
 * Shows one clock output's format as a single caption, with a ClockOutputFormatMultiControl in its
 * popup for editing. Init stores the output config, subscribes weakly to Format changes and sets
 * the first caption. Before each popup opens, the hosted control is initialised with the same
 * config, so Init has to run before the popup is used. The caption is rebuilt when the mode,
 * impedance, I/O voltage or differential amplitude changes.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.ComponentModel;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Si5332_PSU_GUI.WPF {
    class OutputFormatPopupControl : PopupEditControlWithManager<ClockOutputFormatMultiControl> {
        Si5332ClockOutputConfig OutputConfig;

        public OutputFormatPopupControl() {
            Manager.BeforePopup += Manager_BeforePopup;
        }

        public void Init_From_Design_Output_Name(Si5332Design design, string name) {
            Si5332ClockOutputConfig OutputConfig = design.Config.Outputs.Find_By_Name(name);
            if (OutputConfig == null)
                return;

            Init(OutputConfig);
        }

        public void Init(Si5332ClockOutputConfig outputConfig) {
            OutputConfig = outputConfig;
            OutputConfig.Format.Add_PropertyChanged_Weak_Handler(Format_PropertyChanged);

            Caption_Update();
        }

        /// <summary>
        /// Runs each time the popup is about to open. It passes the stored OutputConfig to the
        /// editor, which relies on Init having set it.
        /// </summary>
        private void Manager_BeforePopup(object sender, EventArgs e) {
            Manager.Control.Init(OutputConfig);
        }

        private void Format_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == ClockOutputFormat.Mode_Key ||
                e.PropertyName == ClockOutputFormat.Impedance_Key ||
                e.PropertyName == ClockOutputFormat.IO_Voltage_Key ||
                e.PropertyName == ClockOutputFormat.Diff_Output_Amplitude_Key) {
                Caption_Update();
            }
        }

        private void Caption_Update() {
            // In SYNCE clock mode, an output not allowed for the design mode shows the not-allowed
            // caption and is disabled. Every other case shows the full format string and is
            // enabled.
            if (OutputConfig.Mode == ClockConfigMode.SYNCE) {
                if (OutputConfig.Is_Allowed_For_This_Design_Mode) {
                    IsEnabled = true;
                    Caption = OutputConfig.Format.To_Full_String();
                } else {
                    Caption = UI_SPECIFIC.NOT_ALLOWED;
                    IsEnabled = false;
                }
            } else {
                IsEnabled = true;
                Caption = OutputConfig.Format.To_Full_String();
            }
        }
    }
}
