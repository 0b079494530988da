/*
 * Derives Si5332 device facts from a design's part ID, revision and configuration: which features
 * and exports the part supports, how outputs and inputs are used, and which reference clock feeds
 * each output. Every property reads the wrapped Design again on each call, so answers follow
 * configuration changes at once; only the divider name list is built once and cached. For
 * reference clocks, Get_Reference_Clock_Freq maps an output's input source to an input frequency,
 * reaching PLL_Input_Source for PLL-fed outputs. The string helpers then divide that frequency by
 * the output's Static_R_Divider and format it. Multiprofile NVM usage is handed off to the shared
 * import/export utilities.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data.Export.CBP;
using Com.ValmeRix.Timing.Device.Si5332.Data.Multiprofile;
using Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// Binds the generic design meta base to the Si5332 design, config, input, output, PLL and
    /// profile types; the design passed to the constructor is what every member below queries.
    /// </summary>
    public class Si5332DesignMeta : DesignMeta<Si5332Design, Si5332Config,
        Si5332ClockInputConfig, Si5332ClockOutputConfig, FixedPLLID, Si5332DesignProfiles>
    {
        /// <summary>
        /// Null until Divider_Names is first read, then holds the same list instance for the life
        /// of this object.
        /// </summary>
        private List<DividerName> dividerNames;


        public Si5332DesignMeta(Si5332Design design) : base(design)
        {
        }

        /// <summary>
        /// True only when the crystal package selection is the automotive external crystal; every
        /// other selection returns false.
        /// </summary>
        public bool Run_Worst_Case_Power_Estimate { get { return Design.Config.Misc.Crystal_Package_Selection == Si5332PackageSelection.External_Crystal_Automotive; } }

        public override bool Supports_Multiprofile
        {
            get
            {
                // Si5332D is rejected first, so it never reaches the revision check below.
                if (Design.Part_ID == PartID.Si5332D)
                {
                    return false;
                }
                else if (Design.Part_ID == PartID.Si5332G
                    || Design.Part_ID == PartID.Si5332F
                    || Design.Part_ID == PartID.Si5332E
                    || Design.Part_ID == PartID.Si5332H
                    || Design.Part_ID == PartID.Si5332J
                    || Design.Part_ID == PartID.Si5332K
                    || Design.Part_ID == PartID.Si5332L
                    || Design.Part_ID == PartID.Si5332M)
                {
                    // Strictly later than revision C: a listed part at revision C itself returns
                    // false.
                    return Design.Device_Revision > Si5332DeviceRevision.C;
                }
                else return false;
            }
        }

        public bool Show_Package_Page
        {
            get
            {
                // The package page is shown exactly when an embedded crystal is supported, so both
                // follow the same part and revision rules.
                return this.Supports_Embedded_Crystal;
            }
        }

        public bool Supports_Embedded_Crystal
        {
            get
            {
                if (Design.Part_ID == PartID.Si5332D)
                {
                    return false;
                }
                else if (Design.Part_ID == PartID.Si5332G
                    || Design.Part_ID == PartID.Si5332F
                    || Design.Part_ID == PartID.Si5332E)
                {
                    return Design.Device_Revision > Si5332DeviceRevision.C;
                }
                else return false;
            }
        }

        /// <summary>
        /// True for the four listed part IDs; Is_One_Input_Clock_Buffer narrows this to one of
        /// them.
        /// </summary>
        public bool Is_Clock_Buffer { get { return Design.Part_ID == PartID.Si5340 || Design.Part_ID == PartID.Si5341 || Design.Part_ID == PartID.Si5342 || Design.Part_ID == PartID.Si5335; } }

        public bool Is_One_Input_Clock_Buffer { get { return Design.Part_ID == PartID.Si5341; } }

        public bool Is_Embedded_Crystal
        {
            // Reports the current crystal selection, not part capability;
            // Supports_Embedded_Crystal answers the capability question.
            get { return Is_Internal_Crystal_Selected(); }
        }

        public bool Is_Automotive
        {
            get
            {
                return Design.Config.Misc.Package_Type == Si5332PackageType.QFN_32_Automotive
                    || Design.Config.Misc.Package_Type == Si5332PackageType.QFN_40_Automotive
                    || Design.Config.Misc.Package_Type == Si5332PackageType.QFN_48_Automotive;
            }
        }

        public override bool Has_Register_Export_Pre_Post_Write_Sequence { get { return true; } }

        public bool Is_LVCMOS_Only { get { return Design.Part_ID == PartID.Si5332D; } }

        public bool Is_SS_Enabled
        {
            get
            {
                // Spread spectrum counts only when some output uses a divider with prefix "N";
                // then any entry in the whole spread spectrum list with either profile enabled
                // makes this true, even one for an N divider no output uses.
                if (Design.Config.Outputs.Items.Where(WZ => WZ.Divider.HasValue && WZ.Divider.Value.Prefix == "N").Any())
                {
                    Si5332SpreadSpectrumConfigList ss_configs = Design.Config.Misc.Spread_Spectrum_Configuration;
                    return ss_configs.Any(WZ => WZ.Profile1.Enabled || WZ.Profile2.Enabled);
                }
                return false;
            }
        }

        /// <summary>
        /// True if any input pin is set to this control function; Is_InSel_Enabled checks pin
        /// assignment by function instead.
        /// </summary>
        public bool Is_Input_Sel_0_Enabled { get { return Design.Config.Misc.Input_Pins.Any(WZ => WZ.Control_Function_Selection == Si5332PinControlledSelection.In_Sel_0); } }

        public bool Is_Input_Sel_1_Enabled { get { return Design.Config.Misc.Input_Pins.Any(WZ => WZ.Control_Function_Selection == Si5332PinControlledSelection.In_Sel_1); } }

        public int Max_Num_N_Dividers { get { return 2; } }

        public int Max_Num_O_Dividers { get { return 5; } }

        public List<DividerName> Divider_Names
        {
            get
            {
                if (dividerNames == null)
                {
                    dividerNames = new List<DividerName>();
                    // Builds seven names in fixed order: O with indices 0 to 4, then N with
                    // indices 0 and 1.
                    for (int index = 0; index < Max_Num_O_Dividers; index++)
                    {
                        dividerNames.Add(new DividerName("O", index));
                    }
                    for (int index = 0; index < Max_Num_N_Dividers; index++)
                    {
                        dividerNames.Add(new DividerName("N", index));
                    }
                }
                // The cached list itself is returned, so a caller that changes it changes what
                // later reads see.
                return dividerNames;
            }
        }

        public bool Use_PLL()
        {
            // Outputs that are off are skipped, so an off output set to the PLL source does not
            // make this true.
            return Design.Config.Outputs.Items.Where(WZ => WZ.Mode != ClockConfigMode.Off).Any(WZ => WZ.Input_Source == Si5332InputSource.PLL);
        }

        public Si5332ClockInputConfig PLL_Input_Source
        {
            get
            {
                // When an input-select pin is assigned, the first enabled input used as PLL or
                // Buffer_PLL is taken and the PLL_Source name is ignored; FirstOrDefault yields
                // null if no input qualifies.
                if (Is_InSel_Enabled)
                {
                    return Design.Config.Inputs.Items.Where(WZ => WZ.Mode != ClockConfigMode.Off && (WZ.Input_Use == Si5332UseType.PLL || WZ.Input_Use == Si5332UseType.Buffer_PLL)).FirstOrDefault();
                }

                String pll_source_str = Design.Config.Misc.PLL_Source;

                // Without input select, the PLL input is the input whose name is stored in
                // PLL_Source.
                return Design.Config.Inputs.Find_By_Name(pll_source_str);
            }
        }

        public bool Is_InSel_Enabled
        {
            get
            {
                if (Design.Config.Misc.Input_Pins.Check_Assignment(Si5332PinControlledFunction.Input_Select_0) ||
                    Design.Config.Misc.Input_Pins.Check_Assignment(Si5332PinControlledFunction.Input_Select_1))
                {
                    return true;
                }
                else return false;
            }
        }

        public double Max_Fout_No_Overrides
        {
            get
            {
                // A fresh design with only the part ID and revision copied gives the default
                // configuration, so user overrides in the current design cannot lower or raise
                // this maximum.
                Si5332Design max_fout_design = new Si5332Design(Design.Part_ID);
                max_fout_design.Device_Revision = Design.Device_Revision;
                //@note: this is the default PLL configuration
                return max_fout_design.Config.Outputs.Items.Max(WZ => WZ.Frequency_Ranges().Max(WW => WW.Max));
            }
        }

        /// <summary>
        /// Profile designs report no design ID support; only the top-level design does.
        /// </summary>
        public override bool Supports_Design_ID { get { return !Design.Is_Profile; } }

        public bool Is_Master_And_Outputs_In_Profile
        {
            get
            {
                // Only a master design can report profiled output frequencies; every other
                // multiprofile mode returns false.
                if (Multiprofile_Mode == MultiprofileMode.Master)
                {
                    return Design.Config.Profiles.Is_Profiled(Si5332MultiprofileFunction.Output_Frequencies);
                }
                return false;
            }
        }

        public override int Max_Num_Profile_Pins { get { return 5; } }

        public override IEnumerable<Si5332ClockOutputConfig> Assigned_Outputs()
        {
            // An output counts if it is flagged for the frequency plan, or if it is on and not fed
            // by the PLL; an active PLL-fed output counts only when flagged.
            return Config.Outputs.Items.Where(WZ => WZ.Include_In_Freq_Plan || (WZ.Mode != ClockConfigMode.Off && WZ.Input_Source != Si5332InputSource.PLL));
        }

        public String Get_Reference_Clock_String(Si5332ClockOutputConfig clock_output, RationalFraction.FormatMode mode = RationalFraction.FormatMode.Automatic, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.High, int max_decimal_places = 16)
        {
            RationalFraction reference_freq_Hz = Get_Reference_Clock_Freq(clock_output);
            // An unresolved reference or an off output gives placeholder text instead of a
            // frequency.
            if (reference_freq_Hz == null || clock_output.Mode == ClockConfigMode.Off)
            {
                return "No Assigned Input";
            }
            // Worked example: a 25 MHz reference with Static_R_Divider 2 is formatted as 12.5 MHz.
            return (reference_freq_Hz / clock_output.Static_R_Divider).ToFreqString(mode, repeating_decimal_mode, max_decimal_places);
        }

        public String[] Get_Reference_Clock_String_With_INSEL(Si5332ClockOutputConfig clock_output)
        {
            // For a PLL_Input output this returns two entries, IN0 then IN1; for any other source
            // it returns one, which is then used for both entries.
            RationalFraction[] reference_freqs = Get_Reference_Clocks_Freq_INSEL(clock_output);
            RationalFraction ref_freq0 = reference_freqs[0];
            RationalFraction ref_freq1 = reference_freqs.Length > 1 ? reference_freqs[1] : reference_freqs[0];

            // The divide is skipped for a null frequency, so an input with no frequency stays
            // null.
            if (ref_freq0 != null)
            {
                ref_freq0 = ref_freq0 / clock_output.Static_R_Divider;
            }
            if (ref_freq1 != null)
            {
                ref_freq1 = ref_freq1 / clock_output.Static_R_Divider;
            }
            // Both strings use decimal format with at most three decimal places, unlike the
            // caller-set format of Get_Reference_Clock_String.
            String ref_string0 = ref_freq0.ToFreqString(RationalFraction.FormatMode.Decimal, RationalFraction.HOL.High, 3);
            String ref_string1 = ref_freq1.ToFreqString(RationalFraction.FormatMode.Decimal, RationalFraction.HOL.High, 3);
            return new String[] { ref_string0, ref_string1 };
        }

        public RationalFraction[] Get_Reference_Clocks_Freq_INSEL(Si5332ClockOutputConfig clock_output)
        {
            // With input select either input may feed the PLL, so both IN0 and IN1 are returned
            // rather than the one PLL_Input_Source picks.
            if (clock_output.Input_Source == Si5332InputSource.PLL_Input)
            {
                List<RationalFraction> clock_rational_freq = new List<RationalFraction>();
                RationalFraction ref_freq0 = Design.Config.Inputs["IN0"].Frequency;
                RationalFraction ref_freq1 = Design.Config.Inputs["IN1"].Frequency;
                clock_rational_freq.Add(ref_freq0);
                clock_rational_freq.Add(ref_freq1);
                return clock_rational_freq.ToArray();
            }
            else
            {
                return new RationalFraction[] { Get_Reference_Clock_Freq(clock_output) };
            }
        }

        public RationalFraction Get_Reference_Clock_Freq(Si5332ClockOutputConfig clock_output)
        {
            switch (clock_output.Input_Source)
            {
                case Si5332InputSource.PLL_Input:
                    {
                        // The PLL input comes from PLL_Input_Source through Design.Meta; if no
                        // input is found or its frequency is null, control falls out of the switch
                        // to return null.
                        RationalFraction reference_freq = Design.Meta.PLL_Input_Source?.Frequency;
                        if (reference_freq != null)
                        {
                            return reference_freq;
                        }
                        break;
                    }
                // The source enum is one-based while input names are zero-based: source IN1 reads
                // input IN0 and source IN2 reads input IN1.
                case Si5332InputSource.IN1:
                    {
                        return Design.Config.Inputs["IN0"].Frequency;
                    }
                case Si5332InputSource.IN2:
                    {
                        return Design.Config.Inputs["IN1"].Frequency;
                    }
            }
            // Any other source, such as PLL, has no direct input reference and yields null.
            return null;
        }

        public void Set_Spread_Spectrum_Modulation(String n_divider_name, double modulation)
        {
            // The divider is matched by name within the spread spectrum configuration list.
            var ss_config = Design.Config.Misc.Spread_Spectrum_Configuration.Find_By_Name(n_divider_name);

            if (ss_config == null)
            {
                throw new ArgumentException("Cannot find spread spectrum configuration for divider " + n_divider_name);
            }
            // Only Profile1's modulation is set; Profile2 keeps its value.
            ss_config.Profile1.Modulation = modulation;
        }

        public override bool Supports_Export(StandardExportID id)
        {
            // Parts without in-system programming support no export of any kind, whatever the ID.
            if (!Design.Part.Supports_In_System_Programming)
            {
                return false;
            }

            switch (id)
            {
                case StandardExportID.CBP:
                case StandardExportID.Register_List:
                case StandardExportID.C_Header:
                    {
                        return true;
                    }
                // Configuration description and any ID not listed here are reported unsupported.
                case StandardExportID.Configuration_Description:
                    {
                        return false;
                    }
            }
            return false;
        }

        private bool Is_Internal_Crystal_Selected() 
        {
            // Only the internal 50 MHz crystal selection counts as embedded; automotive and other
            // external selections return false.
            return Design.Config.Misc.Crystal_Package_Selection == Si5332PackageSelection.Internal_50M_Crystal;
        }

        protected override IMultiprofileNVMUsage Do_Compute_Multiprofile_NVM_Usage()
        {
            // The multiprofile NVM usage is computed by the shared import/export utilities,
            // passing this design with the fixed flags true and false.
            return Si5332ImportExportUtils.Evaluate_Multiprofile(Design, true, false);
        }
    }
}
