/*
 * Abstract base for Si538x firmware 1PPS MCU settings. Each setting is read and written through
 * Get_Setting and Set_Setting under a public static key. Writing a LOL threshold, the bandwidth or
 * the phase adjust calls Recalc, which updates the matching read-only Actual value; those values
 * are not serialized. Recalc also runs when the design's plan property changes, and the derived
 * class's Do_Recalc_Plan_Related runs only when a plan exists without error. The helpers turn
 * thresholds and counts into register values, and the check rejects bandwidths outside the allowed
 * list and warns on engineering-only ones.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data {
    [Serializable]
    public abstract class Si538xFirmware1ppsMCUConfig : Si538xFirmwareMCUConfig, ISi538xHoldoverConfig {

        [Serializable]
        public enum HoldoverExitMode {
            Manual,
            Auto,
            // The MCU loop view's names: values of their own
            Hard,
            Soft,
        } // Enum

        [Serializable]
        public class BandwidthCoefficients {
            public byte NL_NF;
            public byte NL_NI;

        } // Class

        /// <summary>
        /// Result type for the derived classes' Calc_Phase_Adjust: the register values and the
        /// phase adjust they actually give.
        /// </summary>
        protected class PhaseAdjustCalcResult {
            public ulong PD_ADJ;
            public ulong PD_CW_2_ADJ;
            public double Phase_Adjust_Actual;
        } // Class

        #region Settings
        public static string LOL_Trigger_Count_Key = "LOL_Trigger_Count";
        /// <summary>
        /// Stored as entered; Calc_LOL_Count turns the count into its register form.
        /// </summary>
        public int LOL_Trigger_Count {
            get { return Get_Setting<int>(LOL_Trigger_Count_Key); }
            set { Set_Setting(LOL_Trigger_Count_Key, value); }
        } // Prop

        public static string LOL_Clear_Count_Key = "LOL_Clear_Count";
        public int LOL_Clear_Count {
            get { return Get_Setting<int>(LOL_Clear_Count_Key); }
            set { Set_Setting(LOL_Clear_Count_Key, value); }
        } // Prop

        // The names the 1PPS LOL view (A.Firmware1ppsLOLControl) binds its editors by: the trigger and clear thresholds,
        // and for its two "sticky" editors the trigger and clear counts (a judgement: the four settings the view edits)
        [XmlIgnore] public double LOLTT { get { return LOL_Trigger_Threshold; } set { LOL_Trigger_Threshold = value; } }
        [XmlIgnore] public double LOLCT { get { return LOL_Clear_Threshold; } set { LOL_Clear_Threshold = value; } }
        [XmlIgnore] public int LOLSKT { get { return LOL_Trigger_Count; } set { LOL_Trigger_Count = value; } }
        [XmlIgnore] public int LOLSKCT { get { return LOL_Clear_Count; } set { LOL_Clear_Count = value; } }

        public static string LOL_Trigger_Threshold_Key = "LOL_Trigger_Threshold";
        /// <summary>
        /// Set in seconds; Set_Defaults uses 100e-6. Each write recalculates, so the Actual value
        /// follows the new threshold.
        /// </summary>
        public double LOL_Trigger_Threshold {
            get { return Get_Setting<double>(LOL_Trigger_Threshold_Key); }
            set { Set_Setting(LOL_Trigger_Threshold_Key, value); Recalc(); }
        } // Prop
        public static string LOL_Trigger_Threshold_Actual_Key = "LOL_Trigger_Threshold_Actual";
        [XmlIgnore]
        public double LOL_Trigger_Threshold_Actual {
            get { return Get_Setting<double>(LOL_Trigger_Threshold_Actual_Key); }
            internal set { Set_Setting(LOL_Trigger_Threshold_Actual_Key, value); }
        } // Prop
        /// <summary>
        /// Holds the rounded hardware count and the threshold in seconds that the count really
        /// gives.
        /// </summary>
        protected class LOLThresholdCalcResult {
            public UInt32 THR;
            public double Actual;
        } // Class

        public static string LOL_Clear_Threshold_Key = "LOL_Clear_Threshold";
        public double LOL_Clear_Threshold {
            get { return Get_Setting<double>(LOL_Clear_Threshold_Key); }
            set { Set_Setting(LOL_Clear_Threshold_Key, value); Recalc(); }
        } // Prop
        public static string LOL_Clear_Threshold_Actual_Key = "LOL_Clear_Threshold_Actual";
        [XmlIgnore]
        public double LOL_Clear_Threshold_Actual {
            get { return Get_Setting<double>(LOL_Clear_Threshold_Actual_Key); }
            internal set { Set_Setting(LOL_Clear_Threshold_Actual_Key, value); }
        } // Prop

        public static readonly string Bandwidth_Key = "Bandwidth";
        public double Bandwidth {
            get { return Get_Setting<double>(Bandwidth_Key); }
            set { Set_Setting(Bandwidth_Key, value); Recalc(); }
        } // Prop
        public static readonly string Bandwidth_Actual_Key = "Bandwidth_Actual";
        [XmlIgnore]
        public double Bandwidth_Actual {
            get { return Get_Setting<double>(Bandwidth_Actual_Key); }
            internal set { Set_Setting(Bandwidth_Actual_Key, value); }
        } // Prop

        /// <summary>
        /// Cleared to null when Recalc throws.
        /// </summary>
        public BandwidthCoefficients Bandwidth_Coeff;

        /// <summary>
        /// With the Engineering feature off this is the customer list alone. With it on, Union
        /// drops duplicates and the result is sorted ascending: 0.001, 0.01, 0.1.
        /// </summary>
        public static Double[] Bandwidth_Values
            => !Features.Is_Enabled(Feature.Engineering)
                ? Customer_Bandwidth_Values
                : Customer_Bandwidth_Values.Union(Engineering_Only_Bandwidth_Values).OrderBy(value => value).ToArray(); // Prop
        /// <summary>
        /// Each access builds a new array, so a caller's changes never reach other callers.
        /// </summary>
        public static Double[] Customer_Bandwidth_Values
            => new double[] {
                0.001,
                0.01
            }; // Prop
        public static Double[] Engineering_Only_Bandwidth_Values
            => new double[] {
                0.1,
            }; // Prop

        public static string Holdover_Exit_Mode_Key = "Holdover_Exit_Mode";
        public HoldoverExitMode Holdover_Exit_Mode {
            get { return Get_Setting<HoldoverExitMode>(Holdover_Exit_Mode_Key); }
            set { Set_Setting(Holdover_Exit_Mode_Key, value); }
        } // Prop

        public static string Holdover_Window_Key = "Holdover_Window";
        public double Holdover_Window {
            get { return Get_Setting<double>(Holdover_Window_Key); }
            set { Set_Setting(Holdover_Window_Key, value); }
        } // Prop
        public double[] Holdover_Window_Values
            => new double[] { 1, 2, 4, 8, 16 };

        public static string Holdover_Delay_Key = "Holdover_Delay";
        public double Holdover_Delay {
            get { return Get_Setting<double>(Holdover_Delay_Key); }
            set { Set_Setting(Holdover_Delay_Key, value); }
        } // Prop
        public double[] Holdover_Delay_Values
            => new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };

        public static string Phase_Adjust_Key = "Phase_Adjust";
        public double Phase_Adjust {
            get { return Get_Setting<double>(Phase_Adjust_Key); }
            set { Set_Setting(Phase_Adjust_Key, value); Recalc(); }
        } // Prop
        public static string Phase_Adjust_Actual_Key = "Phase_Adjust_Actual";
        [XmlIgnore]
        public double Phase_Adjust_Actual {
            get { return Get_Setting<double>(Phase_Adjust_Actual_Key); }
            internal set { Set_Setting(Phase_Adjust_Actual_Key, value); }
        } // Prop
        #endregion
        #region Pass-Thru
        /// <summary>
        /// Holdover is always reported as enabled through the interface.
        /// </summary>
        bool ISi538xHoldoverConfig.Holdover_Enable => true; // Prop
        #endregion

        internal Si538xFirmware1ppsMCUConfig()
        { } // Ctor
        internal Si538xFirmware1ppsMCUConfig(Si538xDesign design) : base(design)
        { } // Ctor

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry) {
            var result = base.Check(ignore_incomplete_data_entry);

            // With the Engineering feature off, 0.1 gets both this error and the warning below;
            // with it on, 0.1 gets only the warning.
            if (!Bandwidth_Values.Contains(Bandwidth)) result.Add_Error(PlanCalc.Design, "Bandwidth = {0} is not supported. ", Formatter.Format((double?)Bandwidth));
            if (Engineering_Only_Bandwidth_Values.Contains(Bandwidth)) {
                result.Add_Warning(PlanCalc.Design, "*** Si538x Engineering Only Warning - ** Bandwidth = {0} is not valid for customer use! ** ***", Formatter.Format((double?)Bandwidth));
            } // if

            return result;
        } // Func

        protected override void Design_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            base.Design_PropertyChanged(sender, e);
            // A replaced plan changes Fvco and the dividers, so every derived value is
            // recalculated.
            if (e.PropertyName == Si538xDesign.Plan_Key) Recalc();
        } // Func

        /// <summary>
        /// When the plan is missing or has an error, nothing is recalculated and the previous
        /// Actual values stay as they were. Any exception is logged and the derived values are
        /// reset to NaN or null.
        /// </summary>
        internal void Recalc() {
            try {
                if (Design?.Plan != null) {
                    switch(Design.Plan.Has_Error) {
                        case false:
                            Do_Recalc_Plan_Related();
                            break;
                    } // Switch
                } // if
            } catch (Exception ex) {
                ErrorLog.Log(ex, "Failed Si538x MCU Cal Plan");

                Bandwidth_Actual = Double.NaN;
                Bandwidth_Coeff = null;
                Phase_Adjust_Actual = Double.NaN;
                LOL_Clear_Threshold_Actual = Double.NaN;
                LOL_Trigger_Threshold_Actual = Double.NaN;
            } // try-catch
        } // Func

        protected abstract PhaseAdjustCalcResult Calc_Phase_Adjust();

        /// <summary>
        /// Reads the value of the plan's N divider at index 3 as a double.
        /// </summary>
        protected double M3()
            => (double)Design.Plan.N[3].Value;
        /// <summary>
        /// Stores the count minus one, so the default trigger count 3 becomes 2 and the clear count
        /// 1 becomes 0.
        /// </summary>
        protected byte Calc_LOL_Count(int count)
            => (byte)(count - 1);
        /// <summary>
        /// Converts seconds to VCO cycles, then to units of 25 cycles rounded to the nearest whole
        /// number. With an Fvco of 10 GHz, 103e-9 s is 1030 cycles; 41.2 rounds to 41, and the
        /// Actual is 1025 cycles, or 102.5e-9 s.
        /// </summary>
        protected LOLThresholdCalcResult Calc_LOL_Threshold(Double threshold) {
            var RAT_threshold = (RationalFraction)threshold;
            var RAT_num = (RationalFraction)25;

            var cycles_RATF = RAT_threshold * Design.Plan.Fvco;
            var count_RATF = cycles_RATF / RAT_num;
            var NF_THR = (UInt32)count_RATF.Round();

            // Working back from the rounded count reports the threshold the hardware will really
            // use, not the one requested.
            var cycles_Actual = (RationalFraction)(25u * NF_THR);
            var Actual_RATF = cycles_Actual / Design.Plan.Fvco;
            var ACTUAL = (double)Actual_RATF;

            return new LOLThresholdCalcResult() {
                THR = NF_THR,
                Actual = ACTUAL,
            };
        } // Func


        protected abstract void Do_Recalc_Plan_Related();

        /// <summary>
        /// Writing the thresholds and the bandwidth here calls Recalc once for each of them.
        /// </summary>
        protected override void Set_Defaults() {
            base.Set_Defaults();

            LOL_Trigger_Count = 3;
            LOL_Clear_Count = 1;

            LOL_Trigger_Threshold = 100e-6; // 100 us
            LOL_Clear_Threshold = 100e-9; // 100 ns

            Bandwidth = 0.01;

            Holdover_Exit_Mode = HoldoverExitMode.Auto;

            Holdover_Window = 4;
            Holdover_Delay = 4;
        } // Func

        /// <summary>
        /// Derived classes write the computed register values to the device through the given
        /// object.
        /// </summary>
        public abstract void Write(Si538xEasyDUT edut);

        /// <summary>
        /// Taken from the design's FW1pps object, so every key it builds shares that object's
        /// prefix.
        /// </summary>
        protected string Setting_Prefix => Design.FW1pps.Setting_Prefix;


        /// <summary>
        /// An internal alias for Recalc.
        /// </summary>
        internal void Recalc_Plan_Related() => Recalc();
    } // Class

} // Namespace
