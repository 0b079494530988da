/*
 * Holds one PLL's settings for an Si55xx timing design: loop bandwidths, fastlock and midlock,
 * holdover, clock switch mode, PPI slope, loss-of-lock settings and ramps. Each value lives in the
 * base class's keyed property store under a static key string. The getters work out the value that
 * actually applies: fixed values override stored flags, the Anti-PTP PLLB mirrors PLLA, and the
 * holdover and PPI slope settings can be filled in automatically. Check validates the PLL against
 * the design topology and frequency plan, and Write exports it as named variables into a
 * PyCBProDictionary. The two-argument constructor wires a fresh object to its design; an
 * XML-deserialized object must then go through ChangeDesign to get its design, ID, event handler
 * and any missing child objects. Outside construction or deserialization, property changes set
 * dirty tags on the design.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Misc;
using static Com.ValmeRix.Timing.Misc.NotifyPropertyChanged;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Core.Code;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan;
using System.Numerics;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    /// <summary>
    /// Every persisted setting goes through GetPropertyValue/SetPropertyValue or SetPropertyObject
    /// with one of the static key strings below, so a key must match the name used in
    /// OnPropertyChanged and in notification calls elsewhere in this class.
    /// </summary>
    [Serializable]
    public class Si55xxPLLConfig : Si55xxNotifyPropertyChanged, IPLLConfig, IDesignCheck
    {

        #region "Constructors"

        /// <summary>
        /// This constructor is only for XML Serialization and Deserialization.
        /// Don't call this constructor from any other place.
        /// </summary>
        public Si55xxPLLConfig()
        {
            // Only the PPI and clock-switch defaults are set here, because Design is not assigned
            // yet. XmlSerializer then overwrites whatever elements the file contains, and
            // ChangeDesign later fills in any child objects that are still null.
            Ctor_Refresh_Fields();
        }


        /// <summary>
        /// This is the default constructor whenever creating instance of Si55xxPLLConfig
        /// </summary>
        /// <param name="design"></param>
        /// <param name="pll_id"></param>
        public Si55xxPLLConfig(Si55xxDesign design, Si55xxPLLID pll_id) : 
            base(design)
        {
            // Expose event FreqPlanCalculated
            Design.FreqPlanCalculated += Handle_FreqPlanCalculated;

            // ID is assigned before anything reads it, because the Is_* properties, the Bandwidth
            // getter and Device_Bandwidth (which passes this PLL to the check info) all depend on
            // it.
            ID = pll_id;
            Input_Clock_Select = new Si55xxInputClockSelect(design, this);
            Inputs = new Si55xxInputClockPLLConfigDictionary(design, this);

            Output_Divider_Enable = Si55xxOutputDividerEnableDictionary.Default();

            Frequency_LOL = new Si55xxFrequencyLOLConfig(this);
            Phase_LOL = new Si55xxPhaseLOLConfig(this);

            // Fastlock and midlock start at fixed multiples of the device default bandwidth. With
            // the 30 Hz fallback from Device_Bandwidth, fastlock becomes 2400 Hz and midlock
            // becomes 300 Hz.
            Bandwidth = Device_Bandwidth();
            Fastlock_Enable = true;
            Fastlock_Bandwidth = 80 * Bandwidth;
            Midlock_Enable = true;
            Midlock_Bandwidth = 10 * Bandwidth;

            // The ramps are created last because their constructors receive this fully populated
            // PLL. Ctor_Refresh_Fields sets PPI mode with an automatic PPI slope.
            Auto_Set_Holdover = true;
            Ctor_Refresh_Fields();
            Ctor_Refresh_Ramps();
        }
        #endregion

        #region "Definitions"

        /// <summary>
        /// ID of this PLL
        /// </summary>
        public Si55xxPLLID ID { get; set; }

        /// <summary>
        /// Upper-cased ID used as the middle part of the plan variable names, for example "PLL" +
        /// Py_ID + "_BW".
        /// </summary>
        public string Py_ID { get { return ID.ToString().ToUpper(); } }

        /// <summary>
        /// PLLR is always a VCO source, PLLA only when the topology uses a triple loop, and PLLB
        /// never.
        /// </summary>
        public bool Is_VCO_Source
        {
            get
            {
                if (ID == Si55xxPLLID.R)
                {
                    return true; // RF PLL is always VCO source
                }
                else
                {
                    return Is_Triple_Loop_PLLA;
                }
            }
        }

        public bool Is_RFPLL { get { return ID == Si55xxPLLID.R; } }

        public bool Is_Triple_Loop_PLLA 
        { 
            get 
            {
                // Reads the topology without a null check, so it needs Design to be set. The
                // Anti-PTP checks below use ?. instead and return false when Design is null.
                return Design.Config.Topology.Triple_Loop && ID == Si55xxPLLID.A;
            } 
        }

        public bool Is_Anti_PTP_PLLA 
        { 
            get 
            {
                return Design?.Config.Topology.Anti_PTP_Enable == true && ID == Si55xxPLLID.A;
            } 
        }

        public bool Is_Anti_PTP_PLLB
        {
            get
            {
                return Design?.Config.Topology.Anti_PTP_Enable == true && ID == Si55xxPLLID.B;
            }
        }

        /// <summary>
        /// The prefix is "P" + Name, then "Y" if this is a VCO source, then "_". For example, PLLR
        /// gives "PRY_", and PLLB without an alternate plan gives "PB_".
        /// </summary>
        public string Mx_Setting_Prefix
        {
            get
            {
                string txt = Is_VCO_Source ? "Y" : "";
                return "P" + Name + txt + "_";
            }
        }

        /// <summary>
        /// 1. PLLR/PLLA/PLLB
        /// 2. PLLAA/PLLBB
        /// </summary>
        public string Name
        {
            get
            {
                string pllName = ID.ToString();
                // With no alternate plan number the name is the bare ID. Number 0 gives the ID
                // followed by " Alternate Plan " with nothing after it. Any other number uses the
                // base PLL's Name followed by the number, so Alt_Plan_Base_PLL must be set
                // whenever the number is not 0.
                if (Alt_Plan_Number == null)
                {
                    return pllName;
                }
                else
                {
                    // Name
                    // -
                    string name_str = Alt_Plan_Number == 0 ? pllName : Alt_Plan_Base_PLL.Name;
                    // Number
                    // -
                    string number_str = Alt_Plan_Number == 0 ? "" : Alt_Plan_Number.ToString();
                    return name_str + " Alternate Plan " + number_str;
                }
            }
        }

        /// <summary>
        /// Both alternate-plan fields are excluded from XML, so they are null after deserialization
        /// until something assigns them.
        /// </summary>
        [XmlIgnore]
        public int? Alt_Plan_Number { get; set; } // 0 for base PLL, 1 for alt plan A, and 2 for alt plan B.

        [XmlIgnore]
        public Si55xxPLLConfig Alt_Plan_Base_PLL { get; set; } // This is to refer the base PLL from Alt plan PLL line under alt plan mode to prevent from losing reference.

        /// <summary>
        /// Appears in GUI.
        /// 1. PLLR/PLLA/PLLB
        /// 2. PLLA Alternate, PLLB Alternate
        /// 3. PLLAA/PLLBB
        /// </summary>
        public string User_Name
        {
            get
            {
                // Without an alternate plan this uses the ID's Description(). Otherwise it
                // prefixes "PLL" to a name, for example "PLLA Alternate Plan 1" for plan 1 on a
                // base PLL A that has no plan number of its own.
                string pllName = Alt_Plan_Number == null ? ID.Description() : ("PLL" + (Alt_Plan_Number == 0 ? Name : Alt_Plan_Base_PLL.Name) + " Alternate Plan " + (Alt_Plan_Number == 0 ? "" : Alt_Plan_Number.ToString()));
                return pllName;
            }
        }

        #endregion

        #region "[Field] Input_Clock_Select"
        /// <summary>
        /// Store key for the input clock selection object. It is also passed as the property name
        /// in change notifications.
        /// </summary>
        public static readonly string Input_Clock_Select_Key = "Input_Clock_Select";
        public Si55xxInputClockSelect Input_Clock_Select
        {
            get
            {
                return GetPropertyValue<Si55xxInputClockSelect>(Input_Clock_Select_Key);
            }
            set
            {
                SetPropertyObject(Input_Clock_Select_Key, value);
            }
        }
        #endregion

        #region "[Field] Bandwidth"
        public static readonly string Bandwith_Key = "Bandwidth";
        /// <summary>
        /// This attribute fixes the XML element name separately from the property name, so renaming
        /// the property does not change the saved format.
        /// </summary>
        [XmlElement("Bandwith")] // Wrong spelling :(
        public double Bandwidth
        {
            get
            {
                // In Anti-PTP mode PLLB always reports PLLA's bandwidth. The setter still writes
                // PLLB's own slot, but that value is ignored for as long as Anti-PTP applies. The
                // other mirrored properties follow the same rule.
                if (Is_Anti_PTP_PLLB)
                {
                    return Design.Config.PLLs[Si55xxPLLID.A].Bandwidth; // Sync with PLLA
                }
                return GetPropertyValue<double>(Bandwith_Key);
            }
            set
            {
                SetPropertyValue(Bandwith_Key, value);
            }
        }

        public HertzRangeDouble Bandwidth_Range
        {
            get
            {
                // Without bandwidth check info the range falls back to 0–4000 Hz. Otherwise PLLR
                // uses the check info's R range, and every other PLL gets a range computed for
                // this PLL by Other_Range.
                Si55xxBandwidthCheckInfo info = Design.Meta.Bandwidth_Check_Info();

                if (info == null) return new HertzRangeDouble(0, 4000);

                if (!Is_RFPLL) return info.Other_Range(this);

                return info.R_Range;
            }
        }

        public static readonly string Bandwidth_Actual_Key = "Bandwidth_Actual";
        /// <summary>
        /// This value is also kept out of collection notifications by
        /// Resend_NotifyPropertyChanged_To_Collection, which keeps it read-only on the UI.
        /// </summary>
        [NotifyPropertyChangedIgnore] // It's output, not for user input. Instead user input goes to Bandwith.
        public double Bandwidth_Actual
        {
            get
            {
                if (Is_Anti_PTP_PLLB)
                {
                    return Design.Config.PLLs[Si55xxPLLID.A].Bandwidth_Actual; // Sync with PLLA
                }
                return GetPropertyValue<double>(Bandwidth_Actual_Key);
            }
            set
            {
                SetPropertyValue(Bandwidth_Actual_Key, value);
            }
        }
        #endregion

        #region "[Field] Fastlock"
        public static readonly string Fastlock_Enable_Key = "Fastlock_Enable";
        public bool Fastlock_Enable
        {
            get
            {
                // A non-null fixed value always wins over the stored flag, so setting this
                // property has no visible effect while the fixed value applies.
                FixedValue<bool> fixed_value = Fastlock_Enable_Fixed_Value;

                if (fixed_value != null) return fixed_value.Value;

                return GetPropertyValue<bool>(Fastlock_Enable_Key);
            }
            set
            {
                SetPropertyValue(Fastlock_Enable_Key, value);
            }
        }

        /// <summary>
        /// If value isn't null, Fastlock_Enable is ignored and this value is used instead.
        /// </summary>
        public FixedValue<bool> Fastlock_Enable_Fixed_Value
        {
            get
            {
                // Passes two condition, value and text groups to FixedValues.First, with the
                // Anti-PTP PLLA case ahead of the PPS-input case. A null result means the stored
                // flag applies.
                return FixedValues.First<bool>(Is_Anti_PTP_PLLA, true, "Dev_Kit_Anti_PTP_PLLAB_Fastlock_Enable_Workaround_ID", Has_PPS_Input, true, "Dev_Kit_Anti_PTP_PLLAB_Fastlock_Enable_Workaround_Mode_ID");
            }
        }

        public static readonly string Fastlock_Bandwidth_Key = "Fastlock_Bandwidth";
        public double Fastlock_Bandwidth
        {
            get
            {
                if (Is_Anti_PTP_PLLB)
                {
                    return Design.Config.PLLs[Si55xxPLLID.A].Fastlock_Bandwidth; // Sync with PLLA
                }
                return GetPropertyValue<double>(Fastlock_Bandwidth_Key);
            }
            set
            {
                SetPropertyValue(Fastlock_Bandwidth_Key, value);
            }
        }

        public static readonly string Fastlock_Bandwidth_Actual_Key = "Fastlock_Bandwidth_Actual";
        [NotifyPropertyChangedIgnore] // It's output, not for user input. Instead user input goes to Fastlock_Bandwith.
        public double Fastlock_Bandwidth_Actual
        {
            get
            {
                if (Is_Anti_PTP_PLLB)
                {
                    return Design.Config.PLLs[Si55xxPLLID.A].Fastlock_Bandwidth_Actual; // Sync with PLLA
                }
                return GetPropertyValue<double>(Fastlock_Bandwidth_Actual_Key);
            }
            set
            {
                SetPropertyValue(Fastlock_Bandwidth_Actual_Key, value);
            }
        }


        public HertzRangeDouble Fastlock_Bandwidth_Range
        {
            get
            {
                // The range's minimum is the main bandwidth, capped at the range maximum. For
                // example, a 0–4000 Hz range with a 30 Hz bandwidth gives 30–4000 Hz, and a 5000
                // Hz bandwidth collapses it to 4000–4000 Hz.
                return new HertzRangeDouble(Math.Min(Bandwidth_Range.Max, Bandwidth), Bandwidth_Range.Max);
            }
        }

        #endregion

        #region "[Field] Midlock"
        public static readonly string Midlock_Enable_Key = "Midlock_Enable";
        public bool Midlock_Enable
        {
            get
            {
                FixedValue<bool> val = Midlock_Enable_Fixed_Value;

                if (val != null) return val.Value;
                
                // Default
                return GetPropertyValue<bool>(Midlock_Enable_Key);
            }
            set
            {
                SetPropertyValue(Midlock_Enable_Key, value);
            }
        }

        /// <summary>
        /// If value isn't null, Midlock_Enable is ignored and this value is used instead.
        /// </summary>
        public FixedValue<bool> Midlock_Enable_Fixed_Value
        {
            get
            {
                // I. Fixed value under some conditions
                // a. Anti-PTP over PLLA
                return FixedValues.First<bool>(Is_Anti_PTP_PLLA, false, "Rev_D2_B_Anti_PTP_PLLA_Disable_Midlock_Enable_ID", Has_PPS_Input, true, "Rev_D2_B_workaround_Anti_PTP_Clock_and_PPS_ID");
            }
        }

        public static readonly string Midlock_Bandwidth_Key = "Midlock_Bandwidth";
        public double Midlock_Bandwidth
        {
            get
            {
                if (Is_Anti_PTP_PLLB)
                {
                    return Design.Config.PLLs[Si55xxPLLID.A].Midlock_Bandwidth; // Sync with PLLA
                }
                return GetPropertyValue<double>(Midlock_Bandwidth_Key);
            }
            set
            {
                SetPropertyValue(Midlock_Bandwidth_Key, value);
            }
        }

        public static readonly string Midlock_Bandwidth_Actual_Key = "Midlock_Bandwidth_Actual";
        [NotifyPropertyChangedIgnore] // It's output, not for user input. Instead user input goes to Midlock_Bandwidth.
        public double Midlock_Bandwidth_Actual
        {
            get
            {
                if (Is_Anti_PTP_PLLB)
                {
                    return Design.Config.PLLs[Si55xxPLLID.A].Midlock_Bandwidth_Actual; // Sync with PLLA
                }
                return GetPropertyValue<double>(Midlock_Bandwidth_Actual_Key);
            }
            set
            {
                SetPropertyValue(Midlock_Bandwidth_Actual_Key, value);
            }
        }

        public HertzRangeDouble Midlock_Bandwidth_Range
        {
            get
            {
                // PLLx output for Si5517, purpose of Midlock, just identical to Fastlock.
                return Fastlock_Bandwidth_Range;
            }
        }
        #endregion

        #region "[Field] Holdover"
        public static readonly string Auto_Set_Holdover_Key = "Auto_Set_Holdover";
        public bool Auto_Set_Holdover
        {
            get
            {
                if (Is_Anti_PTP_PLLB)
                {
                    return Design.Config.PLLs[Si55xxPLLID.A].Auto_Set_Holdover; // Sync with PLLA
                }
                return GetPropertyValue<bool>(Auto_Set_Holdover_Key);
            }
            set
            {
                // The holdover average and delay getters read this flag, so both are re-notified
                // after a change. The notifications are skipped while Design is null or still
                // being constructed or deserialized.
                bool oldValue = SetPropertyValue(Auto_Set_Holdover_Key, value);

                if (Design?.Is_Constructing_Or_Deserializing == false)
                {
                    // Refresh UI
                    OnPropertyChanged(Holdover_Average_Key);
                    OnPropertyChanged(Holdover_Delay_Key);
                }
            }
        }

        public static readonly string Holdover_Average_Key = "Holdover_Average";
        public double Holdover_Average
        {
            get
            {
                if (Is_Anti_PTP_PLLB)
                {
                    return Design.Config.PLLs[Si55xxPLLID.A].Holdover_Average; // Sync with PLLA
                }
                // Auto mode picks the averaging time from the lowest assigned input frequency: 200
                // at or below 0.5 Hz, 100 at or below 1 Hz, and 9 above that. When Min_Fin is NaN
                // (no inputs), both comparisons are false and the result is 9.
                if (Auto_Set_Holdover)
                {
                    // Reference Si5517 BCL for auto holdover tuning
                    if (Min_Fin <= 0.5)
                    {
                        return 200;
                    }
                    else if (Min_Fin <= 1)
                    {
                        return 100;
                    }
                    else
                    {
                        return 9;
                    }
                }
                return GetPropertyValue<double>(Holdover_Average_Key);
            }
            set
            {
                SetPropertyValue(Holdover_Average_Key, value);
            }
        }

        public double Holdover_Average_Actual
        {
            get
            {
                // Reads the plan-computed value, scaled by the same 1e6 factor that Write applies.
                // It is NaN when the plan or variable cannot be read.
                string name = "PLL" + Py_ID + "_HOLD_AVG";
                return Get_Var_Double(name);
            }
        }

        public RangeDouble Holdover_Average_Range
        {
            get
            {
                double min, max;

                // Plan limits are divided by 1e6 to match Write's scaling and rounded to 3
                // significant digits. Any exception, such as a plan not yet calculated, leaves the
                // range unbounded.
                try
                {
                    min = Design.Plan.Py.Get_Var_Double("PLL" + Py_ID + "_HOLD_AVG_MIN") / 1e6;
                    max = Design.Plan.Py.Get_Var_Double("PLL" + Py_ID + "_HOLD_AVG_MAX") / 1e6;
                    min = min.Round_To_Sig_Digit(3);
                    max = max.Round_To_Sig_Digit(3);
                }
                catch
                {
                    min = double.NegativeInfinity;
                    max = double.PositiveInfinity;
                }

                return Make_Range(min, max);
            }
        }

        public static readonly string Holdover_Delay_Key = "Holdover_Delay";
        public double Holdover_Delay
        {
            get
            {
                if (Is_Anti_PTP_PLLB)
                {
                    return Design.Config.PLLs[Si55xxPLLID.A].Holdover_Delay; // Sync with PLLA
                }
                if (Auto_Set_Holdover)
                {
                    // Reference Si5517 BCL for auto holdover tuning
                    if (Min_Fin <= 0.5)
                    {
                        return 40;
                    }
                    else if (Min_Fin <= 1)
                    {
                        return 20;
                    }
                    else
                    {
                        return 2;
                    }
                }
                return GetPropertyValue<double>(Holdover_Delay_Key);
            }
            set
            {
                SetPropertyValue(Holdover_Delay_Key, value);
            }
        }

        public double Holdover_Delay_Actual
        {
            get
            {
                string name = "PLL" + Py_ID + "_HOLDMAXCNT";
                return Get_Var_Double(name);
            }
        }

        public RangeDouble Holdover_Delay_Range
        {
            get
            {
                double min, max;

                try
                {
                    min = Design.Plan.Py.Get_Var_Double("PLL" + Py_ID + "_HOLDMAXCNT_MIN") / 1e6;
                    max = Design.Plan.Py.Get_Var_Double("PLL" + Py_ID + "_HOLDMAXCNT_MAX") / 1e6;
                    // The delay may not exceed the averaging time. For example, a plan maximum of
                    // 100 with an average of 9 gives a maximum of 9.
                    max = Math.Min(max, Holdover_Average);
                    min = min.Round_To_Sig_Digit(3);
                    max = max.Round_To_Sig_Digit(3);
                }
                catch
                {
                    min = double.NegativeInfinity;
                    max = double.PositiveInfinity;
                }

                return Make_Range(min, max);
            }
        }
        #endregion

        #region "[Field] Ramps"
        public static readonly string Ramp_Initial_Lock_Key = "Ramp_Initial_Lock";
        /// <summary>
        /// The three ramp objects are treated as a group: Ctor_Refresh_Ramps creates them together,
        /// and ChangeDesign either recreates all three or re-initializes all three.
        /// </summary>
        public Si55xxPLLInitialLockRampConfig Ramp_Initial_Lock { get { return GetPropertyValue<Si55xxPLLInitialLockRampConfig>(Ramp_Initial_Lock_Key); } set { SetPropertyObject(Ramp_Initial_Lock_Key, value); } }

        public static readonly string Ramp_Switching_Key = "Ramp_Switching";
        public Si55xxPLLSwitchingRampConfig Ramp_Switching { get { return GetPropertyValue<Si55xxPLLSwitchingRampConfig>(Ramp_Switching_Key); } set { SetPropertyObject(Ramp_Switching_Key, value); } }

        public static readonly string Ramp_Holdover_Exit_Key = "Ramp_Holdover_Exit";
        public Si55xxPLLHoldoverExitRampConfig Ramp_Holdover_Exit { get { return GetPropertyValue<Si55xxPLLHoldoverExitRampConfig>(Ramp_Holdover_Exit_Key); } set { SetPropertyObject(Ramp_Holdover_Exit_Key, value); } }

        #endregion

        #region "[Field] Inputs"

        public bool Is_Valid
        {
            get
            {
                // Runs a full Check with incomplete entries counted, so every read repeats the
                // whole validation.
                return Check(false).Num_Errors == 0;
            }
        }
        /// <summary>
        /// Always true. Together with Enabled it gates the early exits in Check and Write and the
        /// assignability answers.
        /// </summary>
        public bool Is_Available { get { return true; } }

        public bool Has_PPS_Input
        {
            get
            {
                // ZDB inputs are excluded here. ZDB_Input and Min_Fin include them, so the answers
                // can differ when a ZDB input is assigned.
                return Assigned_Inputs(false).Any(x => x.Is_PPS);
            }
        }

        public bool Has_1PPS_Input
        {
            get
            {
                // Exact comparisons against 1 and 0.5 identify 1 Hz and 0.5 Hz inputs among the
                // non-ZDB assigned inputs.
                return Assigned_Inputs(false).Any(x => x.Frequency == 1);
            }
        }

        public bool Has_PP2S_Input
        {
            get
            {
                return Assigned_Inputs(false).Any(x => x.Frequency == 0.5);
            }
        }

        public bool Is_Hitless_Switching_Used
        {
            get
            {
                // Both hitless-switching properties are constant true.
                return true; // Avoid implicit requirement for Si5510 that we need to set Hitless_Switching_Enable to all
            }
        }
        public bool Supports_Hitless_Switching
        {
            get
            {
                return true; // Avoid implicit requirement for Si5510 that we need to set Hitless_Switching_Enable to all
            }
        }

        public static readonly string Inputs_Key = "Inputs";
        public Si55xxInputClockPLLConfigDictionary Inputs
        {
            get
            {
                return GetPropertyValue<Si55xxInputClockPLLConfigDictionary>(Inputs_Key);
            }
            set
            {
                SetPropertyObject(Inputs_Key, value);
            }
        }

        public static readonly string Output_Divider_Enable_Key = "Output_Divider_Enable";
        public Si55xxOutputDividerEnableDictionary Output_Divider_Enable
        {
            get
            {
                return GetPropertyValue<Si55xxOutputDividerEnableDictionary>(Output_Divider_Enable_Key);
            }
            set
            {
                SetPropertyObject(Output_Divider_Enable_Key, value);
            }
        }

        /// <summary>
        /// The free-running Anti-PTP PLLB counts as enabled even with no inputs. Any other PLL is
        /// enabled only when Inputs.Num_Assigned(true) is above zero.
        /// </summary>
        public bool Is_Free_Run { get { return Is_Anti_PTP_PLLB; } }

        public bool Enabled // Atleast 1 input channel is enabled
        {
            get
            {
                if (Is_Free_Run)
                {
                    return true;
                }
                return Inputs.Num_Assigned(true) > 0;
            }
        }

        public Si55xxNxDividerLocation Nx_Divider_Location
        {
            get
            {
                // For PLLA and PLLB, the design metadata looks up the location from the PLL's
                // standard output divider.
                if (ID == Si55xxPLLID.R) return Si55xxNxDividerLocation.Unused; // PLLR doesn't support Nx divider, Q divider for Si5340.

                return Design.Meta.Output_Divider_Location(Standard_Output_Divider);
            }
        }
        public Si55xxOutputDividerID Standard_Output_Divider
        {
            get
            {
                // Any ID other than R, A or B throws, and that includes Nx_Divider_Location, which
                // calls this for non-R PLLs.
                switch (ID)
                {
                    case Si55xxPLLID.R: return Si55xxOutputDividerID.Q_Div;
                    case Si55xxPLLID.A: return Si55xxOutputDividerID.ID_A;
                    case Si55xxPLLID.B: return Si55xxOutputDividerID.ID_B;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Include ZDB input.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Si55xxInputConfig> Assigned_Inputs(bool include_zdb)
        {
            // The flag is passed straight to Inputs.Used_Clocks. Callers pass true to include ZDB
            // inputs and false to leave them out.
            return Inputs.Used_Clocks(include_zdb);
        }

        public IEnumerable<Si55xxInputConfig> Assigned_HSW_Capable_Inputs
        {
            get
            {
                return Assigned_Inputs(true).Where(x => x.Supports_HSW);
            }
        }

        /// <summary>
        /// Include ZDB output.
        /// </summary>
        /// <param name="include_zdb"></param>
        /// <returns></returns>
        public IEnumerable<Si55xxOutputConfig> Assigned_Outputs(bool include_zdb)
        {
            // Outputs are resolved by the design metadata from this PLL's ID, not stored on the
            // PLL.
            return Design.Meta.Assigned_Outputs(ID, include_zdb);
        }

        #endregion

        #region "ZDB"
        /// <summary>
        /// ZDB mode is derived, not stored: it is on when any assigned input, with ZDB inputs
        /// included, is marked as ZDB. ZDB_Input and ZDB_Output each take the first match.
        /// </summary>
        public bool Is_ZDB { get { return ZDB_Input != null; } }

        public Si55xxInputConfig ZDB_Input
        {
            get
            {
                return Assigned_Inputs(true).FirstOrDefault(x => x.Is_ZDB);
            }
        }

        public Si55xxOutputConfig ZDB_Output
        {
            get
            {
                return Assigned_Outputs(true).FirstOrDefault(x => x.Is_ZDB);
            }
        }

        #endregion

        #region "[Field] Frequency LOL"
        public static readonly string Frequency_LOL_Key = "Frequency_LOL";
        public Si55xxFrequencyLOLConfig Frequency_LOL
        {
            get
            {
                return GetPropertyValue<Si55xxFrequencyLOLConfig>(Frequency_LOL_Key);
            }
            set
            {
                SetPropertyObject(Frequency_LOL_Key, value);
            }
        }
        #endregion

        #region "[Field] Phase LOL"
        public static readonly string Phase_LOL_Key = "Phase_LOL";
        public Si55xxPhaseLOLConfig Phase_LOL
        {
            get
            {
                return GetPropertyValue<Si55xxPhaseLOLConfig>(Phase_LOL_Key);
            }
            set
            {
                SetPropertyObject(Phase_LOL_Key, value);
            }
        }
        #endregion

        #region "[Field] Clock_Switch_Mode"

        public static readonly string Clock_Switch_Mode_Key = "Clock_Switch_Mode";
        public Si55xxClockSwitchMode Clock_Switch_Mode
        {
            get
            {
                // As with fastlock, a fixed value masks the stored mode, so Write and
                // Supports_PPI_Slope always see the effective mode.
                var val = Clock_Switch_Mode_Fixed_Value;

                if (val != null) return val.Value;

                return GetPropertyValue<Si55xxClockSwitchMode>(Clock_Switch_Mode_Key);
            }
            set
            {
                SetPropertyValue(Clock_Switch_Mode_Key, value);
            }
        }

        /// <summary>
        /// If value isn't null, Clock_Switch_Mode is ignored and this value is used instead.
        /// </summary>
        public FixedValue<Si55xxClockSwitchMode> Clock_Switch_Mode_Fixed_Value
        {
            get
            {
                // I. Fixed value under some conditions
                // a. Triple loop topology

                if (ID == Si55xxPLLID.R)
                {
                    if (Design.Config.Topology.Triple_Loop)
                    {
                        return new FixedValue<Si55xxClockSwitchMode>(Si55xxClockSwitchMode.PhaseBuildout, "Tripe-Loop is enabled on " + Design.Config.Topology.Triple_Loop_Label + " so that PLLA phase buildout is forced.");
                    }
                }
                // b. External ZDB
                if (Is_ZDB)
                {
                    return new FixedValue<Si55xxClockSwitchMode>(Si55xxClockSwitchMode.PhasePullIn, "ZDB mode is enabled on " + User_Name + " so that clock switch mode is forced to PPI mode.");
                }
                // c. When SYNC present
                if (Assigned_Inputs(true).Any(x => x.Frequency <= 8000))
                {
                    return new FixedValue<Si55xxClockSwitchMode>(Si55xxClockSwitchMode.PhasePullIn, "SYNC is used on " + User_Name + " so that clock switch mode is forced to PPI."); // Reason: Under PBO mode, Sync cannot adjust phase
                }


                return null;
            }
        }

        /// <summary>
        /// Follows the effective clock switch mode, so a forced PhasePullIn also enables the PPI
        /// slope check and export.
        /// </summary>
        public bool Supports_PPI_Slope { get { return Clock_Switch_Mode == Si55xxClockSwitchMode.PhasePullIn; } }

        public static readonly string PPI_Slope_Key = "PPI_Slope";
        public double PPI_Slope
        {
            get
            {
                // In auto mode the stored value is ignored and Min_PPI_Slope is returned. With the
                // default range of 1e-9 to 1e-3 that is 1e-8.
                if (Auto_Set_PPI_Slope)
                {
                    return Min_PPI_Slope();
                }
                return GetPropertyValue<double>(PPI_Slope_Key);
            }
            set
            {
                SetPropertyValue(PPI_Slope_Key, value);
            }
        }

        public static readonly string Auto_Set_PPI_Slope_Key = "Auto_Set_PPI_Slope";
        public bool Auto_Set_PPI_Slope
        {
            get
            {
                return GetPropertyValue<bool>(Auto_Set_PPI_Slope_Key);
            }
            set
            {
                // Side effects run only on a real change outside construction or deserialization.
                // Switching to manual copies the current auto value into the stored slope, so the
                // field does not jump back to an old stored value such as the 1e-6 default.
                // PPI_Slope is re-notified because its getter depends on this flag.
                bool changed = SetPropertyValue(Auto_Set_PPI_Slope_Key, value);
                if (changed && Design?.Is_Constructing_Or_Deserializing == false)
                {
                    if (value == false)
                    {
                        // When user click on checkbox to uncheck this mode (i.e. from auto to manual mode), PPI_Slope will be filled with default auto value so user doesn't need to input it right away.
                        PPI_Slope = Min_PPI_Slope();
                    }

                    OnPropertyChanged(PPI_Slope_Key);
                }
            }
        }

        public RationalFraction Fpfd
        {
            get
            {
                // Returns null when there is no plan or the plan has no Fpfd table yet.
                Si55xxFreqPlan plan = Design.Plan;

                if (plan == null) return null;

                return plan.Fpfd?[ID];
            }
        }

        #endregion

        #region "Methods"
        /// <summary>
        /// Different PLLs are affected by separate switches (SW)
        /// Based on this info, we can align the behavior for LOLs, divider tuning availaility (if N/D divider doesn't belong to the PLL), ppi_slope (part of Json output file)
        /// etc..
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        public bool Is_Feature_Available(Si55xxPLLFeature feature)
        {
            // Anti-PTP PLLB loses input assignment, PLL configuration and frequency LOL, but keeps
            // phase LOL because it always counts as enabled. A disabled PLL loses everything
            // except input assignment. Any feature not listed is available.
            switch (feature)
            {
                case Si55xxPLLFeature.InputClockAssignment:
                    {
                        return !Is_Anti_PTP_PLLB;
                    }
                case Si55xxPLLFeature.PLLConfigure:
                    {
                        return Enabled && !Is_Anti_PTP_PLLB;
                    }
                case Si55xxPLLFeature.FrequencyLOL:
                    {
                        if (Enabled == false) return false;
                        return !Is_Anti_PTP_PLLB;
                    }
                case Si55xxPLLFeature.PhaseLOL:
                    {
                        return Enabled;
                    }
                default: return true;
            }
        }

        /// <summary>
        /// A non-empty reason is returned only in the case where InputClockAssignment is reported
        /// unavailable.
        /// </summary>
        public string Reason_Input_Clock_Assignment_Disabled()
        {
            if (Is_Anti_PTP_PLLB)
            {
                return "This option sinchronized with PLLA and it's disabled under Anti-PTP mode.";
            }
            return "";
        }

        /// <summary>
        /// Depending on design, some inputs can't be assigned to certain PLLs at all
        /// </summary>
        /// <param name="clock_i"></param>
        /// <returns></returns>
        public bool Is_Assignable_To_Input(int clock_i)
        {
            // The clock index is not consulted; both assignability checks just return
            // Is_Available, which is always true.
            return Is_Available;
        }

        /// <summary>
        /// Depending on design, some outputs can't be assigned to certain PLLs at all.
        /// </summary>
        /// <param name="clock_i"></param>
        /// <returns></returns>
        public bool Is_Assignable_To_Output(int clock_i)
        {
            return Is_Available;
        }

        /// <summary>
        /// The child objects are always checked first, so their issues appear even for a disabled
        /// PLL. PLL-level rules apply only when the PLL is available and enabled.
        /// </summary>
        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult retval = new DesignCheckResult();

            retval.Add(ignore_incomplete_data_entry, Input_Clock_Select, Frequency_LOL, Phase_LOL, Ramp_Initial_Lock, Ramp_Holdover_Exit, Ramp_Switching);

            if (!Is_Available || !Enabled)
            {
                return retval;
            }

            // Bandwidth vs limit, auto-ajust etc ...

            Check_Bandwidth(retval, "Bandwidth", Bandwidth, Bandwidth_Range);

            Si55xxBandwidthCheckInfo bw_info = Design.Meta.Bandwidth_Check_Info();

            if (ID != Si55xxPLLID.R && bw_info != null)
            {
                // In the 10x mode, a warning is raised when this PLL's bandwidth lies strictly
                // between R/10 and R*10. For example, with PLLR at 100 Hz, 50 Hz warns while 5 Hz
                // or 2000 Hz does not. In the other mode, a warning is raised when PLLR is below
                // ten times this bandwidth: a 30 Hz PLL wants PLLR at 300 Hz or more.
                if (bw_info.Bandwidth_Ratio_Check_Mode == Si55xxBandwidthCheckInfo.BandwidthRatioCheckMode.R_10x_Higher_Or_Lower_Than_Others)
                {
                    double R_bw = Design.Config.PLLs[Si55xxPLLID.R].Bandwidth / 10;
                    double R_bw_10x = Design.Config.PLLs[Si55xxPLLID.R].Bandwidth * 10;
                    if (Bandwidth > R_bw && Bandwidth < R_bw_10x)
                    {
                        retval.Add_Warning(PlanCalc.Notspecified, User_Name + " PLL" + User_Name + " bandwidth is recommended to be at least 10x higher/lower than PLLR bandwidth (" + Sig_Digits.Format(R_bw_10x, 2) + " Hz or " + Sig_Digits.Format(R_bw, 2) + " Hz).");
                    }
                }
                else
                {
                    double R_bw = Design.Config.PLLs[Si55xxPLLID.R].Bandwidth;
                    double A_bw_recommend = Bandwidth * 10;
                    if (R_bw < A_bw_recommend)
                    {
                        DesignCheckIssue issue = retval.Add_Warning(PlanCalc.Notspecified, "BW_Ratio_Check_R_A_Other_Recommended_Msg");
                    }
                }
            }

            // Distinct frequencies are taken over all assigned inputs, ZDB included. With a PPS
            // input present, a 1 Hz input next to a 10 MHz input gives two distinct values, which
            // is an error.
            var fin_frequency_set = Assigned_Inputs(true).Select(x => x.Frequency).Distinct();
            if (Has_PPS_Input)
            {
                if (fin_frequency_set.Count() > 1)
                {
                    retval.Add_Error(PlanCalc.Calculated, "When PPS is used, this device corelates all the inputs with PPS, which means that there are only 1 valid frequency can be entered for all inputs in " + User_Name + ".");
                }
            }

            // The range is built on every check, but it is enforced only when the effective mode
            // is PhasePullIn.
            RangeDouble range = PPI_Slope_Range();
            if (Supports_PPI_Slope && !range.Check(PPI_Slope))
            {
                retval.Add_Error(PlanCalc.Calculated, User_Name + " PPI Slope is required within " + PPI_Slope.Format() + "/s out of range (" + range.Min.Format() + "/s to " + range.Max.Format());
            }

            // Information, no errors
            // -
            if (ID == Si55xxPLLID.R)
            {
                if (Design.Config.Topology.Triple_Loop)
                {
                    if (Clock_Switch_Mode == Si55xxClockSwitchMode.PhasePullIn)
                    {
                        retval.Add_Warning(PlanCalc.Notspecified, "Please note that using triple loop with PhaseBuildout is recommended.");
                    }
                }
            }

            // Incompatible mode, error !!!!!
            // - User must tick Triple loop OFF in Top level - Configuration tab, to get these mode work.
            // -
            if (ID == Si55xxPLLID.R)
            {
                if (Design.Config.Topology.Triple_Loop)
                {
                    if (Is_ZDB)
                    {
                        retval.Add_Error(PlanCalc.Calculated, "Only PP1S input can be used for PLLA ZDB mode, please disable Triple Loop in order to use PLLA when using " + Design.Config.Topology.Triple_Loop_Label.ToLower());
                    }
                }
            }
            // Under Anti-PTP, PLLA must not use ZDB.
            if (ID == Si55xxPLLID.A)
            {
                if (Design.Config.Topology.Anti_PTP_Enable)
                {
                    if (Is_ZDB)
                    {
                        retval.Add_Error(PlanCalc.Calculated, "ZDB must be unchecked when using Anti-PTP");
                    }
                }
            }

            // Excepted behavior, error !!!!!
            // -
            if (ID == Si55xxPLLID.A)
            {
                // Under Anti-PTP, any non-ZDB PPS input on PLLA is reported as an error.
                if (Design.Config.Topology.Anti_PTP_Enable)
                {
                    if (Has_PPS_Input)
                    {
                        DesignCheckIssue issue = retval.Add_Error(PlanCalc.Calculated, "2nd PhaseBuildout LOS window has no effect under Anti-PTP mode");
                    }
                }
            }

            // With a PPS reference, the effective fastlock and midlock flags, fixed values
            // included, must both be on, or a warning is added.
            if (Has_PPS_Input)
            {
                if (!Fastlock_Enable || !Midlock_Enable)
                {

                    retval.Add_Warning(PlanCalc.Notspecified, User_Name + " " + "PLL must have both Fastlock and Midlock enabled in order to guarantee phase mismatch operation in practice under PPS reference.");
                }
            }

            return retval;
        }

        /// <summary>
        /// When no decimal places are given, rates below 100 get one decimal and larger rates get
        /// none. For example, 12.34 is formatted with 1 place, and 250 becomes "250/s".
        /// </summary>
        public static string Format_Ramp_Rate(double rate, int? decimal_places = null)
        {
            if (decimal_places == null)
            {
                decimal_places = rate < 100 ? 1 : 0;
            }
            return rate.Format(decimal_places.Value) + "/s";
        }

        public void Write(PyCBProDictionary vars)
        {
            // A disabled or unavailable PLL writes nothing. The ZDB variable names use ID through
            // string.Format, while most other names use Py_ID.
            if (!Is_Available || !Enabled) return;

            if (ZDB_Input != null)
            {
                vars.Set(string.Format("CLK_SEL_A{0}_ZERO", ID), ZDB_Input.Channel);
            }
            if (ZDB_Output != null)
            {
                vars.Set(string.Format("DA{0}_SRC", ID), ZDB_Output.Index);
            }

            // The Anti-PTP PLLB skips the settings it mirrors from PLLA. It still writes its
            // switch mode, PPI slope, extended range, LOL and ramps.
            if (!Is_Anti_PTP_PLLB)
            {
                Input_Clock_Select.Write(vars);

                vars.Set("PLL" + Py_ID + "_BW", Bandwidth);
                vars.Set_Bit(string.Format("PLL{0}_FASTLOCK_EN", ID), Fastlock_Enable);
                if (Fastlock_Enable)
                {
                    vars.Set("PLL" + Py_ID + "_FASTLOCK_BW", Fastlock_Bandwidth);
                }
                vars.Set_Bit(string.Format("PLL{0}_MIDLOCK_EN", ID), Midlock_Enable);
                if (Midlock_Enable)
                {
                    vars.Set("PLL" + Py_ID + "_MIDLOCK_BW", Midlock_Bandwidth);
                }
                // Holdover times are scaled by 1e6 on the way out, which Holdover_*_Actual and the
                // range getters reverse; an average of 9 is written as 9e6. Holdover enable is
                // always set here.
                vars.Set("PLL" + Py_ID + "_HOLD_AVG", Holdover_Average * 1e6);
                vars.Set("PLL" + Py_ID + "_HOLDMAXCNT", Holdover_Delay * 1e6);
                vars.Set_Bit(string.Format("PLL{0}_HOLDEN", ID), true);
            }
            // The bit is set only when the effective mode is PhaseBuildout.
            vars.Set_Bit("PLL" + Py_ID + "_SSNSMODE", Clock_Switch_Mode == Si55xxClockSwitchMode.PhaseBuildout);

            if (Supports_PPI_Slope)
            {
                // Written with the same 1e6 scaling, so a slope of 1e-8 becomes 0.01.
                vars.Set("PLL" + Py_ID + "_SS_THRSH", PPI_Slope * 1e6);
            }

            var output_divider_ids = new List<string>();

            // Collects only the enabled output dividers that the metadata reports as cascaded Nx
            // dividers for this PLL. The variable is written, space-joined, only when at least one
            // qualifies.
            foreach (var kv in Output_Divider_Enable)
            {
                Si55xxOutputDividerID div_id; bool enabled;
                kv.Deconstruct(out div_id, out enabled);

                if (enabled)
                {
                    if (Design.Meta.Is_Cascaded_Nx(ID, div_id))
                    {
                        output_divider_ids.Add(div_id.Py_Output_Divider_String());
                    }
                }
            }

            if (output_divider_ids.Any())
            {
                vars.Set("PLL" + Py_ID + "_EXTNDRANGE", output_divider_ids.CBPJoin(" "));
            }
            // The child objects write their own variables last: loss-of-lock settings first, then
            // the three ramps.
            Frequency_LOL.Write(vars);
            Phase_LOL.Write(vars);

            Ramp_Initial_Lock.Write(vars);
            Ramp_Switching.Write(vars);
            Ramp_Holdover_Exit.Write(vars);
        }

        public RangeDouble PPI_Slope_Range()
        {
            // Used when the plan has no limits, and also as the fallback for an inverted range.
            double default_min_pll_ppi = 1e-9;
            double default_max_pll_ppi = 1e-3;

            var plan_min = Plan_Var_Or_Default("PLL" + Py_ID + "_SS_THRSH_MIN", default_min_pll_ppi);
            var plan_max = Plan_Var_Or_Default("PLL" + Py_ID + "_SS_THRSH_MAX", default_max_pll_ppi);

            // If the plan limits are inverted (maximum below minimum), both are replaced by the
            // defaults, so the returned range is never inverted.
            if (plan_max < plan_min)
            {
                // When plan is not calculated yet, but design check is happened, avoid assert exception for auto setting PPI_Slope.
                plan_min = default_min_pll_ppi;
                plan_max = default_max_pll_ppi;
            }

            return new RangeDouble(plan_min, plan_max);
        }

        public string PPI_Slope_Range_String()
        {
            RangeDouble range = PPI_Slope_Range();
            // A range that collapses to one value is shown once instead of as "x - x".
            if (range.Min == range.Max)
            {
                return FixBraces(range.Min) + "/s";
            }
            return FixBraces(range.Min) + " - " + FixBraces(range.Max) + "/s";
        }

        #endregion

        #region Private Event Handlers

        /// <summary>
        /// Subscribed in both the constructor and ChangeDesign. When a new plan arrives, values
        /// derived from the plan need a UI refresh.
        /// </summary>
        void Handle_FreqPlanCalculated(object sender, EventArgs e)
        {
            // It's going to use Design to retrieve Fpfd range, so need to refresh UI here
            OnPropertyChanged(Frequency_LOL_Key);
            OnPropertyChanged("Nx_Divider_Location");
        }
        #endregion

        #region "UI Event Trigger"

        /// <summary>
        /// The base notification always fires. The dirty tags are skipped while Design is null or
        /// still being constructed or deserialized.
        /// </summary>
        public override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);

            // Don't trigger against during construct or deserialze
            if (Design?.Is_Constructing_Or_Deserializing ?? true) return;

            // The three bandwidth keys share one dirty tag, and so do the two holdover keys, so a
            // change to any member of a group marks the same tag.
            if (property == Bandwith_Key || property == Fastlock_Bandwidth_Key || property == Midlock_Bandwidth_Key)
            {
                Design.DirtyTag("Si55xxPLLConfig_Bandwidth");
            }
            if (property == Holdover_Delay_Key || property == Holdover_Average_Key)
            {
                Design.DirtyTag("Si55xxPLLConfig_Holdover");
            }
            if (property == Output_Divider_Enable_Key)
            {
                Design.DirtyTag("Si55xxPLLConfig_Output_Divider_Enable");
            }
        }

        #endregion

        #region "Internal methods"

        /// <summary>
        /// Forwards to ChangeDesign. This is the entry point for finishing an object created by
        /// deserialization.
        /// </summary>
        internal void _design_post_initialize(Si55xxDesign design, Si55xxPLLID id) { ChangeDesign(design, id); }

        internal virtual void ChangeDesign(Si55xxDesign the_new_design, Si55xxPLLID id)
        {
            // Rebinds this PLL and its children to the given design. It is needed after the
            // parameterless constructor, which leaves Design, the event subscription and possibly
            // several children unset.
            Design = the_new_design;
            // ID is set before Inputs.Init, which receives it, and before any Is_*
            // property is read.
            ID = id;

            // Expose event FreqPlanCalculated
            // -
            Design.FreqPlanCalculated += Handle_FreqPlanCalculated;

            Input_Clock_Select.Design = the_new_design;
            Input_Clock_Select.PLL = this;
            // Inputs.Init receives the new design and ID, rather than a reference to this PLL.
            Inputs.Init(the_new_design, ID);

            // Sanitizing fields
            // 20140723, When open older version .adjgui files, sanitizing below fields:
            // ++MISSING++ Field: Output_Divider_Enable
            // ++MISSING++ Field: Frequency_LOL
            // ++MISSING++ Field: Phase_LOL
            // ++MISSING++ Field: Ramp_Initial_Lock
            // ++MISSING++ Field: Ramp_Switching
            // ++MISSING++ Field: Ramp_Holdover_Exit

            if (Output_Divider_Enable == null)
            {
                // Need secense new fields if the profile was saved on older version of software.
                Output_Divider_Enable = Si55xxOutputDividerEnableDictionary.Default();
            }
            if (Frequency_LOL == null)
            {
                Frequency_LOL = new Si55xxFrequencyLOLConfig(this);
            }
            else
            {
                Frequency_LOL.Attach_PLL(this);
            }
            if (Phase_LOL == null)
            {
                Phase_LOL = new Si55xxPhaseLOLConfig(this);
            }
            else
            {
                Phase_LOL.Reset_Design_PLL(this);
            }

            // Seems Ramps are not always initialized, come into being, so don't use if (Is_Constructing_Or_Deserializing == false) all the time, rather, all cases below.
            if (Ramp_Switching == null)
            {
                Ctor_Refresh_Ramps();
            }
            else
            {
                Ramp_Initial_Lock.Initialize(this);
                Ramp_Switching.Initialize(this);
                Ramp_Holdover_Exit.Initialize(this);
            }
        }
        #endregion

        #region "Private methods"

        /// <summary>
        /// Includes ZDB inputs and returns NaN when none are assigned, which sends the
        /// auto-holdover tables to their last branch.
        /// </summary>
        double Min_Fin
        {
            get
            {
                var inputs = Assigned_Inputs(true);

                if (!inputs.Any())
                {
                    return double.NaN;
                }
                return (double)inputs.Min(x => x.Frequency);
            }
        }

        // Override default so that we can make Bandwith_Actual read-only on UI
        protected override bool Resend_NotifyPropertyChanged_To_Collection(string property_name)
        {
            // Keeps Bandwidth_Actual updates out of the collection notifications; every other
            // property goes to the base behaviour.
            if (property_name == Bandwidth_Actual_Key)
            {
                return false;
            }
            return base.Resend_NotifyPropertyChanged_To_Collection(property_name);
        }

        void Check_Bandwidth(DesignCheckResult retval, string label, double value, HertzRangeDouble range)
        {
            // An out-of-range value is an error. An in-range value with a PPS input and an actual
            // bandwidth below 0.1 Hz gets a note naming the lowest non-ZDB input frequency. That
            // input set cannot be empty, because Has_PPS_Input found one.
            if (!range.Check(value))
            {
                DesignCheckIssue issue = retval.Add_Error(PlanCalc.Calculated, string.Format("{0} {1} out of allowable bandwidth range {2}.", User_Name, label, Sig_Digits.Format(value), range));
            }
            else
            {
                if (Has_PPS_Input)
                {
                    if (Bandwidth_Actual < 0.1)
                    {
                        var fmp = Assigned_Inputs(false).Select(x => x.Frequency).Min().ToFreqString(RationalFraction.FormatMode.Spaced, RationalFraction.UnitFormat.ShowExtraUnit_NoBrace, 16);
                        retval.Add_Note(User_Name + " is hitless switching. Hitless switching requires the device to adjust the PLL bandwidth to less than 0.1 Hz when there are input frequency steps (" + fmp + ") greater than " + Sig_Digits.Format(Bandwidth_Actual, 3) + ". " + User_Name + " will not see the actual bandwidth that was entered.");
                    }
                }
            }
        }
        #endregion

        #region "Internal methods - Common logic"
        void Ctor_Refresh_Fields()
        {
            // Shared by both constructors. After XML deserialization, these values remain only for
            // elements missing from the file.
            Clock_Switch_Mode = Si55xxClockSwitchMode.PhasePullIn;
            Auto_Set_PPI_Slope = true;
            PPI_Slope = 1e-6;
        }

        void Ctor_Refresh_Ramps()
        {
            // Each ramp takes this PLL, so this must run once the PLL's other fields are in place.
            Ramp_Initial_Lock = new Si55xxPLLInitialLockRampConfig(this);
            Ramp_Switching = new Si55xxPLLSwitchingRampConfig(this);
            Ramp_Holdover_Exit = new Si55xxPLLHoldoverExitRampConfig(this);
        }

        double Plan_Var_Or_Default(string uniqueName, double default_value)
        {
            // If Design, Plan or Py is null, the default is returned unrounded. A value obtained
            // through the lookup is rounded to 3 significant digits.
            double? val = Design?.Plan?.Py?.Vars.Get_Frac_As_Double(uniqueName, default_value);

            if (val != null) return val.Value.Round_To_Sig_Digit(3);

            return default_value;
        }
        double Min_PPI_Slope()
        {
            // Starts from 1e-8 and passes it through the current PPI slope range's Constrain. Auto
            // mode and the switch to manual both use this result.
            double retval = 1e-8; // 10nspersec
            retval = PPI_Slope_Range().Constrain(retval);
            return retval;
        }
        RangeDouble Make_Range(double min, double max)
        {
            // All holdover ranges are expressed in seconds with 3 significant digits.
            return new RangeDouble(Sig_Digits.UnitID.Seconds, 3, min, max);
        }
        double Get_Var_Double(string name)
        {
            try
            {
                // The plan value is divided by 1e6. Any exception, including a missing design,
                // plan or variable, becomes NaN.
                return Design.Plan.Py.Get_Var_Double(name) / 1e6;
            }
            catch
            {
                return double.NaN;
            }
        }

        internal double Device_Bandwidth()
        {
            // Without bandwidth check info the default is 30 Hz. Otherwise the check info supplies
            // a default for this PLL.
            Si55xxBandwidthCheckInfo info = Design.Meta.Bandwidth_Check_Info();
            if (info == null)
            {
                return 30;
            }
            else
                return info.Default(this);
        }

        #endregion

        /// <summary>
        /// Common logic method
        /// </summary>
        /// <param name="as_double"></param>
        /// <returns></returns>
        internal static string FixBraces(double as_double)
        {
            // Formats a number without braces, for the PPI slope range string.
            return Sig_Digits.Format_Without_Braces(as_double);
        }
    }
}
