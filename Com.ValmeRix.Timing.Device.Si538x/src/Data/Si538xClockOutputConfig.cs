/*
 * Models one clock output of a device design: its driver format, disabled state, assigned PLL,
 * divider use and JESD204 pair config. It derives the frequency ranges and fixed frequency lists
 * the output may take from part grade, architecture and planner settings, and Frequency_Ranges
 * prefers a fixed list over the limits built by Max_Output_Freq, Min_Output_Freq and
 * Find_Full_Range. Check and Calc_Error gather errors, warnings and notes, and
 * Check_For_100fs_Warning scans the other assigned outputs nearest first. Setting PLL or
 * PTP_Function_ID pushes changes into the design's Si5388 config, and OnPropertyChanged turns
 * Frequency changes into N_Divider changes and JESD204 changes into PLL reassignments.
 * Post_Deserialize re-links Format and JESD204 to the design after loading.
 */
using A;
using HzRangesDouble = A.FrequencyRangeList;
using Com.ValmeRix.Timing.Core.MathEx;
using Com.ValmeRix.Timing.Device.Data;
using static Com.ValmeRix.Timing.Device.Data.Crosstalk;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    [Serializable]
    [VT]
    public partial class Si538xClockOutputConfig : DesignCrosstalkativeClockOutputConfig<Si538xDesign, Si538xClockOutputFormat, Si538xPLLID>, ISi538xDesignComponent
    {
        #region Fields
        public bool Low_Jitter;
        #endregion



        #region Keys
        /// <summary>
        /// Property keys: the stored values are read through SLZ and written through TLZ or OLZ
        /// under these names, and OnPropertyChanged compares the changed property name against
        /// N_Divider_Key and JESD204_Key.
        /// </summary>
        public static string PTP_Function_ID_Key = XDF.ZZ(267514);
        public static string JESD204_Key = XDF.ZZ(267592);
        public static readonly string N_Divider_Key = XDF.ZZ(271427);
        public static readonly string Disabled_State_Key = XDF.ZZ(271446);
        #endregion



        #region Constructors
        /// <summary>
        /// This constructor is provided only for serialization purposes.
        /// </summary>
        public Si538xClockOutputConfig() : this((Si538xDesign)null, 0, null)
        {
        }

        /// <summary>
        /// With a null design, as from the parameterless constructor, only the base is set, so
        /// Format, Disabled_State, PLL and JESD204 stay unset until Post_Deserialize runs.
        /// Otherwise the output starts as LVPECL at 2.5 V with a StopLow disabled state.
        /// </summary>
        public Si538xClockOutputConfig(Si538xDesign design, int index, string name) : base(design, index, name)
        {
            if (design != null)
            {
                this.Format = new  Si538xClockOutputFormat(this);
                this.Format.Mode = OutputModeID.LVPECL;
                this.Format.IO_Voltage = 2.5;
                this.Disabled_State = OutputDisabledStateID.StopLow;
                // PLL choice: Si5380_D_GM parts get PLL D, other multi-PLL parts get none, and
                // single-PLL parts get A.
                if (design.Part_ID == PartID.Si5380_D_GM)
                {
                    this.PLL = Si538xPLLID.D;
                }
                else if (design.Part.Num_PLLs > 1)
                {
                    // Leaving PLL null on a multi-PLL part keeps Is_Ready_For_Frequency_Entry
                    // false when more than one PLL is available. It also makes Check report a
                    // missing PLL until one is chosen.
                    this.PLL = null;
                }
                else
                {
                    // There is only one PLL in this chip.  Just set it to PLLA
                    this.PLL = Si538xPLLID.A;
                }

                // Built last because it takes this output, whose Format and PLL are already set at
                // this point.
                this.JESD204 = new Si538xClockPairConfig(this.Design, this);
            }
        }
        #endregion



        #region Properties
        /// <summary>
        /// Looks this output up in the design's frequency plan and returns its Fid. Any exception
        /// from the lookup becomes null, so callers must expect null whenever no plan entry can be
        /// found.
        /// </summary>
        public RationalFraction OID_Frequency
        {
            get
            {
                try
                {
                    return this.Design.Plan.Find(this).Fid;
                }
                catch
                {
                    return null;
                }
            }
        }

        public int? N_Divider
        {
            get
            {
                // Outside construction and deserialization, and when the design enforces P-like N
                // divider rules, the computed Fixed_N_Divider replaces the stored value. The
                // setter still stores its value, and that value is returned again once enforcement
                // is off.
                if (!this.Design.Is_Constructing_Or_Deserializing && (this.Design.Meta.Enforce_P_Like_N_Divider_Restrictions))
                {
                    return this.Fixed_N_Divider;
                }
                return this.SLZ<int?>(N_Divider_Key);
            }
            set 
            {
                this.TLZ(N_Divider_Key, value);
            }
        }


        /// <summary>
        /// Gives null for parts that are not P-like grades. For P-like grades the tests run in
        /// order and the first match wins. If this output is 125 or 200 MHz and the assigned
        /// outputs hold both 125 and 200 MHz, 200 MHz gets 3 and 125 MHz gets 4 (or 2 when
        /// Max_Num_N_Dividers is not 5). Next, 156.25 or 155.52 MHz in PICAL domain 1 gets 0, and
        /// 312.5 or 625 MHz in domain 1 gets 1. Then the listed even frequencies get 4 or 2, and
        /// any other frequency gets 2.
        /// </summary>
        public int? Fixed_N_Divider
        {
            get
            {
                if (this.Design.Meta.Is_P_Like_Grade)
                {
                    double freq_125M = 125e6;
                    double freq_200M = 200e6;
                    if (this.Frequency == RationalFraction.Of(freq_125M) || this.Frequency == RationalFraction.Of(freq_200M))
                    {
                        var clocks = this.Design.Meta.Assigned_Outputs();
                        if (clocks.Any(clock => clock.Frequency == RationalFraction.Of(125e6)))
                        {
                            if (clocks.Any(clock => clock.Frequency == RationalFraction.Of(200e6)))
                            {
                                if (this.Frequency == RationalFraction.Of(freq_200M))
                                {
                                    return 3;
                                }
                                else if(this.Frequency == RationalFraction.Of(freq_125M))
                                { 
                                    return this.Design.Meta.Max_Num_N_Dividers == 5 ? 4 : 2;
                                }
                                // Cannot be reached by values passing the outer test, since that
                                // test already narrowed Frequency to 125 or 200 MHz.
                                throw new NotSupportedException();

                            }
                        }
                    }

                    // A 156.25 MHz output outside PICAL domain 1 skips this step and ends at the
                    // final return of 2.
                    if (this.Frequency == RationalFraction.Of(156.25e6) || this.Frequency == RationalFraction.Of(155.52e6))
                    {
                        if (this.PICAL_Domain == 1)
                        {
                            return 0;
                        }
                    }
                    if (this.Frequency == RationalFraction.Of(312.5e6) || this.Frequency == RationalFraction.Of(625e6))
                    {
                        if (this.PICAL_Domain == 1)
                        {
                            return 1;
                        }
                    }

                    double[] evenly_distributed_freqs = new double[]{ 25e6, 50e6, 100e6, 125e6, 200e6 };
                    // Compares Frequency_Double against the array by exact double equality. For
                    // example, 50 MHz returns 4 on a part with Max_Num_N_Dividers of 5, and 3 MHz
                    // falls through to 2.
                    if (evenly_distributed_freqs.Contains(this.Frequency_Double))
                    {
                        return this.Design.Meta.Max_Num_N_Dividers == 5 ? 4 : 2;
                    }

                    return 2;
                }
                return null;
            }
        }

        /// <summary>
        /// Integer view of PLL. It is excluded from XML because PLL itself carries the value. A
        /// null value maps to a null PLL, and any other value is cast straight to Si538xPLLID.
        /// </summary>
        [XmlIgnore]
        public int? PLL_Index
        {
            get
            {
                if (this.PLL == null)
                {
                    return null;
                }
                return (int)this.PLL;
            }
            set
            {
                if (value == null)
                {
                    this.PLL = null;
                }
                else
                {
                    this.PLL = (Si538xPLLID)value;
                }
            }
        }
        /// <summary>
        /// Every assignment, null included, makes the Si5388 config refresh from the outputs. The
        /// null-conditional chain skips the refresh when Design, Config or Si5388 is missing.
        /// </summary>
        public override Si538xPLLID? PLL 
        {
            get => base.PLL;
            set
            {
                base.PLL = value;
                this.Design?.Config?.Si5388?.Update_From_Outputs();
            }
        }

        /// <summary>
        /// Indexes the design's PLL configs by the assigned PLL. It is null when no PLL is
        /// assigned, so callers such as Is_Forced_Free_Run_Output and ToString test it first.
        /// </summary>
        public Si538xPLLConfig PLL_Config
        {
            get
            {
                if (this.PLL != null)
                {
                    return this.Design.Config.PLLs[(Si538xPLLID)this.PLL];
                }
                return null;
            }
        }

        /// <summary>
        /// Unused outputs never use an N divider. Otherwise the architecture decides. For Si5381,
        /// PLL index 1 gives Output, any other PLL gives PLL, and no PLL gives None. An
        /// architecture without a case here throws NotSupportedException, so a new Arch_ID needs a
        /// case added.
        /// </summary>
        public NDivider.UseID N_Divider_Use
        {
            get
            {
                if (this.Mode == ClockConfigMode.Unused)
                {
                    return NDivider.UseID.None;
                }
                switch (this.Design.Arch_ID)
                {
                    case Si538xArchID.Si5345:
                    case Si538xArchID.Si5341:
                    case Si538xArchID.Si5380:
                        return NDivider.UseID.Output;

                    case Si538xArchID.Si5347:
                    case Si538xArchID.Si5348:
                        if (this.PLL_Index != null)
                        {
                            return NDivider.UseID.PLL;
                        }
                        return NDivider.UseID.None;

                    case Si538xArchID.Si5381:
                        if (this.PLL_Index == 1)
                        {
                            return NDivider.UseID.Output;
                        }
                        else if (this.PLL_Index != null)
                        {
                            return NDivider.UseID.PLL;
                        }
                        return NDivider.UseID.None;
                }
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Recomputed from the current Frequency on every read, so it changes as soon as the
        /// frequency changes.
        /// </summary>
        public int PICAL_Domain
        {
            get
            {
                return this.Design.Meta.PICAL_Domain(this.Frequency);
            }
        }

        /// <summary>
        /// Applies only to P-like grades where the design enforces output frequency limits for this
        /// output. On Si5381_P_GM, outputs with Index 0 or 1 get the domain 1 list together with
        /// 125 MHz passed to RationalFraction.HF, and higher indexes get domains 1 and 2. On
        /// Si5383/Si5384_P_GM the tiers follow Supply_Index: up to 1, exactly 2 (with 50 and 100
        /// MHz removed), 3 to 6, then all domains. Parts not listed in the switch fall through to
        /// the Si5380_C_GM list or the base.
        /// </summary>
        public override IEnumerable<RationalFraction> Fixed_Frequencies
        {
            get
            {
                if (this.Design.Meta.Is_P_Like_Grade && this.Design.Meta.Enforce_P_Like_Output_Frequency_Restrictions(this))
                {
                    switch (this.Design.Part_ID)
                    {
                        case PartID.Si5380_P_GM: return this.Design.Part_Grade_Fixed_Info.Output_Frequencies_PICAL(1);
                        case PartID.Si5381_P_GM:
                            if (this.Index <= 1)
                            {
                                return RationalFraction.HF(this.Design.Part_Grade_Fixed_Info.Output_Frequencies_PICAL(1), RationalFraction.Of(125e6));
                            }
                            return this.Design.Part_Grade_Fixed_Info.Output_Frequencies_PICAL(1, 2);
                        case PartID.Si5383_P_GM:
                        case PartID.Si5384_P_GM:
                            if (this.Supply_Index <= 1)
                            {
                                return RationalFraction.HF(this.Design.Part_Grade_Fixed_Info.Output_Frequencies_PICAL(1), RationalFraction.Of(125e6));
                            }
                            else if (this.Supply_Index == 2)
                            {
                                return this.Design.Part_Grade_Fixed_Info.Output_Frequencies_PICAL(1, 2).Where(freq => freq != RationalFraction.Of(50e6) && freq != RationalFraction.Of(100e6));
                            }
                            else if (this.Supply_Index <= 6)
                            {
                                return this.Design.Part_Grade_Fixed_Info.Output_Frequencies_PICAL(1, 2);
                            }
                            return this.Design.Part_Grade_Fixed_Info.Output_Frequencies_PICAL();

                    }
                }
                if (this.Design.Part_ID == PartID.Si5380_C_GM)
                {
                    return Si538xGlobals.Si5380_Output_Frequencies;
                }
                return base.Fixed_Frequencies;
            }
        }

        /// <summary>
        /// Order of precedence: a non-empty fixed frequency list, then LVCMOS limits, then the full
        /// multi-N range when it is allowed, then 1 Hz aware limits, and finally
        /// Min_Output_Freq..Max_Output_Freq.
        /// </summary>
        public override HzRangesDouble Frequency_Ranges()
        {
            var planner_config = this.Design.Planner_Config;
            if (this.Fixed_Frequencies.Any())
            {
                return HzRangesDouble.GZ(this.Fixed_Frequencies);
            }
            if (this.Format.Is_LVCMOS)
            {
                var retval = new HzRangesDouble();
                retval.Add(new HertzRangeDouble(100, Max_Output_Freq()));
                if (this.Design.Meta.One_Hertz_Capable_Outputs.Contains(this))
                {
                    // Inserted at position 0 so the 1 Hz point comes before the 100 Hz..max range.
                    retval.Insert(0, new HertzRangeDouble(1, 1));
                }
                return retval;
            }

            // The full range is open to extended-frequency parts, H parts, and Si5349 outputs on
            // PLL B.
            bool may_use_full_range = this.Design.Meta.Is_41_45_Extended_Frequency_Part
                || this.Design.Meta.Is_H_Part
                || (this.Design.Variant_ID == Si538xVariantID.Si5349 && this.PLL == Si538xPLLID.B);
            if (may_use_full_range)
            {
                // Si5349 always computes explicit limits. Other parts do so when a fixed Fvco is
                // set, or when Fvco_Min and Fvco_Max are both set and more than 500,000 apart. For
                // example, limits 1e6 apart skip Find_Full_Range and fall through to the limits
                // built below.
                bool should_calculate_limits_explicitly = this.Design.Variant_ID == Si538xVariantID.Si5349;
                if (planner_config.Has(Si538xFreqPlannerPropertyID.Fvco_Set))
                {
                    should_calculate_limits_explicitly = true;
                }
                else if (planner_config.Has(Si538xFreqPlannerPropertyID.Fvco_Min)
                    && planner_config.Has(Si538xFreqPlannerPropertyID.Fvco_Max))
                {
                    var solver = Si538xFreqPlanSolver.Create_Solver(this.Design);
                    if ((solver.Fvco_Max - solver.Fvco_Min) > 500_000d)
                    {
                        should_calculate_limits_explicitly = true;
                    }
                }
                if (!should_calculate_limits_explicitly)
                {
                    return Find_Full_Range();
                }
            }

            if (this.Design.Meta.Supports_1Hz_Output)
            {
                if (this.Design.Meta.One_Hertz_Capable_Outputs.Contains(this))
                {
                    // On the Clone result, the last range's Max is lowered or raised to
                    // Max_Output_Freq, and the lower ranges keep the part's values.
                    var rngs = this.Design.Part.Freq_Out_Ranges.Clone();
                    rngs.Last().Max = Max_Output_Freq();
                    return rngs;
                }
                // On parts supporting 1 Hz output, outputs that are not 1 Hz capable start at 100
                // Hz.
                return new HzRangesDouble { new HertzRangeDouble(100, Max_Output_Freq()) };

            }
            return new HzRangesDouble { new HertzRangeDouble(Min_Output_Freq(), Max_Output_Freq()) };
        }

        /// <summary>
        /// HiZ is never valid. Tristate is also rejected for HCSL and LVCMOS. Check reports an
        /// invalid state as an error unless incomplete entry is being ignored.
        /// </summary>
        public bool Is_Disabled_State_Valid
        {
            get
            {
                switch (this.Format.Mode)
                {
                    case OutputModeID.HCSL:
                    case OutputModeID.LVCMOS:
                        return this.Disabled_State != OutputDisabledStateID.Tristate && this.Disabled_State != OutputDisabledStateID.HiZ;
                }

                return this.Disabled_State != OutputDisabledStateID.HiZ;
            }
        }

        public bool Is_Assigned_To_ZDB
        {
            get
            {
                // Matches the ZDB output by Name string, so renaming an output changes the result.
                if (this.Design.Meta.Is_ZDB_Enabled && this.Design.Config.ZDB.Output == this.Name)
                {
                    return true;
                }
                return false;
            }
        }

        public bool Is_Forced_Free_Run_Output
        {
            get
            {
                // Any output on a PLL with free run enabled counts as forced free run, except on
                // the Si5341 architecture.
                if (this.PLL_Config != null && this.PLL_Config.Free_Run_Enable && this.Design.Arch_ID != Si538xArchID.Si5341)
                {
                    return true;
                }
                return false;
            }
        }

        public override bool Is_Ready_For_Frequency_Entry
        {
            get
            {
                if (!base.Is_Ready_For_Frequency_Entry)
                {
                    return false;
                }
                // A PLL must be chosen before a frequency can be entered whenever more than one
                // PLL is available.
                if (this.PLL == null && (this.Design.Meta.Num_PLLs_Avail > 1))
                {
                    return false;
                }
                return true;
            }
        }

        public override ClockEditMode Edit_Mode
        {
            get
            {
                // The fanout output becomes advisory-only when the Si5388 runs in BC mode and the
                // design has a 1 Hz output.
                bool has_1pps_cascade_source = this.Design.Config.Si5388?.Mode == Si5388ModeID.BC && this.Design.Meta.Has_1Hz_Output;
                if (has_1pps_cascade_source && this.Design.Meta.One_Hertz_Fanout_Output == this)
                {
                    return ClockEditMode.Freq_Advisory;
                }
                return base.Edit_Mode;
            }
        }


        public override bool Include_In_Parent_List_Checks
        {
            get
            {
                // Outputs assigned to ZDB are left out of the parent's list checks.
                return !this.Is_Assigned_To_ZDB;
            }
        }

        public OutputDisabledStateID Disabled_State
        {
            get
            {
                return this.SLZ<OutputDisabledStateID>(Disabled_State_Key);
            }
            set
            {
                this.TLZ(Disabled_State_Key, value);
            }
        }

        public double? Frequency_Requiring_High_Speed_Diff
        {
            get
            {
                // Casts the die revision enum to int. Revision 4 or later, or any H part, sets the
                // threshold at 900e6 + 300e6 * 2 = 1.5 GHz; otherwise there is none.
                bool is_H_part_high_speed_enabled = (int)this.Design.Die_Revision_For_Write >= 4;
                if (is_H_part_high_speed_enabled || this.Design.Meta.Is_H_Part)
                {
                    return 900e6 + 300e6 * 2;
                }
                return null;
            }
        }

        public bool Frequency_Requires_Format_Changed_To_High_Speed
        {
            get
            {
                if (this.Frequency != null)
                {
                    if (Frequency_Requiring_High_Speed_Diff != null)
                    {
                        // Strictly greater than: for example, 1.6 GHz in plain LVPECL returns
                        // true, and exactly 1.5 GHz returns false from both this check and the one
                        // below.
                        if (this.Frequency > RationalFraction.Of((double)Frequency_Requiring_High_Speed_Diff))
                        {
                            return this.Format.Mode != OutputModeID.LVPECL_High_Speed;
                        }
                    }
                }
                return false;
            }
        }

        public bool Frequency_Requires_Format_Changed_To_Non_High_Speed
        {
            get
            {
                if (this.Frequency != null)
                {
                    if (Frequency_Requiring_High_Speed_Diff != null)
                    {
                        // Mirror of the check above: below 1.5 GHz, a format still set to
                        // LVPECL_High_Speed needs changing back.
                        if (this.Frequency < RationalFraction.Of((double)Frequency_Requiring_High_Speed_Diff))
                        {
                            return this.Format.Mode == OutputModeID.LVPECL_High_Speed;
                        }
                    }
                }
                return false;
            }
        }

        public override bool Is_Relocatable_Output
        {
            get
            {
                // A 1 Hz output is never relocatable, and neither is the fanout output while the
                // design has a 1 Hz output.
                if (this.Frequency_Double == 1.0)
                {
                    return false;
                }
                if (this == this.Design.Meta.One_Hertz_Fanout_Output)
                {
                    if (this.Design.Meta.Has_1Hz_Output)
                    {
                        return false;
                    }
                }
                return base.Is_Relocatable_Output;
            }
        }

        public Si5388PTPFunctionID PTP_Function_ID
        {
            get
            {
                return this.SLZ<Si5388PTPFunctionID>(PTP_Function_ID_Key);
            }
            set
            {
                // The Si5388 config refreshes on every set. A plan recalculation is requested only
                // when TLZ returns true.
                var setter_fired = this.TLZ(PTP_Function_ID_Key, value);
                this.Design?.Config?.Si5388?.Update_From_Outputs();
                if (setter_fired)
                {
                    this.Design?.OnFreqPlanNeedsCalc(XDF.ZZ(267545));
                }
            }
        }

        public override bool Supports_Phase_Noise_Sim
        {
            get
            {
                // Phase noise simulation is offered only on Si5380 variants, and on Si5381 outputs
                // driven by PLL B.
                if ((this.Design.Variant_ID == Si538xVariantID.Si5380))
                {
                    return true;
                }
                if ((this.Design.Variant_ID == Si538xVariantID.Si5381)
                    && (this.PLL == Si538xPLLID.B))
                {
                    return true;
                }
                return false;
            }
        }

        public Si538xClockPairConfig JESD204
        {
            get
            {
                return this.SLZ<Si538xClockPairConfig>(JESD204_Key);
            }
            set
            {
                this.OLZ(JESD204_Key, value);
            }
        }

        /// <summary>
        /// The cap is 30 MHz when the design has an Si5388; otherwise it is 2 * 2^24 = 33,554,432.
        /// It limits the fanout output in Calc_Error and Max_Output_Freq.
        /// </summary>
        double Max_Cascade_Out_In_1Hz_Mode
        {
            get
            {
                if (this.Design.Si5388 != null)
                {
                    return 30e6;
                }
                return 2 * Math.Pow(2, 24);
            }
        }

        public bool Is_100fs_Output
        {
            get
            {
                // Only PICAL domain 1 outputs can count as 100 fs outputs, and only when
                // Check_For_100fs_Warning finds nothing.
                if (this.PICAL_Domain == 1)
                {
                    return !this.Has_100fs_Warning();
                }
                return false;
            }
        }
        #endregion



        #region Methods
        public override string ToString(RationalFraction.FormatMode frac_mode, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.Auto, int max_decimal_places = 16)
        {
            var retval = base.ToString(frac_mode, repeating_decimal_mode, max_decimal_places);
            // && binds tighter than ||. The base text is returned alone for single-PLL parts, for
            // modes other than Enabled or Disabled, and when no PLL config is assigned. Otherwise
            // the PLL's user name is appended.
            if (this.Design.Part.Num_PLLs == 1 || this.Mode != ClockConfigMode.Enabled && this.Mode != ClockConfigMode.Disabled || this.PLL_Config == null)
            {
                return retval;
            }
            return retval + XDF.ZZ(267607) + this.PLL_Config.User_Name;
        }

        public void Write(Si538xEasyDUT edut)
        {
            // On Si5348, the 1 Hz fanout output that is Unused while a 1 Hz output exists is
            // written as Disabled, not Unused. Its format and disabled state are still written.
            if (this.Design.Arch_ID == Si538xArchID.Si5348 && this == this.Design.Meta.One_Hertz_Fanout_Output)
            {
                if (this.Mode == ClockConfigMode.Unused && this.Design.Meta.Has_1Hz_Output)
                {
                    edut.Set_Output_State(this.Index, Si538xEasyDUT.OutputClockState.Disabled);
                    this.Format.Write(edut, this.Disabled_State, this.Index);
                    return;
                }

            }

            Si538xEasyDUT.OutputClockState ocs;
            switch (this.Mode)
            {
                case ClockConfigMode.Unused: ocs = Si538xEasyDUT.OutputClockState.Unused; break;
                case ClockConfigMode.Disabled: ocs = Si538xEasyDUT.OutputClockState.Disabled; break;
                case ClockConfigMode.Enabled: ocs = Si538xEasyDUT.OutputClockState.Enabled; break;
                // Any ClockConfigMode other than Unused, Disabled or Enabled throws here, before
                // anything reaches the device.
                default: throw new Exception(XDF.ZZ(267616));
            }
            edut.Set_Output_State(this.Index, ocs);
            this.Format.Write(edut, this.Disabled_State, this.Index);
        }

        public override string Calc_Error(string prop_name)
        {
            // No errors are reported while edits are being applied, and the BC mode fanout output
            // returns no error here either.
            if (this.Design.Meta.Applying_Edits > 0)
            {
                return string.Empty;
            }
            if (this == this.Design.Meta.One_Hertz_Fanout_Output)
            {
                if (this.Design.Config.Si5388?.Mode == Si5388ModeID.BC)
                {
                    return "";
                }
            }
            if (this.Design.Meta.One_Hertz_Capable_Outputs.Contains(this))
            {
                // Strictly above 1 Hz: a 1 Hz capable output set to 1 Hz skips the minimum check.
                // One set to 50 Hz, below the part minimum, gets an error naming the part's range.
                if (this.Frequency_Double > 1)
                {
                    if (this.Frequency_Double < this.Design.Part.Freq_Out_Ranges.Min)
                    {
                        return HYL.GZ(XDF.ZZ(267669), this.Name, Units.CZ(this.Design.Part.Freq_Out_Ranges.Min), Units.CZ(this.Design.Part.Freq_Out_Ranges.Max), this.Frequency.ToFreqString());
                    }
                }
            }
            if (this.Design.Arch_ID == Si538xArchID.Si5348)
            {
                if (this == this.Design.Meta.One_Hertz_Fanout_Output)
                {
                    var this_clock = this;
                    var one_hertz_enabled = this.Design.Meta.One_Hertz_Enabled_Outputs;
                    if (this_clock.Include_In_Freq_Plan && one_hertz_enabled.Any())
                    {
                        // Rejects the fanout output when IZ() is true for its frequency or its
                        // numerator N is odd. For example, a frequency held as 25/2 has N = 25 and
                        // is rejected.
                        if (this_clock.Frequency.IZ() || this_clock.Frequency.N % 2 != 0)
                        {
                            return XDF.ZZ(267774) + this.Design.Meta.One_Hertz_Enabled_Output_Names + XDF.ZZ(267803) + this_clock.Name + XDF.ZZ(267824);
                        }
                        // Above Max_Cascade_Out_In_1Hz_Mode the fanout output is rejected. With an
                        // Si5388 that means anything over 30 MHz.
                        if (this_clock.Frequency_Double > this.Max_Cascade_Out_In_1Hz_Mode)
                        {
                            return XDF.ZZ(267893) + this.Design.Meta.One_Hertz_Capable_Output_Names + XDF.ZZ(121655) + this_clock.Name + XDF.ZZ(267936) + Units.CZ(this.Max_Cascade_Out_In_1Hz_Mode);
                        }
                    }
                }
            }
            // All other cases defer to the base class rules.
            return base.Calc_Error(prop_name);
        }

        /// <summary>
        /// Builds the result in order. First comes the fanout warning, then an early return for
        /// Unused outputs, and for ZDB outputs when incomplete entry is ignored. Then come the
        /// frequency, disabled state, Tristate and format checks, the low-frequency and Disabled
        /// warnings, the PLL errors, the JESD204 checks and the 100 fs note.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            var retval = new DesignCheckResult();

            if (this == this.Design.Meta.One_Hertz_Fanout_Output)
            {
                if ((this.Mode == ClockConfigMode.Unused) && (this.Design.Meta.Has_1Hz_Output))
                {
                    var fanout_output = this.Design.Meta.One_Hertz_Fanout_Output;
                    // Warns when the fanout output is Unused although the design has a 1 Hz
                    // output. Its Name and Index are worked into both the warning and the
                    // footnote.
                    retval.Add_Warning(PlanCalc.Unknown,
                        XDF.ZZ(267985) + fanout_output.Name + XDF.ZZ(267996) + this.Design.Meta.One_Hertz_Enabled_Output_Names + XDF.ZZ(268041) +
                        ((DesignClockIndexedConfig<Si538xDesign>)fanout_output).Index.ToString()).Footnote =
                        fanout_output.Name + XDF.ZZ(268154) +
                        this.Design.Meta.One_Hertz_Enabled_Output_Names + XDF.ZZ(268209) +
                        ((DesignClockIndexedConfig<Si538xDesign>)fanout_output).Index.ToString() + XDF.ZZ(268353) +
                        ((DesignClockIndexedConfig<Si538xDesign>)fanout_output).Index.ToString() + XDF.ZZ(268541) +
                        this.Design.Meta.One_Hertz_Enabled_Output_Names + XDF.ZZ(268550);
                }
            }
            // Unused outputs get at most the fanout warning above and nothing more.
            if (this.Mode == ClockConfigMode.Unused)
            {
                return retval;
            }
            if (this.Is_Assigned_To_ZDB && ignore_incomplete_data_entry)
            {
                return retval;
            }
            retval.Add(this.Check_Frequency(ignore_incomplete_data_entry));

            if (this.Mode == ClockConfigMode.Enabled || this.Mode == ClockConfigMode.Disabled)
            {
                if (!this.Is_Disabled_State_Valid && !ignore_incomplete_data_entry)
                {
                    retval.Add_Error(PlanCalc.Unknown, XDF.ZZ(268569), this.Name, TimingUtils.ToString(Disabled_State));
                }
                if (this.Disabled_State == OutputDisabledStateID.Tristate)
                {
                    retval.Add_Warning(PlanCalc.Unknown, XDF.ZZ(268638), this.Name).Footnote = XDF.ZZ(268729);
                }
                // The format's own checks are added under the output name with the same
                // incomplete-entry flag.
                retval.Add(ignore_incomplete_data_entry, this.Name + XDF.ZZ(106532), this.Format);
            }

            if (this.Mode == ClockConfigMode.Enabled && this.Is_Freq_Valid)
            {
                // Enabled outputs with a valid frequency below 300 kHz are warned. The exception
                // is output index 5 when the design has FW1pps.
                if (this.Frequency_Double < 300_000)
                {
                    if (this.Design.FW1pps == null || this.Index != 5)
                    {
                        string minFreqText = Units.CZ(300_000d);
                        retval.Add_Warning(PlanCalc.Unknown, XDF.ZZ(269051), this.Name, minFreqText).Footnote = XDF.ZZ(269104) + minFreqText + XDF.ZZ(269175) + minFreqText + XDF.ZZ(269567);
                    }

                }
            }
            if (this.Mode == ClockConfigMode.Disabled)
            {
                _ = retval.Add_Warning(PlanCalc.Unknown, XDF.ZZ(269821), this.Name);
            }

            // On multi-PLL parts a missing PLL is an error unless incomplete entry is ignored. An
            // assigned PLL that the design does not count as used is always an error.
            if (this.Design.Part.Num_PLLs > 1)
            {
                if (this.PLL == null)
                {
                    if (!ignore_incomplete_data_entry)
                    {
                        _ = retval.Add_Error(PlanCalc.Planner, XDF.ZZ(269942), this.Name);
                    }
                }
                else
                {
                    if (!this.Design.Meta.Is_PLL_Used((int)this.PLL))
                    {
                        retval.Add_Error(PlanCalc.Planner, XDF.ZZ(269987), this.Name, this.PLL_Config.Name, this.PLL_Config.Name);
                    }
                }
            }
            if (this.JESD204 != null)
            {
                retval.Add(this.JESD204.Check_Other(ignore_incomplete_data_entry));
            }

            // Only P-like grades get the 100 fs check, and here it runs with run_if_output_unused
            // false.
            if (this.Design.Meta.Is_P_Like_Grade)
            {
                var warning100fs = this.Check_For_100fs_Warning(false);
                if (!string.IsNullOrEmpty(warning100fs))
                {
                    _ = retval.Add_Note(warning100fs);
                }
            }

            return retval;
        }

        public Si538xEasyDUT.OutputDriverConfig Format_DUT_Config()
        {
            return this.Format.DUT_Config(this.Disabled_State);
        }

        public bool Has_100fs_Warning()
        {
            return !string.IsNullOrEmpty(this.Check_For_100fs_Warning(false));
        }


        /// <summary>
        /// The first five values are the states that Check_For_P_Grade_State sets; it never sets
        /// the rest.
        /// </summary>
        public enum PGradeStateID
        {
            UnusedLowJitterSupported,
            UnusedStandardOnlySupported,
            UsedLowJitterFreqOK,
            UsedLowJitterFreqNotOK,
            UsedStandardFreq,
            // The output jitter check's states: values of their own
            Good,
            Not_Good,
            Not_Good_But_You_Have_Not_Done_Anything,
            Undetermined,
            Warn_X_Label_Conflict,
        }

        public class PGradeStateInfo
        {
            public PGradeStateID ID;
            public string Reason;
        }

        /// <summary>
        /// The 100 fs check runs, with unused outputs included, only for domain 1 or Unused
        /// outputs, and an empty result means the low-jitter frequency is fine. For example, a used
        /// domain 2 output gets UsedStandardFreq with no Reason, and an Unused output that fails
        /// gets UnusedStandardOnlySupported together with the failure text.
        /// </summary>
        public PGradeStateInfo Check_For_P_Grade_State()
        {
            var retval = new PGradeStateInfo();
            string reason = "";
            bool low_jitter_freq_ok = false;
            if (this.PICAL_Domain == 1 || this.Mode == ClockConfigMode.Unused)
            {
                reason = this.Check_For_100fs_Warning(true);
                low_jitter_freq_ok = string.IsNullOrEmpty(reason);
            }

            if (this.Mode == ClockConfigMode.Unused)
            {
                if (low_jitter_freq_ok)
                {
                    retval.ID = PGradeStateID.UnusedLowJitterSupported;
                }
                else
                {
                    retval.ID = PGradeStateID.UnusedStandardOnlySupported;
                    retval.Reason = reason;
                }
            }
            else
            {
                if (this.PICAL_Domain == 1)
                {
                    if (low_jitter_freq_ok)
                    {
                        retval.ID = PGradeStateID.UsedLowJitterFreqOK;
                    }
                    else
                    {
                        retval.ID = PGradeStateID.UsedLowJitterFreqNotOK;
                        retval.Reason = reason;
                    }
                }
                else
                {
                    retval.ID = PGradeStateID.UsedStandardFreq;
                }
            }
            return retval;
        }

        /// <summary>
        /// Returns an empty string when there is nothing to report, and otherwise the first message
        /// found. Non-P-like grades return the XDF.ZZ(270191) text before any other test. Outputs
        /// in the plan but outside domain 1 return empty, and outputs not in the plan return empty
        /// unless run_if_output_unused is set.
        /// </summary>
        public string Check_For_100fs_Warning(bool run_if_output_unused)
        {
            if (!this.Design.Meta.Is_P_Like_Grade)
            {
                return XDF.ZZ(270191);
            }
            if (this.Include_In_Freq_Plan)
            {
                if (this.PICAL_Domain != 1)
                {
                    return "";
                }
            }
            else
            {
                if (!run_if_output_unused)
                {
                    return "";
                }
            }

            var retval = XDF.ZZ(270276) + this.Design.Part_Grade_Fixed + XDF.ZZ(270297);
            // Unused outputs are named plainly; the others use the compact label, with frequency
            // to 4 places.
            var clk_name = (this.Mode == ClockConfigMode.Unused) ? this.Name : this.ToStringWithLabelCompact(RationalFraction.FormatMode.General, RationalFraction.HOL.Auto, 4);
            var no_label = clk_name + XDF.ZZ(270324) + this.Design.Part_Grade_Fixed + XDF.ZZ(270297);

            var part_id = this.Design.Part.ID;
            if (part_id == PartID.Si5383_P_GM || part_id == PartID.Si5381_P_GM || part_id == PartID.Si5384_P_GM)
            {
                // Low-jitter supply limit: 1 for Si5381_P_GM and 5 for Si5383/Si5384_P_GM. For
                // example, an Si5383_P_GM output with Supply_Index 6 goes on to the two tests
                // below.
                int max_low_jitter_freq_supply = this.Design.Part.ID == PartID.Si5381_P_GM ? 1 : 5;

                if (this.Supply_Index > max_low_jitter_freq_supply)
                {
                    var max_freq_text = string.Format(XDF.ZZ(270411), max_low_jitter_freq_supply);
                    // Fails when another assigned output is outside domain 1 at any frequency but
                    // 125 MHz.
                    if (this.Design.Meta.Assigned_Outputs().Any(clock => clock.PICAL_Domain > 1 && clock.Frequency != RationalFraction.Of(125e6)))
                    {
                        return no_label + XDF.ZZ(270434) + max_freq_text + XDF.ZZ(113876) + retval + XDF.ZZ(270449);
                    }

                    // Otherwise fails when an assigned input is not P-grade-like 100 fs
                    // compatible. The message names the first supply past the limit and the last
                    // output.
                    if (this.Design.Meta.Assigned_Inputs().Cast<Si538xClockInputConfig>().Any(input => !input.Is_P_Grade_Like_100fs_Compatible))
                    {
                        return string.Format(XDF.ZZ(270597),
                            no_label, max_freq_text, retval,
                            this.Design.Part_Grade_Fixed,
                            max_low_jitter_freq_supply + 1,
                            this.Design.Config.Outputs.Items.Last().Name);
                    }
                }
            }

            // Sorted by Index_Distance so the nearest conflicting output is found and reported
            // first. The loop returns at the first failure.
            var outputs_to_check = this.Design.Meta.Assigned_Outputs().OrderBy(clock => this.Index_Distance_From_This(clock));
            foreach (var outp in outputs_to_check)
            {
                if (outp == this)
                {
                    continue;
                }
                if (outp.PICAL_Domain == 1)
                {
                    continue;
                }

                // Outputs at 125 MHz, and outputs in domain 1, never conflict with this output.
                if (outp.Frequency != RationalFraction.Of(125e6))
                {
                    var gaps = this.Design.Meta.Mesure_Gaps(this, outp);
                    if (this.Design.Part.ID == PartID.Si5381_P_GM)
                    {
                        // On Si5381_P_GM the only requirement is at least one clock in the gap
                        // that Mesure_Gaps returns; the later tests are skipped.
                        if (gaps.Clocks.Count() < 1)
                        {
                            return no_label + XDF.ZZ(106532) + clk_name + XDF.ZZ(143725) + outp.ToStringWithLabelCompact(RationalFraction.FormatMode.General, RationalFraction.HOL.Auto, 4) + XDF.ZZ(270875);
                        }
                        continue;
                    }
                    // A 25 or 200 MHz neighbour likewise needs at least one clock in the gap.
                    if (outp.Frequency == RationalFraction.Of(25e6) || outp.Frequency == RationalFraction.Of(200e6))
                    {
                        if (gaps.Clocks.Count() < 1)
                        {
                            return no_label + XDF.ZZ(106532) + clk_name + XDF.ZZ(143725) + outp.ToStringWithLabelCompact(RationalFraction.FormatMode.General, RationalFraction.HOL.Auto, 4) + XDF.ZZ(270875);
                        }
                        continue;
                    }

                    if (outp.PICAL_Domain == 3)
                    {
                        // A domain 3 neighbour needs Num_Corners of at least 2.
                        if (gaps.Num_Corners >= 2)
                        {
                            continue;
                        }
                        return no_label + XDF.ZZ(106532) + clk_name + XDF.ZZ(143725) + outp.ToStringWithLabelCompact(RationalFraction.FormatMode.General, RationalFraction.HOL.Auto, 4) + XDF.ZZ(270950);
                    }
                    // Any other neighbour needs at least one corner and at least two clocks in the
                    // gap.
                    if (gaps.Num_Corners >= 1 && gaps.Clocks.Count() >= 2)
                    {
                        continue;
                    }

                    return no_label + XDF.ZZ(106532) + clk_name + XDF.ZZ(143725) + outp.ToStringWithLabelCompact(RationalFraction.FormatMode.General, RationalFraction.HOL.Auto, 4) + XDF.ZZ(271138);
                }
            }

            if (this.Include_In_Freq_Plan)
            {
                // A planned output that is not itself a 1 Hz cascade fails when an output in
                // domain 2 or 3 uses a 1 Hz cascade or fanout format. The message lists the
                // distinct domains of those outputs.
                if (this.Format.Mode != OutputModeID.LVCMOS_1Hz_Cascade)
                {
                    var assinged_1pps_outputs = this.Design.Meta.Outputs_By_Domain(2, 3);
                    if (assinged_1pps_outputs.Any(clock => clock.Format.Mode == OutputModeID.LVCMOS_1Hz_Cascade || clock.Format.Mode == OutputModeID.LVCMOS_1Hz_Fanout))
                    {
                        string ids = QGL.LZ(assinged_1pps_outputs.Select(clock => clock.PICAL_Domain).Distinct(), XDF.ZZ(105300));
                        return no_label + XDF.ZZ(271255) + ids + XDF.ZZ(271372);
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Base restore runs first so Design is set before it is used below. Single-PLL parts force
        /// PLL A, which also refreshes the Si5388 config through the PLL setter. Format is
        /// re-linked only for indexes the part has, and a missing JESD204 config is created.
        /// </summary>
        protected internal override void Post_Deserialize(Si538xDesign design, int index)
        {
            base.Post_Deserialize(design, index);
            if (this.Design.Part.Num_PLLs == 1)
            {
                // Handle converting multi-PLL part stuff to a new single PLL part
                this.PLL = Si538xPLLID.A;
            }
            if (index < this.Design.Part.Outputs.Count)
            {
                if (this.Format != null)
                {
                    this.Format.Post_Deserialize(this.Design, this);
                }
            }

            if (this.JESD204 == null)
            {
                this.JESD204 = new Si538xClockPairConfig(this.Design, this);
            }
            else
            {
                this.JESD204.Post_Deserialize(this.Design, this);
            }
        }

        /// <summary>
        /// Changes are dropped when Design is null, during construction or deserialization, and for
        /// FOTF franken designs.
        /// </summary>
        public override void OnPropertyChanged(string property)
        {
            if (this.Design == null || this.Design.Is_Constructing_Or_Deserializing)
            {
                return;
            }
            if (this.Design.Is_FOTF_Franken_Design)
            {
                return;
            }
            base.OnPropertyChanged(property);
            if (property == ClockFrequency.Frequency_Key)
            {
                // A Frequency change also raises an N_Divider change, because Fixed_N_Divider
                // depends on the frequency. That inner call does not match the Frequency key, so
                // it does not repeat.
                this.OnPropertyChanged(N_Divider_Key);
            }
            if (this.Design?.Is_Constructing_Or_Deserializing == false)
            {
                // Turning JESD204 on, on an enhanced JESD204 part with more than one PLL
                // available, moves every output from Common_Supply_Outputs(true) to PLL B unless
                // this output is already on B. Each move goes through the PLL setter.
                if (property == JESD204_Key)
                {
                    if (this.Design.Meta.Supports_Enhanced_JESD204)
                    {
                        if (this.JESD204.Mode != ClockPairMode.Disabled)
                        {
                            if (this.Design.Meta.Num_PLLs_Avail > 1)
                            {
                                if (this.PLL != Si538xPLLID.B)
                                {
                                    foreach (var output in this.Common_Supply_Outputs(true))
                                    {
                                        output.PLL = Si538xPLLID.B;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion



        /// <summary>
        /// The compact label (name and frequency) with phase_sig_figs decimal places, as the output jitter check writes it.
        /// </summary>
        public string ToStringWithLabelCompact(RationalFraction.FormatMode frac_mode, int phase_sig_figs)
        {
            // Same label, with repeating decimals shown by ellipsis.
            return ToStringWithLabelCompact(frac_mode, RationalFraction.HOL.Ellipsis, phase_sig_figs);
        }

        #region Crosstalk
        protected override bool Is_LVCMOS_For_Crosstalk_Check()
        {
            return this.Format.Is_LVCMOS;
        }

        public bool Is_In_One_Hertz_Fanout_Mode
        {
            get
            {
                // True only for the design's fanout output, and only while the design has a 1 Hz
                // output; Max_Output_Freq then caps it at the cascade limit.
                return (this == this.Design.Meta.One_Hertz_Fanout_Output && this.Design.Meta.Has_1Hz_Output);
            }
        }

        protected override CrosstalkDescriptor Describe_Crosstalk(IDesignCrosstalkativeClockOutputConfig aggressor, IDesignCrosstalkativeClockOutputConfig victim)
        {
            if (Math.Abs(((IClockIndexedConfig)aggressor).Index - ((IClockIndexedConfig)victim).Index) == 1)
            {
                if (this.Design.Meta.Is_Gen2_Mixed_PICAL_And_GAINCAL_Part)
                {
                    _ = this.Design.Meta.Inner_Loop_Cal;
                }
            }
            // The crosstalk description always comes from the base class.
            return base.Describe_Crosstalk(aggressor, victim);
        }
        #endregion



        #region Private Methods
        /// <summary>
        /// Tests run in order and the first match wins. First come the 1 Hz fanout cap and LVCMOS
        /// at 250 MHz. PLLs with a 1 Hz input, checked only when not deserializing, use
        /// Fdco_Max_1pps / 2, else Fvco_Max / 10.5 / 2 (14e9 gives about 666.7 MHz), else 685 MHz.
        /// Next come the Si5381 and Si5347 rules, the multi-N planner and any Fvco_Max setting.
        /// Fixed part values are last.
        /// </summary>
        private double Max_Output_Freq()
        {
            var planner_config = this.Design.Planner_Config;
            if (Is_In_One_Hertz_Fanout_Mode)
            {
                return Max_Cascade_Out_In_1Hz_Mode;
            }
            if (this.Format.Is_LVCMOS)
            {
                return 250e6;
            }
            if (this.Design != null && !this.Design.Is_Deserializing)
            {
                if (this.PLL_Config != null && this.PLL_Config.Has_1Hz_Input)
                {
                    if (planner_config.Has(Si538xFreqPlannerPropertyID.Fdco_Max_1pps))
                    {
                        return (double)((Si5348FreqPlanSolver)Si538xFreqPlanSolver.Create_Solver(this.Design)).Fdco_Max_1pps / 2;
                    }
                    if (planner_config.Has(Si538xFreqPlannerPropertyID.Fvco_Max))
                    {
                        return (double)((Si5348FreqPlanSolver)Si538xFreqPlanSolver.Create_Solver(this.Design)).Fvco_Max / 10.5 / 2;
                    }
                    return 685e6;
                }
            }
            // On Si5381, PLL B gets the top of the part's highest range, and any other PLL gets
            // the low-frequency maximum.
            if (this.Design.Arch_ID == Si538xArchID.Si5381 && this.PLL != null)
            {
                if (this.PLL != Si538xPLLID.B)
                {
                    return this.Design.Meta.Max_Fout_Low_Frequency_No_Overrides;
                }
                return this.Design.Part.Freq_Out_Ranges.Last().Max;
            }
            if (this.Design.Arch_ID == Si538xArchID.Si5347 && planner_config != null)
            {
                if (planner_config.Has(Si538xFreqPlannerPropertyID.Fvco_Set))
                {
                    var fvco_set_planner = (Si5347FreqPlanSolverBase)Si538xFreqPlanSolver.Create_Solver(this.Design);
                    if (fvco_set_planner.Fvco_Set != null)
                    {
                        // Fvco_Set / 10 / 2; for example, 13.5e9 gives 675 MHz.
                        return (double)fvco_set_planner.Fvco_Set / 10.0 / 2;
                    }
                }
            }
            bool use_multi_n_planner = false;
            if (this.Design.Arch_ID == Si538xArchID.Si5345 || this.Design.Arch_ID == Si538xArchID.Si5341)
            {
                // Si5345 and Si5341 use the multi-N planner when Fvco_Max, Min_N or
                // Allow_R_Equals_1 is set.
                use_multi_n_planner = planner_config != null
                    && (planner_config.Has(Si538xFreqPlannerPropertyID.Fvco_Max)
                        || planner_config.Has(Si538xFreqPlannerPropertyID.Min_N)
                        || planner_config.Has(Si538xFreqPlannerPropertyID.Allow_R_Equals_1));
            }
            if (use_multi_n_planner)
            {
                var max_freqs = new List<RationalFraction>();
                var multi_n_planner = (Si538xMultiNFreqPlanSolver)Si538xFreqPlanSolver.Create_Solver(this.Design);
                // When the minimum N is 5, the N = 5 limit is weighed too, and the larger of the
                // two maxima wins. For example, an N = 5 limit of 13.5e9 with Min_R 2 gives 1.35
                // GHz.
                if (multi_n_planner.N_Limits.Min == RationalFraction.Of(5))
                {
                    max_freqs.Add(multi_n_planner.Fvco_Max_For_N_Equals_5 / RationalFraction.Of(5) / RationalFraction.Of(multi_n_planner.Min_R));
                }
                max_freqs.Add(multi_n_planner.Fvco_Max / multi_n_planner.N_Limits.Min / RationalFraction.Of(multi_n_planner.Min_R));
                return (double)max_freqs.Max();
            }
            if (planner_config != null && planner_config.Has(Si538xFreqPlannerPropertyID.Fvco_Max))
            {
                // Fvco_Max / 5 on Si5380 and / 20 elsewhere; for example, 14e9 / 20 = 700 MHz.
                double fvco_max = (double)planner_config.Get_Frac_Or_Default(Si538xFreqPlannerPropertyID.Fvco_Max);
                if (this.Design.Arch_ID == Si538xArchID.Si5380)
                {
                    return fvco_max / 5;
                }
                return fvco_max / 20;
            }
            if (this.Design.Arch_ID == Si538xArchID.Si5347 || this.Design.Arch_ID == Si538xArchID.Si5348)
            {
                return this.Design.Meta.Max_Fout_Low_Frequency_No_Overrides;
            }
            if (this.Design.Arch_ID == Si538xArchID.Si5380)
            {
                return Enumerable.Max(this.Design.Part.Freq_Out_Ranges, range => range.Max);
            }
            if (this.Design.Meta.Is_W_Part)
            {
                return this.Design.Part.Freq_Out_Ranges.Max;
            }
            // Last fallback: 720 MHz for die revisions above 2, and 712.5 MHz otherwise.
            if ((int)this.Design.Die_Revision_For_Write > 2)
            {
                return 720e6;
            }
            return 712.5e6;
        }

        private double Min_Output_Freq()
        {
            // Si5381 outputs on PLL B start at 480 kHz.
            if (this.Design.Variant_ID == Si538xVariantID.Si5381)
            {
                if (this.PLL == Si538xPLLID.B)
                {
                    return 480000;
                }
            }
            // Outside deserialization, outputs that are not 1 Hz capable start at 100 Hz. During
            // deserialization, and for 1 Hz capable outputs, the lowest minimum of the part's
            // ranges is used.
            if (!this.Design.Is_Deserializing)
            {
                if (!this.Design.Meta.One_Hertz_Capable_Outputs.Contains(this))
                {
                    return 100.0;
                }
            }
            return Enumerable.Min(this.Design.Part.Freq_Out_Ranges, range => range.Min);
        }

        /// <summary>
        /// Starts from Min_Standard_Fout..Max_Fout_Low_Frequency_No_Overrides, then adds one range
        /// per usable N value, with R = 2 and, where allowed, R = 1. The ranges are rounded and
        /// merged at the end. A design without a multi-N solver throws NotSupportedException.
        /// </summary>
        private HzRangesDouble Find_Full_Range()
        {
            var solver = this.Design.Meta.Multi_N_Solver();
            if (solver == null)
            {
                throw new NotSupportedException();
            }
            var retval = new HzRangesDouble
            {
                new HertzRangeDouble(this.Design.Meta.Min_Standard_Fout, this.Design.Meta.Max_Fout_Low_Frequency_No_Overrides),
            };
            // Steps of 0.5 are exact in binary floating point, so the == 7.5, == 5 and % 1 tests
            // below are reliable.
            double nd = solver.Max_N_When_R_Equals_1;
            while (nd >= solver.Min_N)
            {
                // Only whole N values and 7.5 are used; other half steps such as 8.5 are skipped.
                if (nd == 7.5 || nd % 1 == 0)
                {
                    // N = 5 uses its own Fvco limits; every other N uses the general ones.
                    var fvco_min = nd == 5 ? solver.Fvco_Min_For_N_Equals_5 : solver.Fvco_Min;
                    var fvco_max = nd == 5 ? solver.Fvco_Max_For_N_Equals_5 : solver.Fvco_Max;
                    if (nd != 7.5)
                    {
                        if (solver.Allow_R_Equals_1)
                        {
                            // R = 1 ranges need Allow_R_Equals_1 and N at or above
                            // Min_N_When_R_Equals_1, and never apply to N = 7.5.
                            if (nd >= solver.Min_N_When_R_Equals_1)
                            {
                                retval.Add(new HertzRangeDouble((double)fvco_min / nd / 1, (double)fvco_max / nd / 1));
                            }
                        }
                    }
                    // R = 2 applies to every N used. For example, N = 8 with Fvco 13.5–14.0 GHz
                    // adds 843.75–875 MHz, and with R = 1 allowed also 1.6875–1.75 GHz.
                    retval.Add(new HertzRangeDouble((double)fvco_min / nd / 2, (double)fvco_max / nd / 2));
                }
                nd -= 0.5;
            }
            return TimingUtils.Round_And_Merge_Frequency_Ranges(retval);
        }

        protected override IClockPairConfig Get_Pair_Config()
        {
            // The pair config and the JESD204 config are the same object.
            return JESD204;
        }

        protected override IClockPairConfig Get_JESD204_Config()
        {
            return JESD204;
        }

        /// <summary>
        /// Explicit interface member returning the same Design.
        /// </summary>
        Si538xDesign ISi538xDesignComponent.Design => this.Design;

        private int Index_Distance_From_This(Si538xClockOutputConfig other)
        {
            // Measured from the other output's side. It orders the scan in
            // Check_For_100fs_Warning.
            return other.Index_Distance(this);
        }
        #endregion

        //------ Names the Si538x code reads the output by ------

        public int ID => this.Index;

        /// <summary>
        /// The divider driving the output. The code does not state which outputs use the FOD.
        /// </summary>
        public Si538xDividerID Divider => Si538xDividerID.N;

        /// <summary>
        /// Same as Name.
        /// </summary>
        public string Output_Name() => this.Name;

        /// <summary>
        /// The receiver the output drives: the code states none.
        /// </summary>
        public ClockReceiver Receiver => ClockReceiver.None;

        /// <summary>
        /// Builds a new OutputMeta on every read.
        /// </summary>
        public OutputMeta Meta => new OutputMeta(this);

        /// <summary>
        /// The output as the planners' reports name it.
        /// </summary>
        public class OutputMeta
        {
            readonly Si538xClockOutputConfig Output;
            public OutputMeta(Si538xClockOutputConfig output) { Output = output; }
            /// <summary>
            /// The design argument is ignored; the output's own Name is returned.
            /// </summary>
            public string Name(Si538xDesign design) => Output.Name;
        }

        /// <summary>
        /// The highest frequency the output may carry.
        /// </summary>
        public double Fout_Max_Total => this.Max_Output_Freq();

        /// <summary>
        /// On PICAL grades, domain 1 outputs share the firm N divider.
        /// </summary>
        public bool Is_PICAL_Firm_Divider => this.PICAL_Domain == 1;

        /// <summary>
        /// The frequency set for the output, none when it is unused.
        /// </summary>
        public double? Configured_Frequency => this.Mode == ClockConfigMode.Unused ? (double?)null : this.Frequency_Double;
    }
}
