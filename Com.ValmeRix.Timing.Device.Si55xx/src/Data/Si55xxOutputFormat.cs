/*
 * Describes how one Si55xx clock output is driven: a Mode plus enable and invert flags for the two
 * CMOS pins A and B. Each pin's flags reduce to a CMOSState, and the A/B pair selects a row in a
 * fixed table. That row gives a short label, a CLKINV value and a suffix for the system define.
 * Check validates the mode against Supported_Formats, which depends on the output's supply
 * voltage, index and a feature flag, and applies a minimum frequency for LVPECL. Write maps the
 * mode to the output's system-define entry. Most members read Output, so Set_Parent must be called
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;

using string_T = System.String;
using size_t = System.Int32;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
[Serializable]
public class Si55xxOutputFormat : Si55xxNotifyPropertyChanged , ICloneable_T, IDesignCheck, IClockOutputFormat
{
    public static string_T Mode_Key = "Mode";
    public static string_T CMOS_Enable_A_Key = "CMOS Enable A";
    public static string_T CMOS_Enable_B_Key = "CMOS Enable B";
    public static string_T CMOS_Invert_A_Key = "CMOS Invert A";
    public static string_T CMOS_Invert_B_Key = "CMOS Invert B";

    public Si55xxOutputFormat() { }

    /// <summary>
    /// Binds the parent before setting the default LVDS mode.
    /// </summary>
    internal Si55xxOutputFormat(Si55xxOutputConfig parent)
    {
        Set_Parent(parent);
        Mode = Si55xxOutputFormatModeID.LVDS;
    }

    /// <summary>
    /// Assigned only by Set_Parent and skipped by XML serialization. After the parameterless
    /// constructor or deserialization it stays null until Set_Parent runs.
    /// </summary>
    [XmlIgnore]
    public Si55xxOutputConfig Output { get; private set; }

    public Si55xxOutputFormatModeID Mode
    {
        get { return Get<Si55xxOutputFormatModeID>(Mode_Key); }
       set { Set(Mode_Key, value); }
    }

    public string Mode_Label { get { return Si55xxUtils.Long_Label(Mode); } }

    public bool CMOS_Enable_A
    {
        get { return Get<bool>(CMOS_Enable_A_Key); }
       set { bool dummy = Set(CMOS_Enable_A_Key, value); }
    }

    public bool CMOS_Enable_B
    {
        get { return Get<bool>(CMOS_Enable_B_Key); }
       set { Set(CMOS_Enable_B_Key, value); }
    }

    public bool CMOS_Invert_A
    {
        get { return Get<bool>(CMOS_Invert_A_Key); }
       set { Set(CMOS_Invert_A_Key, value); }
    }

    public bool CMOS_Invert_B
    {
        get { return Get<bool>(CMOS_Invert_B_Key); }
       set { bool dummy = Set(CMOS_Invert_B_Key, value); }
    }

    // The output-format view's CMOS swap settings (plain settings: nothing in the plan reads them).
    public bool CMOS_Swap_Drive
    {
        get { return Get<bool>("CMOS_Swap_Drive"); }
       set { Set("CMOS_Swap_Drive", value); }
    }

    public bool CMOS_Swap_Slew
    {
        get { return Get<bool>("CMOS_Swap_Slew"); }
       set { Set("CMOS_Swap_Slew", value); }
    }

    public CMOSState CMOS_State_A { get { return Get_State(CMOS_Enable_A, CMOS_Invert_A); } }
    public CMOSState CMOS_State_B { get { return Get_State(CMOS_Enable_B, CMOS_Invert_B); } }

    /// <summary>
    /// A pin that is not enabled is Disabled whatever its invert flag. For example, enable=false
    /// with invert=true gives Disabled, and enable=true with invert=true gives Inverted.
    /// </summary>
    private CMOSState Get_State(bool enable , bool invert)
    {
        if (enable == true)
        {
            if (invert == true) { return CMOSState.Inverted; }
        }

        if (enable == true && invert == false) { return CMOSState.Enabled; }

        return CMOSState.Disabled;
    }

    public enum CMOSState
    {
        Enabled = 0,
        Inverted = 1,
        Disabled = 2,
    }

    public class CMOSStateInfo
    {
        public CMOSState A;
        public CMOSState B;
        public string_T Label_Short;
        public int CLKINV;
        public string_T Py_Tag;

        public CMOSStateInfo(CMOSState a , CMOSState b , string_T label_short, int clkinv, string_T py_tag)
        {
            A = a;
            B = b;
            Label_Short = label_short;
            CLKINV = clkinv;
            Py_Tag = py_tag;
        }
    }

    /// <summary>
    /// The nine rows cover every A/B pair of the three states, so the lookup in CMOS_State_Info
    /// always finds a row. CLKINV adds 1 when A is inverted and 2 when B is inverted, so both
    /// inverted gives 3. Py_Tag is "_p_n_off" when only B is disabled and "_p_n_off_p" when only A
    /// is disabled.
    /// </summary>
    private readonly CMOSStateInfo[] CMOS_State_Combinations = new CMOSStateInfo[]
    {
        new CMOSStateInfo(CMOSState.Enabled , CMOSState.Enabled    , "Both",                     0 , ""),
        new CMOSStateInfo(CMOSState.Enabled , CMOSState.Inverted   , "A is not(B)",              2 , ""),
        new CMOSStateInfo(CMOSState.Enabled , CMOSState.Disabled   , "A only"  ,                 0 , "_p_n_off"),

        new CMOSStateInfo(CMOSState.Inverted , CMOSState.Enabled   , "B is not(A)",              1 , ""),
        new CMOSStateInfo(CMOSState.Inverted , CMOSState.Inverted  , "Both  not",                3 , ""),
        new CMOSStateInfo(CMOSState.Inverted , CMOSState.Disabled  , "A not only",               1 , "_p_n_off"),

        new CMOSStateInfo(CMOSState.Disabled , CMOSState.Enabled   , "B only",                   0 , "_p_n_off_p"),
        new CMOSStateInfo(CMOSState.Disabled , CMOSState.Inverted  , "B not only",               2 , "_p_n_off_p"),
        new CMOSStateInfo(CMOSState.Disabled , CMOSState.Disabled  , "OFF",                      0 , ""),
    };

    public CMOSStateInfo CMOS_State_Info
    {
        get
        {
            return CMOS_State_Combinations.FirstOrDefault(cfg => ((cfg.A == CMOS_State_A) && (cfg.B == CMOS_State_B)));
        }
    }

    /// <summary>
    /// Runs the full check, including the supported-format test.
    /// </summary>
    public bool Is_Valid { get { return Check(false).Num_Errors == 0; } }
    /// <summary>
    /// Matches by enum name, so both LVCMOS and SRL_LVCMOS count as LVCMOS. Every other mode is
    /// treated as differential.
    /// </summary>
    public bool Is_LVCMOS { get { return Mode.ToString().Contains("LVCMOS"); } }
    public bool Is_Differential { get { return !Is_LVCMOS; } }

    string_T IClockOutputFormat.Mode_String { get { return ToString(); } }

    string_T IClockOutputFormat.Mode_String_Short { get { return ToString(); } }

    double IClockOutputFormat.IO_Voltage { get { return Output.Supply_Group.Voltage; } }

    public string Label_Short
    {
        get
        {
            // An output left out of the frequency plan is labelled "OFF" whatever its mode.
            if (Output.Include_In_Freq_Plan == false)
            {
                return "OFF";
            }
            return Si55xxUtils.Long_Label(Mode);
        }
    }

    public string Label_Long
    {
        get
        {
            if (Output.Include_In_Freq_Plan == false)
            {
                return "OFF";
            }

            var str = Si55xxUtils.Long_Label(Mode);

            // For example, LVCMOS with A enabled and B disabled yields the mode label followed by
            // " A only".
            if (Is_LVCMOS)
            {
                str += " " + CMOS_State_Info.Label_Short;
            }

            return str;
        }
    }

    public override string ToString()
    {
        return Si55xxUtils.Long_Label(Mode);
    }

    public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
    {
        DesignCheckResult result = new DesignCheckResult();

        // The supported-mode test is skipped while incomplete data entry is being ignored.
        if (ignore_incomplete_data_entry == false)
        {
            if (!Supported_Formats().Contains(Mode))
            {
                var issue = result.Add_Error(PlanCalc.ExternalReferenceXtalPreCalc,
                    $"{Output.Name} output selected mode of {Si55xxUtils.Long_Label(Mode)} is not supported by this device"
                   );
            }
        }

        double min_khz = 8000;

        // Applies only to LVPECL_AC_Coupled: an error is raised when Output.Frequency compares
        // greater than null and less than min_khz.
        if (Mode == Si55xxOutputFormatModeID.LVPECL_AC_Coupled)
        {
            if ((RationalFraction.IsGreaterThan(Output.Frequency, null)) && (RationalFraction.IsLessThan(Output.Frequency, min_khz))) 
            {
                result.Add_Error(PlanCalc.FrequencyPlanCalc,
                    $"{Output.Name} output frequency cannot be less than {min_khz.RoundEng()}Hz when the selected output format is LVPECL");
            }
        }
        return result;
    }

    public void Write(PyCBProDictionary vars)
    {
        // Unrecognised modes throw NotSupportedException instead of writing nothing.
        switch (Mode)
        {
            case Si55xxOutputFormatModeID.LVPECL_AC_Coupled: Write_Differential(vars, "DIFF_S"); break;
            case Si55xxOutputFormatModeID.LVDS: Write_Differential(vars, "DIFF_HS"); break;
            case Si55xxOutputFormatModeID.S_LVDS: Write_Differential(vars, "DIFF_SLVDS"); break;
            case Si55xxOutputFormatModeID.LVCMOS: Write_LVCMOS(vars, "CMOS"); break;
            case Si55xxOutputFormatModeID.SRL_LVCMOS: Write_LVCMOS(vars, "CMOS_SLVL"); break;
            default: throw new NotSupportedException($"Mode {Mode} is not supported");
        }
    }

    private void Write_LVCMOS(PyCBProDictionary vars , string_T sysdef)
    {
        var info = CMOS_State_Info;

        // The system define is the base name plus the row's suffix. For example, CMOS with A
        // disabled and B enabled writes "CMOS_p_n_off_p" and CLKINV 0.
        Write_Differential(vars, sysdef + info.Py_Tag);
        vars.Set($"output{Output.Index}_clkinv_cmos", info.CLKINV);
    }

    private void Write_Differential(PyCBProDictionary vars , string_T sysdef)
    {
        vars.Set($"output{Output.Index}_system_define", sysdef);
    }

    public bool Is_Format_Supported(Si55xxOutputFormatModeID mode)
    {
        // LVPECL and LVDS are allowed only when the supply voltage is not exactly 1.8, and S_LVDS
        // only when it is exactly 1.8; both tests use exact double equality.
        if ((mode == Si55xxOutputFormatModeID.LVPECL_AC_Coupled) || (mode == Si55xxOutputFormatModeID.LVDS))
        {
            return (Output.Supply_Group.Voltage != 1.8);
        }
        if (mode == Si55xxOutputFormatModeID.S_LVDS)
        {
            return (Output.Supply_Group.Voltage == 1.8);
        }
        if (mode == Si55xxOutputFormatModeID.SRL_LVCMOS)
        {
            // SRL_LVCMOS also needs an output index of 16 or more and the feature flag to be on.
            // Any mode not tested above, such as LVCMOS, is always allowed.
            return (Output.Index >= 16) && FeatureFlags.Is_Enabled(FeatureFlag.SRL_LVCMOS);
        }
        return true;
    }

    public IEnumerable<Si55xxOutputFormatModeID> Supported_Formats()
    {
        // Lazily filters every enum value, so the result reflects the current voltage and flag
        // each time it is enumerated.
        return EnumUtils.Values<Si55xxOutputFormatModeID>().Where(mode => Is_Format_Supported(mode));
    }

    internal virtual void Set_Parent(Si55xxOutputConfig value)
    {
        // Takes the design from the parent output config so that keyed settings and Output refer
        // to the same design.
        Design = value.Design;
        Output = value;
    }
}

}
