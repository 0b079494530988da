/*
 * Holds the loss-of-signal (LOS) monitor settings for one input clock and writes them to a device.
 * Each setting is stored under a string key through SLZ and TLZ. One flag,
 * Use_Enhanced_Clock_Validation, decides whether the threshold and auto-set properties read the
 * standard fields or the min-period fields. Thresholds are recomputed by Auto_Update_Thresholds
 * when an auto-set flag is changed outside deserialization, or when the design's plan or device
 * revision changes. The list class keeps one config per LOS clock of a design and rebinds each
 * config through VY.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    [Serializable] 
    public class Si538xLOSClockConfig : Si538xNotifyPropertyChanged
    {
        public static string Auto_Set_For_Standard_Mode_Key;
        public static string Threshold_For_Min_Period_Key;
        public static string Threshold_For_Max_Period_Key;
        public static string Auto_Set_for_Min_Period_Mode_Key;

        public static readonly string Trigger_Threshold_Key = "Trigger_Threshold";
        public static readonly string Clear_Threshold_Key = "Clear_Threshold";
        public static readonly string Validation_Time_Key = "Validation_Time";
        public static readonly string Enable_Key = "Enable";

        /// <summary>
        /// Parameterless constructor used when no clock is known yet; the Design null check in the
        /// Auto_Set_for_Min_Period_Mode setter stops a threshold recompute from running here.
        /// </summary>
        public Si538xLOSClockConfig()
        {
            Auto_Set_for_Min_Period_Mode = true;

            Threshold_For_Max_Period = 2;
            Threshold_For_Min_Period = 0.5;
        }

        /// <summary>
        /// Clock and Enable are set before the auto-set flags because Auto_Update_Thresholds reads
        /// Clock and returns early when Enable is false. The fixed thresholds below are assigned
        /// after those flags, so they replace anything the flags computed.
        /// </summary>
        public Si538xLOSClockConfig(ISi538xInputPortClock clock) : base(clock.Design2)
        {
            Clock = clock;
            Enable = true;
            Auto_Set_For_Standard_Mode = true;
            Auto_Set_for_Min_Period_Mode = true;
            if (Design.Variant_ID == Si538xVariantID.Si5341)
            {
                Trigger_Threshold = 4;
                Clear_Threshold = 4;
            }
            else
            {
                Trigger_Threshold = 2;
                Clear_Threshold = 2;
            }
            Validation_Time = Si538xLOSValidationTime.T100ms;
            Watch_Design();
        }

        [XmlElement("Trigger_Threshold_In_Num_Edges")]
        public double Trigger_Threshold
        {
            get { return SLZ<double>(Trigger_Threshold_Key); }
            set { TLZ(Trigger_Threshold_Key, value); }
        }

        [XmlElement("Clear_Threshold_In_Num_Edges")]
        public double Clear_Threshold
        {
            get { return SLZ<double>(Clear_Threshold_Key); }
            set { TLZ(Clear_Threshold_Key, value); }
        }

        public Si538xLOSValidationTime Validation_Time
        {
            get { return SLZ<Si538xLOSValidationTime>(Validation_Time_Key); }
            set { TLZ(Validation_Time_Key, value); }
        }

        public bool Enable
        {
            get { return SLZ<bool>(Enable_Key); }
            set { TLZ(Enable_Key, value); }
        }

        /// <summary>
        /// Reaches through Design, so it fails for a config whose Design has not been set by the
        /// clock constructor or VY.
        /// </summary>
        public Si538xLOSConfig Parent => Design.Config.Monitor.LOS;

        public bool Auto_Set_For_Standard_Mode
        {
            get { return SLZ<bool>("Auto_Set_For_Standard_Mode"); }
            // Recomputes thresholds immediately unless the design is being deserialized, so
            // loading a saved file keeps its stored thresholds.
            set
            {
                TLZ("Auto_Set_For_Standard_Mode", value);
                if (Design != null && Design.Config.Monitor != null)
                {
                    if (!Design.Is_Deserializing)
                    {
                        Auto_Update_Thresholds();
                    }
                }
            }
        }

        public double Threshold_For_Min_Period
        {
            get { return SLZ<double>("Threshold_For_Min_Period"); }
            set { TLZ("Threshold_For_Min_Period", value); }
        }


        public double Threshold_For_Max_Period
        {
            get { return SLZ<double>("Threshold_For_Max_Period"); }
            set { TLZ("Threshold_For_Max_Period", value); }
        }

        public bool Auto_Set_for_Min_Period_Mode
        {
            get { return SLZ<bool>("Auto_Set_for_Min_Period_Mode"); }

            set
            {
                TLZ("Auto_Set_for_Min_Period_Mode", value);
                if (Design != null && Design.Config.Monitor != null)
                {
                    if (!Design.Is_Deserializing)
                    {
                        Auto_Update_Thresholds();
                    }
                }
            }
        }
        [XmlIgnore]
        public ISi538xInputPortClock Clock { get; private set; }


        //Used to flip between which reg fields are used.
        public bool Use_Enhanced_Clock_Validation =>
               Design.Meta.Use_Enhanced_Clock_Validation &&
               Clock.Frequency > 1;

        public string CLR_THR_Decoded_Key => Use_Enhanced_Clock_Validation
            ? "Threshold_For_Min_Period"
            : Clear_Threshold_Key;

        public string TRG_THR_Decoded_Key => Use_Enhanced_Clock_Validation
            ? "Threshold_For_Max_Period"
            : Trigger_Threshold_Key;

        /// <summary>
        /// The ?: binds after &amp;&amp;, so the min-period flag is used only when the parent
        /// supports auto-set and enhanced validation is active; otherwise the standard-mode flag is
        /// returned.
        /// </summary>
        public bool Auto_Set => Parent.Supports_Auto_Set && Use_Enhanced_Clock_Validation
            ? Auto_Set_for_Min_Period_Mode
            : Auto_Set_For_Standard_Mode;

        public string Auto_Set_Key => Use_Enhanced_Clock_Validation
           ? "Auto_Set_for_Min_Period_Mode"
           : "Auto_Set_For_Standard_Mode";

        /// <summary>
        /// Routes reads and writes to Threshold_For_Min_Period in enhanced mode, else to
        /// Clear_Threshold, so callers never pick the field themselves.
        /// </summary>
        private double CLR_THR_Decoded
        {
            get => Use_Enhanced_Clock_Validation
               ? Threshold_For_Min_Period
               : Clear_Threshold;
            set
            {
                if (Use_Enhanced_Clock_Validation)
                {
                    Threshold_For_Min_Period = value;
                }
                else
                {
                    Clear_Threshold = value;
                }
            }
        }


        private double TRG_THR_Decoded
        {
            get => Use_Enhanced_Clock_Validation
               ? Threshold_For_Max_Period
               : Trigger_Threshold;
            set
            {
                if (Use_Enhanced_Clock_Validation)
                {
                    Threshold_For_Max_Period = value;
                }
                else
                {
                    Trigger_Threshold = value;
                }
            }
        }

    
        /// <summary>
        /// Enhanced mode allows trigger 1..16 and clear 0.001..1. In standard mode trigger is 1..8
        /// when Frequency_Double is 1, else 1..16. The clear maximum is also capped by the current
        /// trigger, for example trigger 3 with max 16 gives clear 1..3.
        /// </summary>
        public RangeDouble Threshold_Range(ThresholdType type)
        {
            if (Use_Enhanced_Clock_Validation)
            {
                switch (type)
                {
                    case ThresholdType.Trigger_Or_Max: return new RangeDouble(1, 16);
                    case ThresholdType.Clear_Or_Min: return new RangeDouble(.001, 1);
                    // Any other ThresholdType value throws NotImplementedException.
                    default: throw new NotImplementedException();
                }
            }
            switch (type)
            {
                case ThresholdType.Trigger_Or_Max: return new RangeDouble(1, Clock.Frequency_Double == 1 ? 8 : 16);
                case ThresholdType.Clear_Or_Min:
                    
                    double min = 1;
                    double max = Math.Min(TRG_THR_Decoded, Threshold_Range(ThresholdType.Trigger_Or_Max).Max);
                    return new RangeDouble(min, max);
                default: throw new NotImplementedException();
            }
        }

        public enum ThresholdType
        {
            Trigger_Or_Max,
            Clear_Or_Min
        }

        public double Validation_Time_In_Seconds() => Validation_Time_In_Seconds(Validation_Time);

        /// <summary>
        /// When Frequency_Double is 1 the enum maps to longer times, for example T100ms gives 2.28
        /// seconds instead of 0.1. Values outside the four cases throw.
        /// </summary>
        public double Validation_Time_In_Seconds(Si538xLOSValidationTime val_time)
        {
            bool is_55xb = Clock.Frequency_Double == 1;
            switch (val_time)
            {
                case Si538xLOSValidationTime.T2ms: return is_55xb ? 1 : 0.002;
                case Si538xLOSValidationTime.T100ms: return is_55xb ? 2.28 : 0.1;
                case Si538xLOSValidationTime.T200ms: return is_55xb ? 4.57 : 0.2;
                case Si538xLOSValidationTime.T1000ms: return is_55xb ? 9.13 : 1;
            }
            throw new Exception("How did we get here!");
        }

        public string Validation_Time_String() => Validation_Time_String(Validation_Time);

        /// <summary>
        /// Produces the default double-to-string text of the seconds value, for example "0.1" for
        /// T100ms.
        /// </summary>
        public string Validation_Time_String(Si538xLOSValidationTime val_time) => "" + Validation_Time_In_Seconds(val_time);

        public void Write(Si538xEasyDUT edut)
        {
            // An Off clock gets no register writes at all, not even the LOS enable.
            if (Clock.Mode == ClockConfigMode.Off) return;

            edut.Set_LOS_Enable(Clock, Enable);

            if (Use_Enhanced_Clock_Validation)
            {
                if (Clock.Is_CMOS_Only)
                {
                    // CMOS-only inputs use a separate min-period enable field and skip the OOF
                    // coupling bits.
                    edut.Set_Bit(Si5380Field.LOS_CMOS_MIN_PER_EN,Clock.LOS_Index, 1);
                }
                else
                {
                    edut.Set_Bit(Si5380Field.LOS_MIN_PERIOD_EN, Clock.LOS_Index, 1);
                    edut.Set_Bit(Si5380Field.CV_DIS_INIT_VA, Clock.LOS_Index, 1);

                        Si538xOOFConfig.InputConfig oof_config = Design.Config.Monitor.OOF.Inputs[Clock.OOF_Index];
                    // The two OOF bits are set only when both the fast and the precision OOF
                    // monitors are enabled for this input's OOF index.
                    var oof_enabled = oof_config.Fast_OOF_Enable
                        && oof_config.Precision_OOF_Enable;

                    edut.Set_Bit(Si5380Field.OOF_CLR_SHRT_LOS1TO0, Clock.LOS_Index, oof_enabled);
                    edut.Set_Bit(Si5380Field.OOF_STOP_ON_LOS, Clock.LOS_Index, oof_enabled);
                }

                // Enhanced validation always writes T2ms with the CMOS flag false, whatever
                // Validation_Time holds.
                edut.Set_LOS_Clear_Validation_Time(Clock.LOS_Index, false, Si538xLOSValidationTime.T2ms);


            }
            else
            {
                edut.Set_LOS_Clear_Validation_Time(Clock.LOS_Index, Clock.Is_CMOS_Only, Validation_Time);
            }

            //edge design has no plan
            if (Design.Plan != null && Clock.Mode == ClockConfigMode.Hitless)
            {
                ushort trg;
                ushort clr;



                if (Design.Arch_ID == Si538xArchID.Si5341)
                {
                    // The window register is addressed by a built name, for example
                    // LOS2_MIN_PER_VALCNT for LOS_Index 2.
                    edut.Set("LOS" + Clock.LOS_Index + "_MIN_PER_VALCNT", Min_Period_Window_Log2());
                    trg = To_Min_Period_Threshold_Code(TRG_THR_Decoded);
                    clr = To_Min_Period_Threshold_Code(CLR_THR_Decoded);

                }
                else
                {// for obsolete arch that uses the old reg fields 
                    trg = To_Legacy_Threshold_Code(TRG_THR_Decoded);
                    clr = To_Legacy_Threshold_Code(CLR_THR_Decoded);
                }

                edut.Set_LOS_Trigger_Threshold(Clock.LOS_Index, Clock.Is_CMOS_Only, trg);
          
                edut.Set_LOS_Clear_Threshold(Clock.LOS_Index, Clock.Is_CMOS_Only, clr);

            }
        }
        /// <summary>
        /// Changes to the plan or the device revision trigger a threshold recompute, but designs
        /// flagged Is_FOTF_Franken_Design are left untouched.
        /// </summary>
        private void Design_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Design.Is_FOTF_Franken_Design)
            {
                return;
            }
            if (e.PropertyName == Si538xDesign.Plan_Key ||
                 e.PropertyName == SingleDeviceDesign.Device_Revision_Key)
            {
                Auto_Update_Thresholds();
            }
        }
        /// <summary>
        /// Ceiling of log2(frequency / 2 MHz), floored at 0. For 10 MHz: 5 gives log2 about 2.32,
        /// so 3. For 1 MHz: 0.5 gives -1, clamped to 0.
        /// </summary>
        private ulong Min_Period_Window_Log2()
        {
            return (ulong)Math.Max(0.0, Math.Ceiling(Math.Log(Clock.Frequency_Double / 2e6, 2)));
        }
        /// <summary>
        /// Returns 2^13 (8192) when Frequency is 1, otherwise the clock's Fpfd.
        /// </summary>
        private RationalFraction Reference_Frequency()
        {
            return Clock.Frequency == 1
                ? RationalFraction.Pow(2, 13)
                : Clock.Fpfd;
        }

        /// <summary>
        /// Combines the threshold, the plan's Fvco, Threshold_Scale and Reference_Frequency through
        /// RationalFraction members, then keeps the numerator N as the register code.
        /// </summary>
        private ushort To_Legacy_Threshold_Code(double threshold)
        {
            RationalFraction num = Reference_Frequency();
            var count = RationalFraction.HZ(RationalFraction.MZ(RationalFraction.OA(threshold), Design.Plan.Fvco),
                                                                       RationalFraction.MZ(RationalFraction.OA(Threshold_Scale), num)).SZ();
            return (ushort)count.N;
        }

        /// <summary>
        /// Uses 2^window times the threshold together with Threshold_Scale, the clock frequency and
        /// Fvco. A numerator above 2^16 throws rather than being truncated to a ushort.
        /// </summary>
        private ushort To_Min_Period_Threshold_Code(double threshold)
        {
            ulong clock_den = Min_Period_Window_Log2();
            var count = RationalFraction.HZ(RationalFraction.OA(Math.Pow(2, clock_den) * threshold),
                                                   RationalFraction.HZ(RationalFraction.MZ(RationalFraction.OA(Threshold_Scale), Clock.Frequency),
                                                                                           Design.Plan.Fvco)).SZ();
            if ((double)count.N > Math.Pow(2, 16))
            {
                throw new Exception(string.Format("f", count.N, Clock.Name, threshold));
            }
            return (ushort)count.N;
        }

        
        /// <summary>
        /// Scale factor shared by the code conversions, the threshold helpers and the 250 in
        /// Auto_Update_Thresholds.
        /// </summary>
        private const int Threshold_Scale = 250;
    
        /// <summary>
        /// Builds an edge count times 250 with the reference frequency and Fvco through
        /// RationalFraction members, converts it to double and clamps it to the allowed range.
        /// </summary>
        private double Legacy_Threshold(int edges, ThresholdType type)
        {
            RationalFraction num = RationalFraction.HZ(RationalFraction.MZ(RationalFraction.OA(edges * Threshold_Scale), Reference_Frequency()),
                                                         Design.Plan.Fvco);
            return Clamp_Threshold((double)num, type);
        }

        /// <summary>
        /// Same as Legacy_Threshold, but uses the clock frequency and the 2^window factor from
        /// Min_Period_Window_Log2 instead of the reference frequency.
        /// </summary>
        private double Min_Period_Threshold(int edges, ThresholdType type)
        {
            ulong clock_den = Min_Period_Window_Log2();
            var hi = RationalFraction.HZ(RationalFraction.MZ(RationalFraction.OA(edges * Threshold_Scale), Clock.Frequency),
                                            RationalFraction.MZ(RationalFraction.OA(Math.Pow(2, clock_den)), Design.Plan.Fvco));
            return Clamp_Threshold((double)hi, type);
        }

        /// <summary>
        /// Rounds to three decimals before clamping, so 0.0004 becomes 0 and is then raised to the
        /// enhanced clear minimum of 0.001.
        /// </summary>
        private double Clamp_Threshold(double value, ThresholdType type)
        { 
            value = value.RoundTo(3);
            RangeDouble clock_range = Threshold_Range(type);
            if (value < clock_range.Min)
            {
                return clock_range.Min;
            }
            else if (value > clock_range.Max)
            {
                return clock_range.Max;
            }

            return value;
        }

        /// <summary>
        /// Rebinds an existing config to a clock and its design, then subscribes to that design's
        /// property changes.
        /// </summary>
        internal void VY(ISi538xInputPortClock clock)
        {
            Design = clock.Design2;
            Clock = clock;
            Watch_Design();
        }

        private void Watch_Design()
        {
            Design.PropertyChanged += Design_PropertyChanged;
        }

        /// <summary>
        /// Every guard must pass: auto-set on and supported, enabled, hitless mode, and a plan with
        /// no errors.
        /// </summary>
        private void Auto_Update_Thresholds()
        {
            if (!Auto_Set) return;
            if (!Parent.Supports_Auto_Set) return;
            if (!Enable) return;
            if (Clock.Mode != ClockConfigMode.Hitless) return;
            if (Design == null || Design.Plan == null || Design.Plan.Has_Error) return;

            // A clock whose Frequency is 1 gets fixed values instead of values computed from the
            // plan.
            if (Clock.Frequency == 1)
            {
              Trigger_Threshold = Clear_Threshold = 2;
                Validation_Time = Si538xLOSValidationTime.T100ms;
                return;
            }

            double EPS = 1.0e-06;

            double FVCO = (double)Design.Plan.Fvco;
            double FPFD = (double)Clock.Fpfd;
            double temp_thres = FVCO / (Threshold_Scale * FPFD);
            // For example, Fvco 13.5e9 and Fpfd 27e6 give temp_thres 2. The EPS term is
            // 1e-6*13.5e9/250 = 54, so the first ceiling is 57 and 2*temp_thres = 4 wins, giving
            // trigger 4. In enhanced mode the clear count is floor(2-1-54), raised to 1.
            int temp_trigger = (int)Math.Min(Math.Ceiling(temp_thres + 1 + (EPS / (Threshold_Scale / FVCO))), Math.Ceiling(2 * temp_thres));
            int temp_clear = Use_Enhanced_Clock_Validation ?
   (int)Math.Max(1, Math.Floor(temp_thres - 1 - (EPS / (Threshold_Scale / FVCO)))) :
      temp_trigger;
            // Trigger is assigned before clear because the standard-mode clear range reads
            // TRG_THR_Decoded as its maximum. Trigger is also capped at 2 after clamping.
            if (Design.Variant_ID == Si538xVariantID.Si5341)
            {
                TRG_THR_Decoded = Math.Min(2, Min_Period_Threshold(temp_trigger, ThresholdType.Trigger_Or_Max));
                CLR_THR_Decoded = Min_Period_Threshold(temp_clear, ThresholdType.Clear_Or_Min);


            }
            else
            {
                TRG_THR_Decoded = Math.Min(2, Legacy_Threshold(temp_trigger, ThresholdType.Trigger_Or_Max));
                CLR_THR_Decoded = Legacy_Threshold(temp_clear, ThresholdType.Clear_Or_Min);
            }
            if (!Use_Enhanced_Clock_Validation)
            {
                Validation_Time = Si538xLOSValidationTime.T100ms;
            }
        }

    }

    public class Si538xLOSClockConfigList : GenePool<Si538xLOSClockConfig>
    {
        public Si538xLOSClockConfigList() { }

        /// <summary>
        /// Creates one config per LOS clock reported by the design metadata, in that order.
        /// </summary>
        public Si538xLOSClockConfigList(Si538xDesign design)
        {
            foreach (var clock in design.Meta.LOS_Clocks(false))
            {
                Add(new Si538xLOSClockConfig(clock));
            }
        }
        /// <summary>
        /// Adds configs for extra clocks and removes configs from the end, so the list ends with
        /// the same count as the clocks. Then each config is rebound to the clock at the same
        /// index. For example, 3 configs and 5 clocks adds 2 new configs, then rebinds all 5.
        /// </summary>
        internal void VY(Si538xDesign design)
        {
                var clocks = design.Meta.LOS_Clocks(false);
            int index = Count;

            while (index < clocks.Count)
            {
                Add(new Si538xLOSClockConfig(clocks[index]));
                index++;
            }

            while (Count > clocks.Count)
            {

                RemoveAt((Count - 1));
            }

            int i = 0;
            while (i < Count)
            {
                this[i].VY(clocks[i]);
                i++;
            }
        }

        // The LOS monitor's name when it moves to another design: resized and rebound as VY does.
        internal void Design_Replaced(Si538xDesign new_design) { VY(new_design); }
    }
}
