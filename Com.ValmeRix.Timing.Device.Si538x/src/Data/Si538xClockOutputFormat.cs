/*
 * Models the electrical format of one Si538x clock output (mode, IO voltage, swing, common mode,
 * LVCMOS impedance) and turns it into a driver register configuration. Swing mode, swing and
 * impedance live in the base class's keyed value store under the static key strings, while Mode
 * and IO_Voltage come from ClockOutputFormat. Output must be attached, by the internal
 * constructor, Register_With_Design or Post_Deserialize, before any member that reads
 * Output.Design is used, such as AMPL, CM, Check or DUT_Config. DUT_Config chooses FMT, AMPL, CM,
 * IDRV, VDD_SEL and DIS_ST by mode, and for LVDS, LVPECL and LVX it reads AMPL and CM from a
 * frequency-ordered DriverDUTSettingList that is rebuilt on every lookup. Check gathers errors and
 * warnings for the current settings, and Is_Valid counts only its errors.
 */
using PartDatabaseException = Com.ValmeRix.Timing.Misc.FormattedException;
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using DesignObjectAttribute = global::A.VTAttribute;
using IDesignObject = global::A.IWeakPropertyChanged;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>
    /// Output is marked XmlIgnore, so after XML deserialization the link to the owning output is
    /// missing until Post_Deserialize sets it again.
    /// </summary>
    [Serializable]
    [DesignObject]
    public class Si538xClockOutputFormat : ClockOutputFormat, IDesignObject, IDesignCheck
    {
        //
        // Fields
        //

        private static double Reserved_Value;
        /// <summary>
        /// Leaves Output null; any member that reaches Output.Design will fail until
        /// Register_With_Design or Post_Deserialize has run.
        /// </summary>
        public Si538xClockOutputFormat() { }
        // Methods
        //

        internal Si538xClockOutputFormat(Si538xClockOutputConfig Output) { this.Output = Output; }

        //
        // Properties
        //

        public static readonly string Voltage_Swing_Mode_Key = "Si538xClockOutputFormat.Voltage_Swing_Mode";
        public static readonly string Voltage_Swing_Key = "Si538xClockOutputFormat.Voltage_Swing";
        public static readonly string LVCMOS_Impedance_Key = "Si538xClockOutputFormat.LVCMOS_Impedance";

        /// <summary>
        /// Kept out of XML because it is a back-reference to the owning output config, which the
        /// design reattaches after loading.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Si538xClockOutputConfig Output
        {
            get;
            // Only the internal constructor and Register_With_Design assign it.
            private set;
        }

        /// <summary>
        /// Returns the first entry of IO_Voltage_Values: 2.5 for LVPECL and LVX, and 1.8 for every
        /// other mode.
        /// </summary>
        public double IO_Voltage_Recommended
        {
            get { return IO_Voltage_Values[0]; }
        }

        /// <summary>
        /// LVPECL and LVX leave out 1.8 V. Dump_Driver_Table relies on this list to skip table rows
        /// at voltages the mode cannot use. A new array is built on each read.
        /// </summary>
        public double[] IO_Voltage_Values
        {
            get
            {
                switch (Mode)
                {
                    case OutputModeID.LVPECL:
                    case OutputModeID.LVX:
                        return new double[]{  2.5, 3.3};
                    default:
                        return new double[]{  1.8, 2.5, 3.3 };
                }
            }
        }

        public Si538xVoltageSwingMode Voltage_Swing_Mode
        {
            get {
                // Read from the keyed value store; the setter writes only when the value actually
                // changes.
                return GetValue<Si538xVoltageSwingMode>(Voltage_Swing_Mode_Key);
            }
            set
            {
                SetValueIfDifferent(Voltage_Swing_Mode_Key, value);
            }
        }

        public string Voltage_Swing_Mode_String
        {
            get { return Si538xUtils.ToString(Voltage_Swing_Mode); }
        }

        public double Voltage_Swing
        {
            // The swing is held as one of the numbers in Voltage_Swing_Values. Check compares it
            // by exact equality and AMPL encodes it against that same table.
            get { return GetValue<double>(Voltage_Swing_Key); }
            set
            {
                bool is_diff = SetValueIfDifferent(Voltage_Swing_Key, value);
            }
        }

        public double[] Voltage_Swing_Values
        {
            get
            {
                // None and RailToRail give an empty list because they have no selectable swing.
                // High mode has six entries at 1.8 V and eight at other voltages.
                switch (Voltage_Swing_Mode)
                {
                    case Si538xVoltageSwingMode.None:
                    case Si538xVoltageSwingMode.RailToRail:
                        return new double[] { };
                    case Si538xVoltageSwingMode.Normal:
                        return new double[]{130, 230, 350, 450, 575, 700, 810, 920};
                    case Si538xVoltageSwingMode.High:
                        // The voltage is matched by its string form, so only a value that prints
                        // exactly as "1.8" takes the shorter table.
                        if (IO_Voltage.ToString() == "1.8")
                            return new double[] { 200, 400, 620, 820, 1010, 1200 };
                        else
                            return new double[] { 200, 400, 620, 820, 1010, 1200, 1350, 1600 };
                    default:
                        throw new Exception("Si538xClockOutputFormat.Voltage_Swing_Values: Not supported?");
                }
            }
        }
        
        public double Vdiff_Load
        {
            get
            {
                // CustomDifferential derives its load from the encoded AMPL. The fixed modes
                // return constants, and the LVCMOS and Off modes return 0.
                switch (Mode)
                {
                    case OutputModeID.CustomDifferential:
                        // When the disabled state is HiZ this is 1, which doubles the result. For
                        // example, AMPL 4 gives (4+1)*0.1 = 0.5, or 1.0 with HiZ.
                        int div_by_2 = (Output.Disabled_State == OutputDisabledStateID.HiZ) ? 1 : 0;
                        if (!Is_LVCMOS)
                        {
                            return (AMPL + 1) * 0.1 * (1 + div_by_2);
                        }
                        else
                            return 0.0; // we will never use this for LVCMOS
                    case OutputModeID.LVCMOS:
                    case OutputModeID.LVCMOSInv:
                        return 0; // we will never use this for LVCMOS
                    case OutputModeID.LVDS:
                        return 0.4;
                    case OutputModeID.LVPECL:
                        return 0.8; 
                    case OutputModeID.HCSL:
                        return 0.8;
                    case OutputModeID.LVX:
                        return 0.8;
                    case OutputModeID.Off:
                        return 0.0; // we will never use this for Off
                    default:
                        throw new PartDatabaseException("Si538xClockOutputFormat.Vdiff_Test_Load: Not Supported for {0}", Mode);

                }
            }
        }

        /// <summary>
        /// Pairs the common-mode voltage used for display with the CM register setting that
        /// DUT_Config writes.
        /// </summary>
        public class CustomDifferentialCommonMode
        {
            public double Voltage;
            public byte Setting;

            public string Voltage_String
            {
                // Formats with one decimal and a V suffix, so 1.3 becomes "1.3V".
                get { return Voltage.ToString("0.0") + "V"; }
            }
            public CustomDifferentialCommonMode(double voltage, byte setting)
            {
                this.Voltage = voltage;
                this.Setting = setting;
            }
        }

        public CustomDifferentialCommonMode Voltage_Common_Mode_For_Custom_Differential
        {
            get
            {
                // The lookup is keyed by the IO voltage string and the swing mode. At 1.8 V both
                // Normal and High give 0.8 V with setting 13. Any other pair, including RailToRail
                // and None, falls through to (0.0, 0).
                if ((IO_Voltage.ToString() == "2.5") && (Voltage_Swing_Mode == Si538xVoltageSwingMode.Normal))
                {
                    return new CustomDifferentialCommonMode(2.0, 11);
                }
                else if ((IO_Voltage.ToString() == "2.5") && (Voltage_Swing_Mode == Si538xVoltageSwingMode.High))
                {
                    return new CustomDifferentialCommonMode(1.6, 7);
                }
                else if ((IO_Voltage.ToString() == "3.3") && (Voltage_Swing_Mode == Si538xVoltageSwingMode.Normal))
                {
                    return new CustomDifferentialCommonMode(1.3, 12);
                }
                else if ((IO_Voltage.ToString() == "3.3") && (Voltage_Swing_Mode == Si538xVoltageSwingMode.High))
                {
                    return new CustomDifferentialCommonMode(1.1, 10);
                }
                else if ((IO_Voltage.ToString() == "1.8") && (Voltage_Swing_Mode == Si538xVoltageSwingMode.Normal))
                {
                    return new CustomDifferentialCommonMode(0.8, 13);
                }
                else if ((IO_Voltage.ToString() == "1.8") && (Voltage_Swing_Mode == Si538xVoltageSwingMode.High))
                {
                    return new CustomDifferentialCommonMode(0.8, 13);
                }
                else
                    return new CustomDifferentialCommonMode(0.0, 0);

            }
        }

        public double LVCMOS_Impedance
        {
            // Stored in the same keyed value store as the swing settings. Register_With_Design may
            // overwrite it with the nearest listed value.
            get { return GetValue<double>(LVCMOS_Impedance_Key); }
            set
            {
                bool is_diff = SetValueIfDifferent(LVCMOS_Impedance_Key, value);
            }
        }

        public double[] LVCMOS_Impedance_Values
        {
            get
            {
                // Each voltage has three impedances, listed in descending order. A voltage outside
                // 1.8, 2.5 and 3.3 gives an empty list.
                switch (IO_Voltage.ToString())
                {
                    case "1.8":
                        return new double[] {58, 46, 31};
                    case "2.5":
                        return new double[] {38, 30, 22};
                    case "3.3":
                        return new double[] {43, 35, 24};
                    default:
                        return new double[] { };
                }
            }
        }

        public IEnumerable<double> Legal_LVCMOS_Impedance_Values
        {
            // Keeps entries of 46 or less. At 1.8 V this drops 58 and leaves 46 and 31, while at
            // 2.5 V and 3.3 V all three stay.
            get { return LVCMOS_Impedance_Values.Where(x => x <= 46.0); }
        }

        public bool Is_Valid
        {
            get
            {
                // Passes false so that missing data counts as an error; warnings do not affect the
                // result.
                DesignCheckResult result = Check(false);
                return (result.Num_Errors == 0);
            }
        }

        public bool Is_LVCMOS
        {
            get
            {
                return (Mode == OutputModeID.LVCMOS) || (Mode == OutputModeID.LVCMOSInv);
            }
        }

        public bool Enforce_P_Like_Output_Format_Restrictions
        {
            get
            {
                // Only P-like grades can restrict formats, and the decision for this output is
                // left to the design's Meta.
                if (Output.Design.Meta.Is_P_Like_Grade)
                {
                    return Output.Design.Meta.Enforce_P_Like_Output_Format_Restrictions(Output);
                }
                else
                    return false;
            }
        }

        public bool Is_Differential
        {
            get
            {
                // Every mode that is not LVCMOS counts here, including Off and Unknown.
                return !Is_LVCMOS;
            }
        }

        // This is from Si5383 I2C figure 19.  Si5384 ORC figure 6.
        internal byte AMPL
        {
            get
            {
                // LVDS, LVPECL and LVX take AMPL from the driver table for the current frequency
                // and voltage. HCSL is fixed at 3. CustomDifferential encodes the chosen swing,
                // except RailToRail, which uses 0.
                switch (Mode)
                {
                    case OutputModeID.LVPECL:
                    case OutputModeID.LVDS:
                    case OutputModeID.LVX:
                        // A new settings list is built for each read, and Find_Best throws when no
                        // row matches this mode, voltage and frequency.
                        return DriverSettingDictionary().Find_Best(this).AMPL;
                    case OutputModeID.HCSL: 
                        return 3;
                    case OutputModeID.CustomDifferential:
                        if (Voltage_Swing_Mode == Si538xVoltageSwingMode.RailToRail)
                            return 0;
                        else
                        {
                            // Encodes the swing against the table for the current swing mode, so
                            // changing the mode or IO voltage changes which table is used.
                            byte encoded = TimingUtils.Encode_From_Table("Si538xClockOutputFormat.AMPL", Voltage_Swing, Voltage_Swing_Values);
                            return encoded;
                        }
                    case OutputModeID.LVCMOS:
                    case OutputModeID.LVCMOSInv:
                        return 0;
                    case OutputModeID.Unknown:
                        throw new Exception("Si538xClockOutputFormat.AMPL: N/A for Off");
                    case OutputModeID.Off:
                        return 0;
                    default:
                        throw new Exception("Si538xClockOutputFormat.AMPL: Not supported?");
                }
            }
        }

        private byte CM
        {
            get
            {
                // DUT_Config is the reader. It never asks for CM in LVCMOS modes, which throw
                // here, and it skips CM for RailToRail.
                switch (Mode)
                {
                    case OutputModeID.LVPECL:
                    case OutputModeID.LVDS:
                    case OutputModeID.LVX:
                        return DriverSettingDictionary().Find_Best(this).CM;
                    case OutputModeID.HCSL:
                        // Die revision 5 or later, or an H part, gives 13 at 1.8 V, 10 at 2.5 V
                        // and 5 otherwise. Older dies give 13 at 1.8 V and 11 otherwise, so 3.3 V
                        // yields 5 on revision 5 and 11 on revision 4.
                        if (((int)Output.Design.Die_Revision_For_Write >= 5) || (Output.Design.Meta.Is_H_Part))
                        {
                            if (IO_Voltage == 1.8)
                                return 13;
                            else if (IO_Voltage == 2.5)
                                return 10;
                            else
                                return 5;
                        }
                        else
                            return (byte)((IO_Voltage == 1.8) ? 13 : 11);
                    case OutputModeID.CustomDifferential:
                        // Uses the register setting from the voltage and swing-mode table, for
                        // example 12 at 3.3 V in Normal mode.
                        return Voltage_Common_Mode_For_Custom_Differential.Setting;
                    case OutputModeID.LVCMOS:
                    case OutputModeID.LVCMOSInv:
                        throw new Exception("Si538xClockOutputFormat.CM: N/A for 1V8");
                    case OutputModeID.Unknown:
                        throw new Exception("Si538xClockOutputFormat.AMPL: N/A for Off");
                    default:
                        throw new Exception("Si538xClockOutputFormat.CM: Not supported?");
                }
            }
        }

        // CML is not allowed

        public IEnumerable<OutputModeID> P_Like_Grade_Supported_Modes
        {
            get
            {
                // Check tests its mode against this list, which is rebuilt on each enumeration.
                // Modes outside it, LVX included, are rejected for P-like grades.
                yield return OutputModeID.LVDS;
                yield return OutputModeID.LVPECL;
                yield return OutputModeID.HCSL;
            }
        }

        public bool Is_HCSL_Supported_For_Frequency_In_P_Like_Grade
        {
            get
            {
                // An exact match of the output frequency against the grade's list of allowed HCSL
                // frequencies.
                return Output.Design.Meta.Valid_P_Like_Grade_HCSL_Frequencies.Contains(Output.Frequency_Double);
            }
        }

        public override String ToString()
        {
            // Builds a display string from the mode and IO voltage. LVCMOS adds the impedance and
            // marks the inverted form with "~". CustomDifferential adds the swing mode and common
            // mode only when a real swing mode is chosen.
            switch (Mode)
            {
                case OutputModeID.Off:
                    return "Off";
                case OutputModeID.LVPECL:
                case OutputModeID.LVDS:
                case OutputModeID.Unknown:
                case OutputModeID.HCSL:
                    return Mode + ", " + IO_Voltage.ToVoltageString();
                case OutputModeID.LVX:
                    return Mode + ", " + IO_Voltage.ToVoltageString();
                case OutputModeID.LVCMOS:
                case OutputModeID.LVCMOSInv:
                    return ((Mode == OutputModeID.LVCMOSInv) ? "~" : "") + "LVCMOS, " + IO_Voltage.ToVoltageString() + ", " + LVCMOS_Impedance.ToResistance();
                case OutputModeID.CustomDifferential:
                    var s = "CustomDifferential" + ", " + IO_Voltage.ToVoltageString();
                    if (Voltage_Swing_Mode != Si538xVoltageSwingMode.RailToRail &&
                        Voltage_Swing_Mode != Si538xVoltageSwingMode.None)
                    {
                        s += ", " + Voltage_Swing_Mode_String + ", " + Voltage_Common_Mode_For_Custom_Differential.Voltage_String;
                        // The swing value is appended only after it has been set to a positive
                        // number.
                        if (Voltage_Swing > 0) s += ", " + Voltage_Swing.ToRP(-1);
                    }
                    return s;
                default:
                    throw new Exception("This mode is not supported in ToString");
            }
        }

        // Validation

        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            // The result collects every problem found. It returns early only when the mode is Off
            // or is unsupported on a P-like grade.
            var result = new DesignCheckResult();
            if (Mode == OutputModeID.Off)
            {
                // Off is always reported as an error, so Is_Valid is false for a disabled format.
                var err = result.Add_Error(PlanCalc.Invalid, "Mode is not set");
                return result;
            }

            if (Mode != OutputModeID.Off)
            {
                // ignore_incomplete_data_entry only suppresses the "not set" errors; errors for
                // illegal values are still reported.
                if ((IO_Voltage <= 0) && !(ignore_incomplete_data_entry))
                {
                    var err = result.Add_Error(PlanCalc.Invalid, "IO Voltage is not set");
                }
            }

            if (Enforce_P_Like_Output_Format_Restrictions)
            {
                // An unsupported mode stops the check here. An HCSL frequency outside the allowed
                // list adds an error, and the checks below still run.
                if (!P_Like_Grade_Supported_Modes.Contains(Mode))
                {
                    result.Add_Error(PlanCalc.InvalidDesign, Mode_String + " is not supported for a P-like grade " + Output.Design.Part_Grade_Fixed + " device");
                    return result;
                }
                else if ((Mode == OutputModeID.HCSL) && !(Is_HCSL_Supported_For_Frequency_In_P_Like_Grade))
                {
                    result.Add_Error(PlanCalc.InvalidDesign, Mode_String + " is not supported at " + Output.Frequency.ToFreqString() + " for a P-like grade device.  Only at {" + Output.Design.Meta.Valid_P_Like_Grade_HCSL_Frequencies.ToCSVString() + " MHz} are legal HCSL frequencies");
                }
            }

            // At most one of these three frequency problems is reported. The LVX case is reached
            // only when the output gives no high-speed frequency.
            if (Output.Frequency_Requires_Format_Changed_To_High_Speed)
            {
                var err = result.Add_Error(PlanCalc.Invalid, "Format needs to be changed to high speed for {0} to work", Output.Frequency_Requiring_High_Speed_Diff.ToFreqString());
            }
            else if (Output.Frequency_Requires_Format_Changed_To_Non_High_Speed)
            {
                var err = result.Add_Error(PlanCalc.Invalid, "Format needs to be changed to non-high speed for {0} to work", Output.Frequency_Requiring_High_Speed_Diff.ToFreqString());
            }
            else if (!(Output.Frequency_Requiring_High_Speed_Diff.HasValue) &&
                (Mode == OutputModeID.LVX))
            {
                result.Add_Error(PlanCalc.Invalid, "LVDS/LVX does not have a high speed mode, please select frequency > 2.2 MHz");

            }

            if (Is_LVCMOS)
            {
                // A missing impedance is an error only for complete entries. A value above the
                // legal range is an error. A legal value other than the lowest gives a warning;
                // for example, at 3.3 V choosing 35 warns and recommends 24.
                if (LVCMOS_Impedance <= 0)
                {
                    if (!(ignore_incomplete_data_entry))
                        result.Add_Error(PlanCalc.Invalid, "LVCMOS Impedance is not set");
                }
                else if (!(Legal_LVCMOS_Impedance_Values.Contains(LVCMOS_Impedance)))
                {
                    var err = result.Add_Error(PlanCalc.Invalid, "LVCMOS impedance of {0} is illegal.  This impedance allowed max impedance of 46 per the spec.", LVCMOS_Impedance.ToResistance());
                }
                else
                {
                    var min = Legal_LVCMOS_Impedance_Values.Min();
                    if (LVCMOS_Impedance != min)
                    {
                        var err = result.Add_Warning(PlanCalc.Invalid, "For best performance, it is recommended to set the LVCMOS impedance to the lowest value ({0})", min.ToResistance(-1));
                    }
                }
            }

            // The whole swing block is skipped while data entry is incomplete. RailToRail needs no
            // swing value.
            if ((Mode == OutputModeID.CustomDifferential) && !(ignore_incomplete_data_entry))
            {
                if (Voltage_Swing_Mode == Si538xVoltageSwingMode.None)
                {
                    result.Add_Error(PlanCalc.Invalid, "Voltage swing mode is not set");
                }
                else if (Voltage_Swing_Mode != Si538xVoltageSwingMode.RailToRail)
                {
                    if ((Voltage_Swing <= 0) && !(ignore_incomplete_data_entry))
                    {
                        result.Add_Error(PlanCalc.Invalid, "Voltage swing has not been set");
                    }

                    if (Voltage_Swing > 0)
                    {
                        // The set swing must match an entry of the table for the current swing
                        // mode exactly.
                        if (!(Voltage_Swing_Values.Contains(Voltage_Swing)))
                        {
                            var err = result.Add_Error(PlanCalc.Invalid, "{0} is not listed as a legal value for Voltage Swing", Voltage_Swing);
                        }
                    }
                }
            }

            return result;
        }

        public Si538xEasyDUT.OutputDriverConfig DUT_Config(OutputDisabledStateID disabled_state)
        {
            // Builds a fresh driver config. Off reaches the default case and throws, so the caller
            // must not request a config for a disabled output.
            var driver_config = new Si538xEasyDUT.OutputDriverConfig();
            switch (Mode)
            {
                case OutputModeID.LVPECL:
                case OutputModeID.LVX:
                    // LVPECL, LVX and LVDS all get normal swing, sync enabled, IDRV 0, and CM and
                    // AMPL from the driver table.
                    driver_config.FMT = Si538xEasyDUT.OutputFormat.NormalSwing;
                    driver_config.SYNC_EN = true;
                    driver_config.IDRV = 0;
                    driver_config.CM = CM;
                    driver_config.AMPL = AMPL;
                    break;
                case OutputModeID.LVDS:
                    driver_config.FMT = Si538xEasyDUT.OutputFormat.NormalSwing;
                    driver_config.SYNC_EN = true;
                    driver_config.IDRV = 0;
                    driver_config.CM = CM;
                    driver_config.AMPL = AMPL;
                    break;
                case OutputModeID.HCSL:
                    // HCSL sets high swing with its fixed AMPL and its voltage-dependent CM;
                    // SYNC_EN and IDRV keep their defaults.
                    driver_config.AMPL = AMPL;
                    driver_config.FMT = Si538xEasyDUT.OutputFormat.HighSwing;
                    driver_config.CM = CM;
                    break;
                case OutputModeID.CustomDifferential:
                    // The swing mode selects FMT, and a mode of None throws here.
                    switch (Voltage_Swing_Mode)
                    {
                        case Si538xVoltageSwingMode.High:
                            driver_config.FMT = Si538xEasyDUT.OutputFormat.HighSwing;
                            break;
                        case Si538xVoltageSwingMode.Normal:
                            driver_config.FMT = Si538xEasyDUT.OutputFormat.NormalSwing;
                            break;
                        case Si538xVoltageSwingMode.RailToRail:
                            driver_config.FMT = Si538xEasyDUT.OutputFormat.RailToRailSwing;
                            break;
                        default:
                            throw new Exception("Si538xClockOutputFormat.Write: Not Supported for {0]");
                    }
                    
                    driver_config.SYNC_EN = true;
                    // Rail-to-rail needs no amplitude or common mode, so AMPL and CM keep their
                    // defaults and the CM getter is not reached.
                    if (Voltage_Swing_Mode != Si538xVoltageSwingMode.RailToRail)
                    {
                        driver_config.AMPL = AMPL;
                        driver_config.CM = CM;
                    }
                    
                    break;
                case OutputModeID.LVCMOSInv:
                    // INV selects the inverted LVCMOS output; Write_LVCMOS then fills FMT, SYNC_EN
                    // and IDRV.
                    driver_config.INV = 1;
                    Write_LVCMOS(driver_config);
                    break;
                case OutputModeID.LVCMOS:
                    driver_config.INV = 0;
                    Write_LVCMOS(driver_config);
                    break;
                case OutputModeID.Unknown:
                    throw new Exception("Si538xClockOutputFormat.Write: N/A for Off");
                default:
                    throw new Exception("Si538xClockOutputFormat.Write: Not supported?");
            }


            // Supply select is written on die revision 5 or later, or on revision 4 when a FW1pps
            // configuration is present. Only exactly 1.8, 2.5 or 3.3 V maps to a setting, and any
            // other voltage throws.
            if (((int)Output.Design.Die_Revision_For_Write >= 4) && (Output.Design.FW1pps != null) || (((int)Output.Design.Die_Revision_For_Write >= 5)))
            {
                // these are ignored by some dies because the pins have been repurposed, but to be safe, we always write these
                driver_config.VDD_SEL_EN = true;
                if (IO_Voltage == 1.8)
                    driver_config.VDD_SEL = Si538xEasyDUT.VddSel.V1P8;
                else if (IO_Voltage == 2.5)
                    driver_config.VDD_SEL = Si538xEasyDUT.VddSel.V2P5;
                else if (IO_Voltage == 3.3)
                    driver_config.VDD_SEL = Si538xEasyDUT.VddSel.V3P3;
                else
                    throw new PartDatabaseException("Si538xClockOutputFormat.Write: N/A for {0}V", IO_Voltage);
            }

            // HiZ and Synchronous share encoding 2; an unlisted disabled state throws.
            switch (disabled_state)
            {
                case OutputDisabledStateID.StopLow: driver_config.DIS_ST = 0; break;
                case OutputDisabledStateID.Fast: driver_config.DIS_ST = 1; break;
                case OutputDisabledStateID.HiZ:
                case OutputDisabledStateID.Synchronous:
                    driver_config.DIS_ST = 2; break;
                default:
                    throw new Exception("Unknown Disabled State");
            }

            return driver_config;
        }

        public void Write(Si538xEasyDUT edut, OutputDisabledStateID disabled_state, int output_index)
        {
            // The config is fully built before being handed to the DUT, so an exception in
            // DUT_Config leaves the output driver untouched.
            Si538xEasyDUT.OutputDriverConfig driver_config = DUT_Config(disabled_state);
            edut.Set_Output_Driver_Config(output_index, driver_config);
        }

        /// <summary>
        /// One table row. It applies to its mode and IO voltage at frequencies at or above
        /// Min_Frequency.
        /// </summary>
        protected class DriverDUTSetting
        {
            public RationalFraction Min_Frequency;
            public OutputModeID Mode;
            public double IO_Voltage;
            public byte AMPL;
            public byte CM;
        }

        // This list is ordered in priority
        protected class DriverDUTSettingList : List<DriverDUTSetting>
        {
            /// <summary>
            /// Die revision 5 or later, or an H part, loads the second table. The sort puts the
            /// highest Min_Frequency first, so Find_Best returns the row with the largest threshold
            /// not above the output frequency.
            /// </summary>
            public DriverDUTSettingList(Si538xDesign design)
            {

                if ((((int)design.Die_Revision_For_Write >= 5) || design.Meta.Is_H_Part))
                {
                    Load_5385_Themis();
                }
                else
                {
                    Load();
                }
                // With the first table, LVDS at 2.5 V and 1.3e9 skips the 1.47456e9 row and
                // matches the 1.2288e9 row first, giving AMPL 3 and CM 11.
                this.Sort((x, y) => y.Min_Frequency.CompareTo(x.Min_Frequency));
            }

            void Load()
            {
                // Thresholds are 0, 1.2288e9 and 1.47456e9. LVPECL AMPL rises from 6 to 7 at the
                // second threshold and LVDS AMPL from 3 to 4 at the third. This table has no LVX
                // rows, so an LVX lookup against it throws.
                var min = new RationalFraction(0);
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 1.8, AMPL = 3, CM = 13 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 2.5, AMPL = 3, CM = 11 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 3.3, AMPL = 3, CM = 3 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVPECL, IO_Voltage = 2.5, AMPL = 6, CM = 11 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVPECL, IO_Voltage = 3.3, AMPL = 6, CM = 11 });

                min = new RationalFraction(1.2288e9);
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 1.8, AMPL = 3, CM = 13 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 2.5, AMPL = 3, CM = 11 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 3.3, AMPL = 3, CM = 3 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVPECL, IO_Voltage = 2.5, AMPL = 7, CM = 11 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVPECL, IO_Voltage = 3.3, AMPL = 7, CM = 11 });

                min = new RationalFraction(1.47456e9);
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 1.8, AMPL = 4, CM = 13 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 2.5, AMPL = 4, CM = 11 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 3.3, AMPL = 4, CM = 3 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVPECL, IO_Voltage = 2.5, AMPL = 7, CM = 11 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVPECL, IO_Voltage = 3.3, AMPL = 7, CM = 11 });
            }

            void Load_5385_Themis()
            {
                // Thresholds are 0, 712.5e6 and 1.5e9. LVDS and LVPECL AMPL step up at 712.5e6,
                // LVDS at 1.8 V uses CM 14, and LVX exists only at 2.5 V and 3.3 V from 1.5e9
                // upward.
                var min = new RationalFraction(0);
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 1.8, AMPL = 3, CM = 14 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 2.5, AMPL = 3, CM = 11 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 3.3, AMPL = 3, CM = 3 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVPECL, IO_Voltage = 2.5, AMPL = 6, CM = 11 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVPECL, IO_Voltage = 3.3, AMPL = 6, CM = 11 });

                min = new RationalFraction(712.5e6);
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 1.8, AMPL = 4, CM = 14 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 2.5, AMPL = 4, CM = 11 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVDS, IO_Voltage = 3.3, AMPL = 4, CM = 3 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVPECL, IO_Voltage = 2.5, AMPL = 7, CM = 11 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVPECL, IO_Voltage = 3.3, AMPL = 7, CM = 11 });

                min = new RationalFraction(1.5e9);
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVX, IO_Voltage = 2.5, AMPL = 7, CM = 11 });
                Add(new DriverDUTSetting() { Min_Frequency = min, Mode = OutputModeID.LVX, IO_Voltage = 3.3, AMPL = 7, CM = 11 });
            }

            public DriverDUTSetting Find_Best(Si538xClockOutputFormat format)
            {
                // A missing output frequency is treated as 0, so only the zero-threshold rows can
                // match.
                var frequency = format.Output.Frequency ?? new RationalFraction(0);
                // List.Find returns the first match in the descending-threshold order, which gives
                // the highest threshold the frequency reaches.
                var setting = Find(x => (frequency >= x.Min_Frequency) && (format.IO_Voltage == x.IO_Voltage) && (format.Mode == x.Mode));

                if (setting == null)
                {
                    throw new PartDatabaseException("Cannot find a setting for frequency {0} for IO Voltage {1} and mode {2}",
                        format.Output.Frequency.ToFreqString(), format.IO_Voltage, format.Mode);
                }
                // The returned row belongs to a list built for this one call, so callers read AMPL
                // and CM from it and keep nothing.
                return setting;
            }
        }
        private DriverDUTSettingList DriverSettingDictionary()
        {
            // Builds a new list on each call, so the table always follows the design's current die
            // revision and part.
            return new DriverDUTSettingList(Output.Design);
        }

        public static void Dump_Driver_Table(Si538xDeviceRevision rev, LineOutputFormat format, String outfile)
        {

            // Uses a default design plan with the given revision and drives its first output
            // through each table row, so that FMT, CM and AMPL come from the same code paths as a
            // real write.
            var plan = Si538xDesign.CEVB_Default_Plan(PartID.Si5383A_GM);
            plan.Device_Revision = rev;
            var dl = new DriverDUTSettingList(plan);

            var wr = new DriverTableWriter(outfile, format);
            var Out = plan.Config.Outputs[0];

            wr.WriteHeader("Mode", "VDD", "Min KHz", "Format", "CM", "AMPL");

            // Rows are written grouped by mode, then from the highest voltage down and from the
            // highest threshold down.
            foreach (var fi in
                         dl.OrderBy(x => x.Mode).ThenByDescending(x => x.IO_Voltage).ThenByDescending(x => x.Min_Frequency))
            {
                // Revision B lacks the low-frequency range, so its zero-threshold rows are not
                // written.
                if (((rev == Si538xDeviceRevision.B) && fi.Min_Frequency.EQ(0)))
                    continue; // rev b can't do low frequencies

                Out.Format.Mode = fi.Mode;
                Out.Format.IO_Voltage = fi.IO_Voltage;
                // Setting the frequency to the row's threshold makes the driver table lookup
                // inside DUT_Config land on this row.
                Out.Frequency = fi.Min_Frequency;
                
                // Rows at voltages the mode does not list, such as 1.8 V for LVPECL, are left out.
                if (Out.Format.IO_Voltage_Values.Contains(fi.IO_Voltage))
                {
                    // only write the values that are supported
                    wr.WriteRow(fi.Mode, (fi.IO_Voltage.ToString("0.0") + "V"), fi.Min_Frequency.ToFreqString(RationalFraction.FormatMode.Decimal), (byte)Out.Format.DUT_Config(OutputDisabledStateID.Synchronous).FMT, fi.CM, fi.AMPL);
                }

            }

            // HCSL has no driver table rows, so one row per supply voltage is written with its
            // fixed AMPL and voltage-dependent CM, valid at all frequencies.
            Out.Format.Mode = OutputModeID.HCSL;
            foreach (var vdd in new double[] { 3.3, 2.5, 1.8 })
            {
                Out.Format.IO_Voltage = vdd;
                wr.WriteRow(Out.Format.Mode, vdd.ToString("0.0") + "V", "all", (byte)Out.Format.DUT_Config(OutputDisabledStateID.Synchronous).FMT, Out.Format.CM, Out.Format.AMPL);
            }

            wr.Close();
        }

        internal virtual void Register_With_Design(Si538xDesign design, Si538xClockOutputConfig output)
        {
            // Attaches the owning output first. The design argument is not read here.
            Output = output;

            // A stored impedance that is not listed for the current voltage is snapped down to the
            // largest listed value below it, or to the smallest value if none is lower. For
            // example, at 3.3 V, 40 becomes 35 and 20 becomes 24.
            if ((LVCMOS_Impedance > 0) && !(LVCMOS_Impedance_Values.Contains(LVCMOS_Impedance)))
            {
                foreach (var value in LVCMOS_Impedance_Values.OrderByDescending(x => x))
                {
                    if (value < LVCMOS_Impedance)
                    {
                        LVCMOS_Impedance = value;
                        return;
                    }
                }

                LVCMOS_Impedance = LVCMOS_Impedance_Values.Min();
            }
        }

        private void Write_LVCMOS(Si538xEasyDUT.OutputDriverConfig driver_config)
        {
            driver_config.FMT = Si538xEasyDUT.OutputFormat.LVCMOS;
            driver_config.SYNC_EN = true;
            // IDRV is the impedance encoded against the table for the current voltage, offset by
            // 1.
            driver_config.IDRV = (byte)(1 + TimingUtils.Encode_From_Table("Si538xClockOutputFormat.LVCMOS_Impedance", LVCMOS_Impedance, LVCMOS_Impedance_Values));
        }

        /// <summary>
        /// Deserialized formats go through the same attach-and-normalize path as formats registered
        /// directly with a design.
        /// </summary>
        internal void Post_Deserialize(Si538xDesign design, Si538xClockOutputConfig output) => Register_With_Design(design, output);
    }
}
