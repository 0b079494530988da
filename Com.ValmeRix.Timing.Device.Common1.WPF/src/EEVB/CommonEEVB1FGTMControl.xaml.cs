/*
 * Drives a floating ground and threshold generator module from a panel of controls. Bind attaches
 * the board API, the FGTMController and a UserPrefs object, and restores the saved threshold and
 * hysteresis into the numeric inputs when the module is present. Edited voltages are range-checked
 * and then sent to the controller in tasks that also write them back to the prefs. Measurement
 * buttons read the sample and reference selectors and hand a controller call to Set_Numeric, which
 * fills a result field. A confirmed connect switches the feature controls on, and a failed connect
 * switches them off.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Devices;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
	/// <summary>
	/// Interaction logic for CommonEEVB1FGTMControl.xaml
	/// </summary>
    public partial class CommonEEVB1FGTMControl : CommonEEVB1UserControl
    {
        private FGTMController FGTM;

        private static double THRESHOLD_VOLTAGE_MIN;
        private static double THRESHOLD_VOLTAGE_MAX;
        private static double HYSTERESIS_VOLTAGE_MIN;
        private static double HYSTERESIS_VOLTAGE_MAX;

        private UserPrefs FGTMControlUserPrefs;

        #region UserPrefs

        /// <summary>
        /// Holds the last threshold and hysteresis voltages in the base class's named properties,
        /// so each set goes through SetProperty. The XmlType attribute fixes the element name used
        /// when the prefs are XML-serialized.
        /// </summary>
        [XmlType("FGTMControlUserPrefs")]
        public class UserPrefs : NotifyPropertyChanged
        {
            public UserPrefs() : base()
            {
                // The default threshold is 1.65 V, and the default hysteresis of 0.825 V is
                // exactly half of it.
                DAC_Threshold_Voltage = 1.65;
                Hysteresis_Voltage = 0.825;
            }

            public static String DAC_Threshold_Voltage_Key;
            public double DAC_Threshold_Voltage
            {
                get { return GetProperty<double>("DAC_Threshold_Voltage"); }
                set { SetProperty("DAC_Threshold_Voltage", value); }
            }

            public static String Hysteresis_Voltage_Key;
            public double Hysteresis_Voltage
            {
                get { return GetProperty<double>("Hysteresis_Voltage"); }
                set { bool changed = SetProperty("Hysteresis_Voltage", value); }
            }
        }
        #endregion

        public CommonEEVB1FGTMControl() {
            InitializeComponent();
        }

        public CommonEEVB1FGTMControl(ICommonEEVBAPI1 api, FGTMController fgtm, UserPrefs prefs) : this() {
            Bind(api, fgtm, prefs);
        }

        /// <summary>
        /// The prefs object is kept and updated by later voltage edits, so the caller's instance
        /// reflects them. Saved voltages are copied into the inputs only when FGTM_Present is true;
        /// otherwise the controls keep whatever enabled state they already had.
        /// </summary>
        public void Bind(ICommonEEVBAPI1 api, FGTMController fgtm, UserPrefs prefs) {
            base.Bind(api.EVB);
            FGTM = fgtm;
            FGTMControlUserPrefs = prefs;
            if (FGTM.FGTM_Present) {
                Enable_FGTM_Features(true);
                THRESHOLD_VOLTAGE.Value = prefs.DAC_Threshold_Voltage;
                HYSTERESIS.Value = prefs.Hysteresis_Voltage;
            }

            Update_Help_Tips();
        }

        /// <summary>
        /// Asks for confirmation, then programs the module through Setup_5338. Any exception from
        /// that call is caught and the feature controls are disabled instead, so the panel stays
        /// locked until a later attempt succeeds. Choosing Cancel changes nothing.
        /// </summary>
        private void Connect_FGTM_Button_OnClock(object sender, EventArgs e) {
            MessageWindow.ResultID res = MessageWindow.Do_Show_OK_Cancel_Dialog(DialogPictureID.Alert,
                "Connect to Floating Ground and Threshold Generator Module",
                "Power should already be applied to the board prior to this action.",
                "This step downloads essential programming to the internal configuration erasable programmable memory. If communication is not successful, power may need to be cycled(turned off and turned back on), or the EEVB or FGTM may be damaged.",
                "", "");
            if (res == MessageWindow.ResultID.OK) {
                try {
                    FGTM.Setup_5338();
                    Enable_FGTM_Features(true);
                } catch {
                    Enable_FGTM_Features(false);
                }
            }
        }

        /// <summary>
        /// Accepts 0 to 10 V inclusive, so 10 passes while 10.5 or an empty box shows the error
        /// dialog. The HasValue test is what rejects an empty box, because comparisons against a
        /// null nullable are false and would otherwise let it through.
        /// </summary>
        private void Numeric_Threshold_Voltage_OnValueUpdated(object sender, DoubleValueUpdatedEventArgs e) {
            if (THRESHOLD_VOLTAGE.Value.HasValue && !((THRESHOLD_VOLTAGE.Value < 0.0) ||
                (THRESHOLD_VOLTAGE.Value > 10.0))) {
                // The returned task is not awaited, so the handler returns without waiting for the
                // device write.
                Task Ignore = Run_Task_With_Catch("fgtm_SetTresholdVoltage", Do_Set_Treshold_Voltage);
            } else {
                MessageWindow.Do_Show_Error_Dialog(
                    String.Format("Threshold Voltage must be between {0} V and {1} V", 0.0, 10.0),
                    "", "");
            }
        }

        private void Numeric_Hysteresis_Voltage_OnValueUpdated(object sender, DoubleValueUpdatedEventArgs e) {
            // Applies the same inclusive 0 to 10 V rule to the hysteresis input.
            if (HYSTERESIS.Value.HasValue && !((HYSTERESIS.Value < 0.0) || (HYSTERESIS.Value > 10.0))) {
                Task Ignore = Run_Task_With_Catch("fgtm_SetHysteresis", Do_Set_Hysteresis);
            } else {
                MessageWindow.Do_Show_Error_Dialog(String.Format("Hysteresis Voltage must be between {0} V and {1} V", 0.0, 10), "", "");
            }
        }

        /// <summary>
        /// The pref is written only after the controller call returns, so if that call throws, the
        /// saved threshold keeps its previous value.
        /// </summary>
        private void Do_Set_Treshold_Voltage() {
            bool done = FGTM.Set_Treshold_Voltage(THRESHOLD_VOLTAGE.Value.Value);
            FGTMControlUserPrefs.DAC_Threshold_Voltage = THRESHOLD_VOLTAGE.Value.Value;
        }

        /// <summary>
        /// Follows the same order as the threshold setter: device first, then the pref.
        /// </summary>
        private void Do_Set_Hysteresis() {
            FGTM.Set_Hysteresis(HYSTERESIS.Value.Value);
            FGTMControlUserPrefs.Hysteresis_Voltage = HYSTERESIS.Value.Value;
        }

        #region HelpTips
        /// <summary>
        /// Inserts the reference regulator's voltage into both tooltips, and leaves them unchanged
        /// if the reference level cannot be read. Every occurrence of Level is replaced; with a 3.3
        /// V reference, Level becomes Level = 3.3 V. The new text still contains Level, so running
        /// this again would insert the value a second time. The ToolTip values must be strings for
        /// the casts to succeed.
        /// </summary>
        private void Update_Help_Tips() {
            CommonEEVB1.RegulatorVoltageID? ref_source = EVB.Read_Voltage_Level(CommonEEVB1.RegulatorID.REFERENCE);
            if (!ref_source.HasValue) return;
            double ref_voltage = EVB.Tables.Regulator_Voltages[ref_source.Value].Voltage;
            String threshold = Regex.Replace((string)GEN_TOOL_TIP.ToolTip, @"Level", "Level = " + ref_voltage.ToString() + " V");
            GEN_TOOL_TIP.ToolTip = threshold;
            String hysteresis = Regex.Replace((string)HYST_TOOL_TIP.ToolTip, @"Level", "Level = " + ref_voltage.ToString() + " V");
            HYST_TOOL_TIP.ToolTip = hysteresis;
        }
        #endregion

        /// <summary>
        /// Switches the threshold, sample, reference and measurement controls together, so the
        /// panel is either usable as a whole or locked as a whole.
        /// </summary>
        private void Enable_FGTM_Features(bool enable) {
            THRESHOLD_VOLTAGE.IsEnabled = enable;
            HYSTERESIS.IsEnabled = enable;
            SELECT_SAMPLES.IsEnabled = enable;
            SELECT_INPUT_REF.IsEnabled = enable;
            FREQUENCY_MEAS.IsEnabled = enable;
            COUNTER_FREQ_BUTTON.IsEnabled = enable;
            DC_MEAS.IsEnabled = enable;
            DC_MEAS_BUTTON.IsEnabled = enable;
            STAMP_MEAS.IsEnabled = enable;
            STAMP_METHOD_BUTTON.IsEnabled = enable;
            SNYDER_MEAS.IsEnabled = enable;
            SNYDER_METHOD_BUTTON.IsEnabled = enable;
            SELECT_STAMPS_MODE.IsEnabled = enable;
            SELECT_STAMPS_EDGE.IsEnabled = enable;
        }

        /// <summary>
        /// Rejects an empty sample count before doing anything else. The cast to int truncates
        /// toward zero, so 10.9 samples becomes 10.
        /// </summary>
        private async void Button_Counter_OnClick(object sender, EventArgs e) {
            Nullable<double> ns = SELECT_SAMPLES.Value;
            if (!ns.HasValue) {
                MessageWindow.Do_Show_Error_Dialog("Number of Samples was not a valid number.", "", "");
                return;
            }
            FGTMController.InputReference ref_source     = Get_Input_Reference();
            int                           num_samples    = (int)SELECT_SAMPLES.Value.Value;
            // ref_source and num_samples are read into locals first, so the lambda passed to
            // Set_Numeric carries plain values rather than reading the controls when it is
            // invoked.
            await Set_Numeric(FREQUENCY_MEAS, () => FGTM.Count_Frequency(ref_source, num_samples));
        }

        private async void Button_DC_OnClick(object sender, EventArgs e) {
            Nullable<double> ns = SELECT_SAMPLES.Value;
            if (!ns.HasValue) {
                MessageWindow.Do_Show_Error_Dialog("Number of Samples was not a valid number.", "", "");
                return;
            }
            FGTMController.InputReference ref_source = Get_Input_Reference();
            int num_samples = (int)SELECT_SAMPLES.Value.Value;
            await Set_Numeric(DC_MEAS, () => FGTM.Measure_DC(ref_source, num_samples));
        }

        /// <summary>
        /// The guard checks SELECT_SAMPLES, but the count passed to the controller is the enum
        /// chosen in SELECT_NUM_STAMPS, together with the mode and edge selectors.
        /// </summary>
        private async void Button_Stamper_OnClick(object sender, EventArgs e) {
            Nullable<double> ns = SELECT_SAMPLES.Value;
            if (!ns.HasValue) {
                MessageWindow.Do_Show_Error_Dialog("Number of Samples was not a valid number.", "", "");
                return;
            }
            FGTMController.Mode    meas_mode   = SELECT_STAMPS_MODE.Selection.Item;
            FGTMController.Edge    meas_edge   = SELECT_STAMPS_EDGE.Selection.Item;
            FGTMController.InputReference ref_source  = Get_Input_Reference();
            FGTMController.NumberOfSamples num_samples = Get_Number_Of_Samples();
            await Set_Numeric(STAMP_MEAS, () => FGTM.Count_Stamps(ref_source, num_samples, meas_mode, meas_edge));
        }

        /// <summary>
        /// Uses the same guard, reference and stamp-count selectors as the stamp measurement, but
        /// no mode or edge.
        /// </summary>
        private async void Button_Snyder_OnClick(object sender, EventArgs e) {
            Nullable<double> ns = SELECT_SAMPLES.Value;
            if (!ns.HasValue) {
                MessageWindow.Do_Show_Error_Dialog("Number of Samples was not a valid number.", "", "");
                return;
            }
            FGTMController.InputReference ref_source = Get_Input_Reference();
            FGTMController.NumberOfSamples num_samples = Get_Number_Of_Samples();
            await Set_Numeric(SNYDER_MEAS, () => FGTM.Count_Frequency_Snyder(ref_source, num_samples));
        }

        #region Utilities

        /// <summary>
        /// Each utility returns the item currently chosen in its selector control.
        /// </summary>
        private FGTMController.NumberOfSamples Get_Number_Of_Samples() {
            return SELECT_NUM_STAMPS.Selection.Item;
        }

        private FGTMController.InputReference Get_Input_Reference() {
            return SELECT_INPUT_REF.Selection.Item;
        }
        #endregion
    }
}
