/*
 * A WPF panel for a board's voltage regulators: it reads them, switches the VDDO regulators'
 * enables together, applies one voltage to all of them, and shows total measured current and
 * power. Bind finds the child regulator controls, hides the ones the board's tables lack, binds
 * the children and the voltage combo, and shows the power-compare grid only for some part IDs.
 * While the panel is loaded it listens to the board's MeasuredRegulator event and refreshes the
 * totals on the UI thread. Each bulk action writes every editable regulator behind a cancellable
 * overlay, waits the board's settle time, then re-reads the matching regulator controls. Bind must
 * run before Read_All or any bulk action, because it fills the regulator control list.
 */
using TimingAPI = Com.ValmeRix.Timing.WPF.TimingAPI;
#pragma warning disable 1591

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using Com.ValmeRix.Timing.Device.Common1.API;
    using Com.ValmeRix.Timing.Device.Common1.IO;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si538x.Data;
    using Com.ValmeRix.Timing.Device.Si538x.IO;
    using Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB.Internal;
    using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
    using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
    using Com.ValmeRix.Timing.WPF.Attach.VT;
    using Com.ValmeRix.Timing.WPF.AttFramework;
    using Com.ValmeRix.Timing.WPF.Controls;
    using Com.ValmeRix.Timing.WPF.DepProp;
    using Com.ValmeRix.Timing.WPF.Misc;
    using Com.ValmeRix.Timing.WPF.Misc.MessageBoxFW;
    using RegulatorControl = Si538xCEVBRegulatorControl;
    using LogLevel = Com.ValmeRix.Timing.Logging.LogLevel;
    
    
    /// <summary>
    /// Si538xCEVBRegulatorsControl
    /// </summary>
    public partial class Si538xCEVBRegulatorsControl : Si538xCEVBUserControl, IRegulatorsControl, IDesignWritten {
        
        /// <summary>
        /// Set by Bind from the logical children and null before that. Read_All and both bulk
        /// handlers enumerate it, so they depend on Bind having run.
        /// </summary>
        private System.Collections.Generic.IEnumerable<RegulatorControl> regControls;
        
        /// <summary>
        /// Holds the design last passed to Design_Written.
        /// </summary>
        private Si538xDesign design;
        
        /// <summary>
        /// Builds the XAML tree and registers for locked-feature changes. Board-dependent setup
        /// waits for Bind.
        /// </summary>
        public Si538xCEVBRegulatorsControl() {
            this.InitializeComponent();
            this.Run_On_TimingAPI_LockedFeatureEnableChanged(this.TimingAPI_LockedFeatureEnable_Changed);
        }

        /// <summary>
        /// Convenience path that binds straight after construction.
        /// </summary>
        public Si538xCEVBRegulatorsControl(ICommonEEVBAPI1 api) : 
                this() {
            this.Bind(api);
        }
        
        public override void Bind(ICommonEEVBAPI1 api) {
            base.Bind(api);
            // Registers Load and Unload, so the MeasuredRegulator subscription is attached only
            // while the control is loaded.
            this.Run_Load_Unload(this.Load, this.Unload);
            this.Log(LogLevel.UIEvent, "");
            this.regControls = this.Find_Logical_Children<RegulatorControl>();
            // A regulator control stays visible only if the board's regulator table has its ID.
            // Read_All later skips the hidden ones.
            foreach (RegulatorControl regControl in this.regControls) {
                regControl.SetVisible(((Si538xCEVB.InfoTables)(this.EVB.Tables)).Has_Regulator(regControl.Regulator_ID));
            }
            this.Bind_Children(this, this.EVB);
            this.Combo_All_Voltages.Bind(this.EVB);
            // The grid is hidden for Si5338, Si5380, Si5383 and Si5388, and shown for every other
            // part ID.
            this.Grid_Compare_Est_Power_To_Actual.SetVisible(((this.EVB.Part_ID != PartID.Si5338) 
                        && ((this.EVB.Part_ID != PartID.Si5380) 
                        && ((this.EVB.Part_ID != PartID.Si5383) 
                        && (this.EVB.Part_ID != PartID.Si5388)))));
            this.Update_Lock_State();
        }
        
        /// <summary>
        /// Only writes a log entry. The event subscription is removed by Unload, not here.
        /// </summary>
        public override void Unbind() {
            this.Log(LogLevel.UIEvent, "");
        }
        
        public void Design_Written(ISingleDeviceDesignWithPlan design) {
            // An explicit cast, so a design that is not an Si538xDesign throws
            // InvalidCastException.
            this.design = ((Si538xDesign)(design));
        }
        
        /// <summary>
        /// Reads the visible regulators one at a time, awaiting each before starting the next.
        /// Report_Errors is false, so a failing regulator does not raise its own error report.
        /// </summary>
        public async System.Threading.Tasks.Task Read_All() {
            foreach (RegulatorControl regControl in this.regControls.Where(x => (x.Visibility == Visibility.Visible))) {
                await regControl.Update(Report_Errors: false);
            }
        }
        
        /// <summary>
        /// The event arguments are ignored. Totals are recomputed from the board's last
        /// measurements, and the numeric controls are updated through Run_On_UI_Thread_Async.
        /// </summary>
        private void EVB_MeasuredRegulator(object sender, MeasuredRegulatorEventArgs<Si538xCEVB.RegulatorID> e) {
            UIUtils.Run_On_UI_Thread_Async(this.Report_Measured_Regulators);
        }
        
        private void Load() {
            ((CommonEVB1<Si538xDesign, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID>)(this.EVB)).MeasuredRegulator += this.EVB_MeasuredRegulator;
        }
        
        private void Unload() {
            ((CommonEVB1<Si538xDesign, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID>)(this.EVB)).MeasuredRegulator -= this.EVB_MeasuredRegulator;
        }
        
        private void Report_Measured_Regulators() {
            // Uses the whole Last_Regulator_Measurements set, so one event refreshes the totals of
            // all regulators at once.
            RegulatorTotalMeasurement total = ((CommonEVB1<Si538xDesign, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID>)(this.EVB)).Last_Regulator_Measurements.Total();
            this.Ammeter_Numeric.Value_Double = total.Current;
            this.Wattmeter_Numeric.Value_Double = total.Power;
        }
        
        /// <summary>
        /// This is an async void handler, so a failure is caught and logged here instead of
        /// escaping to the dispatcher.
        /// </summary>
        private async void Button_Read_All_Click(object sender, RoutedEventArgs e) {
            try {
                await this.Read_All();
            }
            catch (Exception ex) {
                this.Log(LogLevel.EntryExit, ex.ToExceptionLogString("Exception while reading regulators"));
            }
        }
        
        private void Button_All_On_Click(object sender, RoutedEventArgs e) {
            this.Set_All_Output_Enables(true);
        }
        
        private void Button_All_Off_Click(object sender, RoutedEventArgs e) {
            this.Set_All_Output_Enables(false);
        }
        
        /// <summary>
        /// Three steps: write the selected voltage to each VDDO regulator that allows voltage
        /// edits, wait the settle time, then re-read those regulators. A cancel ends the current
        /// loop but does not skip the settle wait or the read pass.
        /// </summary>
        private async void Combo_All_Voltages_SelectedItemChanged(object sender, EventArgs e) {
            // Nothing is applied when the combo has no selection, for example after it is cleared.
            if ((this.Combo_All_Voltages.Selection_Info == null)) {
                return;
            }
            IndeterminateProgressOverlay overlay = this.Create_Progress();
            var reg_volt_info = this.Combo_All_Voltages.Selection_Info;
            overlay.Message1 = ((("Applying "
                        + (reg_volt_info.Voltage + ("V to all Vdd/Vdda/Vddo pins" + Environment.NewLine)))));
            overlay.Show_Cancel = true;
            overlay.Show();
            foreach (Si538xCEVB.RegulatorID reg in ((CommonEVB1<Si538xDesign, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID>)(this.EVB)).VDDO_Regulators) {
                // Regulators whose table entry forbids voltage edits are skipped, with no message.
                if ((!((CommonCEVB1WithTables<Si538xCEVB, Si538xDesign, Si538xCEVB.InfoTables, Si538xCEVB.BoardInfo, Si538xCEVB.I2CDevice, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID, Si538xCEVB.RegulatorInfo, Si538xCEVB.RegulatorInfoDictionary, Si538xCEVB.VoltageMuxChannel, Si538xCEVB.VoltageMuxInfo, Si538xCEVB.MCUSignalID, Si538xPinID, Si538xDUTSignal, Si538xDUTSignalDictionary>.RegulatorInfoBase)(((Dictionary<Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorInfo>)(((Si538xCEVB.InfoTables)(this.EVB.Tables)).Regulators)))[reg]).Allow_Edit(RegulatorEditType.Voltage))) {
                    continue;
                }
                overlay.Message2 = reg.ToString();
                // A failed write is shown in a message box by Show_Message_Box_On_Failure, and the
                // loop goes on to the next regulator.
                await Message_Box_Extensions.Show_Message_Box_On_Failure(() => ((CommonEVB1<Si538xDesign, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID>)(this.EVB)).Set_Voltage_Regulator_Level(reg, reg_volt_info.ID, false, false));
                if (overlay.Is_Cancel_Requested) {
                    break;
                }
            }
            overlay.Message1 = "Waiting for voltages to settle";
            overlay.Message2 = "";
            // Passes true, the same argument Set_All_Output_Enables uses when switching regulators
            // on.
            await System.Threading.Tasks.Task.Delay(((CommonEVB1<Si538xDesign, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID>)(this.EVB)).Regulator_Settle_Time(true));
            overlay.Message1 = "Reading Regulator Currents and Powers";
            foreach (Si538xCEVB.RegulatorID reg in ((CommonEVB1<Si538xDesign, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID>)(this.EVB)).VDDO_Regulators) {
                // Uses the same filter as the write loop, so only regulators that were written get
                // re-read.
                if ((!((CommonCEVB1WithTables<Si538xCEVB, Si538xDesign, Si538xCEVB.InfoTables, Si538xCEVB.BoardInfo, Si538xCEVB.I2CDevice, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID, Si538xCEVB.RegulatorInfo, Si538xCEVB.RegulatorInfoDictionary, Si538xCEVB.VoltageMuxChannel, Si538xCEVB.VoltageMuxInfo, Si538xCEVB.MCUSignalID, Si538xPinID, Si538xDUTSignal, Si538xDUTSignalDictionary>.RegulatorInfoBase)(((Dictionary<Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorInfo>)(((Si538xCEVB.InfoTables)(this.EVB.Tables)).Regulators)))[reg]).Allow_Edit(RegulatorEditType.Voltage))) {
                    continue;
                }
                // First throws InvalidOperationException if no child control has this regulator
                // ID.
                RegulatorControl reg_cont = this.regControls.First(c => (c.Regulator_ID == reg));
                // Shows the name of the regulator that is being read.
                overlay.Message2 = ((CommonCEVB1WithTables<Si538xCEVB, Si538xDesign, Si538xCEVB.InfoTables, Si538xCEVB.BoardInfo, Si538xCEVB.I2CDevice, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID, Si538xCEVB.RegulatorInfo, Si538xCEVB.RegulatorInfoDictionary, Si538xCEVB.VoltageMuxChannel, Si538xCEVB.VoltageMuxInfo, Si538xCEVB.MCUSignalID, Si538xPinID, Si538xDUTSignal, Si538xDUTSignalDictionary>.RegulatorInfoBase)(((Dictionary<Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorInfo>)(((Si538xCEVB.InfoTables)(this.EVB.Tables)).Regulators)))[reg]).Regulator.Name;
                await reg_cont.Update(Report_Errors: false);
                if (overlay.Is_Cancel_Requested) {
                    break;
                }
            }
            overlay.Dispose();
        }
        
        private async void Button_Compare_Est_Power_To_Actual_Click(object sender, RoutedEventArgs e) {
            // Hands this panel to the GUI-level comparison, which runs only when the grid is
            // visible.
            await this.EVB_GUI.Compare_Estimated_To_Actual_Power(this);
        }
        
        /// <summary>
        /// Same write, settle, read sequence as the voltage handler, filtered by Allow_Edit(Enable)
        /// instead. For example, with enable false the overlay says "off" and the wait uses
        /// Regulator_Settle_Time(false).
        /// </summary>
        private async void Set_All_Output_Enables(bool enable) {
            IndeterminateProgressOverlay overlay = this.Create_Progress();
            string s_enable = ((enable 
                        == true) 
                        ? "on" : "off");
            // The heading lists the VDDO regulators through VDDO_Regulators_Text(false).
            overlay.Message1 = ((("Setting "
                        + (this.EVB_GUI.VDDO_Regulators_Text(false) + (" enables to  " + (s_enable + Environment.NewLine))))));
            overlay.Show_Cancel = true;
            overlay.Show();
            foreach (Si538xCEVB.RegulatorID reg in ((CommonEVB1<Si538xDesign, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID>)(this.EVB)).VDDO_Regulators) {
                // Regulators whose enable may not be edited are left untouched.
                if ((!((CommonCEVB1WithTables<Si538xCEVB, Si538xDesign, Si538xCEVB.InfoTables, Si538xCEVB.BoardInfo, Si538xCEVB.I2CDevice, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID, Si538xCEVB.RegulatorInfo, Si538xCEVB.RegulatorInfoDictionary, Si538xCEVB.VoltageMuxChannel, Si538xCEVB.VoltageMuxInfo, Si538xCEVB.MCUSignalID, Si538xPinID, Si538xDUTSignal, Si538xDUTSignalDictionary>.RegulatorInfoBase)(((Dictionary<Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorInfo>)(((Si538xCEVB.InfoTables)(this.EVB.Tables)).Regulators)))[reg]).Allow_Edit(RegulatorEditType.Enable))) {
                    continue;
                }
                overlay.Message2 = ((CommonCEVB1WithTables<Si538xCEVB, Si538xDesign, Si538xCEVB.InfoTables, Si538xCEVB.BoardInfo, Si538xCEVB.I2CDevice, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID, Si538xCEVB.RegulatorInfo, Si538xCEVB.RegulatorInfoDictionary, Si538xCEVB.VoltageMuxChannel, Si538xCEVB.VoltageMuxInfo, Si538xCEVB.MCUSignalID, Si538xPinID, Si538xDUTSignal, Si538xDUTSignalDictionary>.RegulatorInfoBase)(((Dictionary<Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorInfo>)(((Si538xCEVB.InfoTables)(this.EVB.Tables)).Regulators)))[reg]).Name;
                // A failure shows a message box and the loop continues with the next regulator.
                await Message_Box_Extensions.Show_Message_Box_On_Failure(() => ((CommonEVB1<Si538xDesign, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID>)(this.EVB)).Set_Voltage_Regulator_Enable(reg, enable, false));
                if (overlay.Is_Cancel_Requested) {
                    break;
                }
            }
            overlay.Message1 = "Waiting for enables to settle";
            overlay.Message2 = "";
            // The settle time depends on the direction, so switching on and switching off can wait
            // for different lengths of time.
            await System.Threading.Tasks.Task.Delay(((CommonEVB1<Si538xDesign, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID>)(this.EVB)).Regulator_Settle_Time(enable));
            overlay.Message1 = "Reading Regulator Currents and Powers";
            // This read pass walks every key in the regulator table, not just VDDO_Regulators, so
            // any regulator whose enable may be edited is refreshed.
            foreach (Si538xCEVB.RegulatorID reg in ((Dictionary<Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorInfo>)(((Si538xCEVB.InfoTables)(this.EVB.Tables)).Regulators)).Keys) {
                if ((!((CommonCEVB1WithTables<Si538xCEVB, Si538xDesign, Si538xCEVB.InfoTables, Si538xCEVB.BoardInfo, Si538xCEVB.I2CDevice, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID, Si538xCEVB.RegulatorInfo, Si538xCEVB.RegulatorInfoDictionary, Si538xCEVB.VoltageMuxChannel, Si538xCEVB.VoltageMuxInfo, Si538xCEVB.MCUSignalID, Si538xPinID, Si538xDUTSignal, Si538xDUTSignalDictionary>.RegulatorInfoBase)(((Dictionary<Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorInfo>)(((Si538xCEVB.InfoTables)(this.EVB.Tables)).Regulators)))[reg]).Allow_Edit(RegulatorEditType.Enable))) {
                    continue;
                }
                // Where followed by First behaves like First with a predicate, and throws if no
                // control has the ID.
                RegulatorControl reg_cont = this.regControls.Where(c => (c.Regulator_ID == reg)).First();
                overlay.Message2 = ((CommonCEVB1WithTables<Si538xCEVB, Si538xDesign, Si538xCEVB.InfoTables, Si538xCEVB.BoardInfo, Si538xCEVB.I2CDevice, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID, Si538xCEVB.RegulatorInfo, Si538xCEVB.RegulatorInfoDictionary, Si538xCEVB.VoltageMuxChannel, Si538xCEVB.VoltageMuxInfo, Si538xCEVB.MCUSignalID, Si538xPinID, Si538xDUTSignal, Si538xDUTSignalDictionary>.RegulatorInfoBase)(((Dictionary<Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorInfo>)(((Si538xCEVB.InfoTables)(this.EVB.Tables)).Regulators)))[reg]).Name;
                await reg_cont.Update(Report_Errors: false);
                if (overlay.Is_Cancel_Requested) {
                    break;
                }
            }
            overlay.Dispose();
        }
        
        /// <summary>
        /// The overlays from this panel do not dim the background, so the regulator readings stay
        /// visible while a bulk action runs.
        /// </summary>
        public override IndeterminateProgressOverlay Create_Progress() {
            IndeterminateProgressOverlay result = base.Create_Progress();
            result.Overlay_Options = Com.ValmeRix.Timing.WPF.Misc.OverlayAdorner.Option.RemoveBackgroundDimming;
            return result;
        }
        
        /// <summary>
        /// Returns the visible regulator controls other than VDD_0 and VDD_1, filtered on each
        /// enumeration from the list built in Bind.
        /// </summary>
        private System.Collections.Generic.IEnumerable<RegulatorControl> Visible_Other_RegCont() {
            return this.regControls.Where(x => ((x.Visibility == Visibility.Visible) 
                            && ((x.Regulator_ID != Si538xCEVB.RegulatorID.VDD_1) 
                            && (x.Regulator_ID != Si538xCEVB.RegulatorID.VDD_0))));
        }
        
        private void Update_Lock_State() {            
        }
        
        /// <summary>
        /// A change to the locked features re-runs Update_Lock_State.
        /// </summary>
        private void TimingAPI_LockedFeatureEnable_Changed(TimingAPI.LockedFeatureEnable state) {
            this.Update_Lock_State();
        }
    }
}

#pragma warning restore 1591
