/*
 * Holds the settings of one clock output in an Si533x design: format, source, divider, spread
 * spectrum, frequency and phase offsets, and profile. Each setting is read with SLZ and written
 * with TLZ under its own key. Some setters act on other state: setting Source to Input clears the
 * adjustments, Output_Mode updates Mode on Si5345 parts, and a changed Divider clears the design's
 * plan. Check and Check_Frequency validate the output against the design and its matching input.
 * ToStringWithError reads the design's frequency plan, and Write sends the mode and driver
 * settings to the device.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using static Com.ValmeRix.Timing.Device.Data.Crosstalk;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    [Serializable, VT]
    public class Si533xClockOutputConfig:DesignCrosstalkativeClockOutputConfig<Si533xDesign, Si533xClockOutputFormat, FixedPLLID>
    {
        #region Keys
        /// <summary>
        /// Each property below is stored and read back under one of these keys, and
        /// OnPropertyChanged compares incoming property names against them.
        /// </summary>
        public static string Frequency_Offset_Step_Size_Key = KSA.ZZ(75067);
        public static string Initial_Phase_Offset_Key = KSA.ZZ(75120);
        public static string Phase_Offset_Step_Size_Key = KSA.ZZ(75161);
        public static string Profile_Index_Key = KSA.ZZ(75206);
        public static string Profile_Key = KSA.ZZ(73216);

        public static string Output_Mode_Key = KSA.ZZ(75284);
        public static string SS_Modulation_Rate_Key = KSA.ZZ(75307);
        public static string SS_NVM_Modulation_Rate_Key = KSA.ZZ(73344);
        public static string SS_Spread_Percentage_Key = KSA.ZZ(75344);
        public static string SS_Direction_Key = KSA.ZZ(75385);
        public static string SS_Enabled_Key = KSA.ZZ(75410);
        public static string SS_NVM_Enabled_Key = KSA.ZZ(75431);
        public static string SS_Frequency_Key = KSA.ZZ(75442);
        public static string ZDM_Enabled_Key = KSA.ZZ(75460);
        public static string Source_Key = KSA.ZZ(75483);
        #endregion

        #region Constructors
        /// <summary>
        /// The parameterless form passes a null design, so none of the design-dependent defaults in
        /// the main constructor are applied.
        /// </summary>
        public Si533xClockOutputConfig():this(null, 0, null)
        {
        }

        /// <summary>
        /// Only with a design does this constructor assign a new format and the spread-spectrum
        /// defaults of 31.5 modulation rate and 0.5 spread percentage; Si5345 and Si5348 parts also
        /// get LVDS as the format mode.
        /// </summary>
        public Si533xClockOutputConfig(Si533xDesign design, int index, string name) :
            base(design, index, name)
        {

            if (design != null)
                Format = new Si533xClockOutputFormat();
            if (design != null && (design.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5345 || design.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5348))
                this.Format.Mode = OutputModeID.LVDS;

            if (design != null)
            {
                SS_Modulation_Rate = 31.500;
                SS_Spread_Percentage = 0.5;
            }
        }
        #endregion

        #region Properties
        public static readonly string Divider_Key = KSA.ZZ(76460);

        /// <summary>
        /// Several output indexes share one driver; for example, index 6 gives driver 2 and index 3
        /// gives driver 3.
        /// </summary>
        public override int Driver_Index
        {
            get { return Index % 4; }
        }

        public override string User_Name
        {
            get { return Si533xUtils.Get_User_Name(this); }
        }

        public double Frequency_Offset_Step_Size { get { return SLZ<double>(Frequency_Offset_Step_Size_Key); } set { TLZ(Frequency_Offset_Step_Size_Key, value); } }
        public double Initial_Phase_Offset { get { return SLZ<double>(Initial_Phase_Offset_Key); } set { var changed = TLZ(Initial_Phase_Offset_Key, value); } }
        public double Phase_Offset_Step_Size { get { return SLZ<double>(Phase_Offset_Step_Size_Key); } set { var changed = TLZ(Phase_Offset_Step_Size_Key, value); } }
        public int Profile_Index { get { return SLZ<int>(Profile_Index_Key); } set { var changed = TLZ(Profile_Index_Key, value); } }
        public string Profile { get { return SLZ<string>(Profile_Key); } set { var changed = TLZ(Profile_Key, value); } }
        /// <summary>
        /// The design's plan is cleared only when TLZ returns true for the new value and a design
        /// is attached.
        /// </summary>
        public DividerName? Divider { get { return SLZ<DividerName?>(Divider_Key); } set { if (TLZ(Divider_Key, value)) if (Design != null) Design.Clear_Plan(KSA.ZZ(75233)); } }

        /// <summary>
        /// Without a planner configuration the base ranges are returned. Otherwise the ranges come
        /// from Si533xUtils, and for an LVCMOS format an enabled Fout_LVCMOS_Max override replaces
        /// them with one range. That range keeps the minimum of the first computed range and takes
        /// the override frequency as its maximum, so at least one computed range must exist.
        /// </summary>
        public override FrequencyRangeList Frequency_Ranges()
        {
            var planner_config = Design?.Planner_Config;
            if (planner_config == null)
                return base.Frequency_Ranges();
            
            var not_overridden_ranges = Si533xUtils.Get_Output_Frequency_Ranges(this);

            if (Format.Is_LVCMOS)
            {
                var max_override = Design.Planner_Config.Overrides.FirstOrDefault(property_override=>property_override.ID == Si533xFreqPlannerPropertyID.Fout_LVCMOS_Max);
                if (max_override!=null && max_override.Enabled && Format.Is_LVCMOS)
                {
                    var result = (ClockFrequency)max_override.Value;
                    var ranges = new FrequencyRangeList();
                    ranges.Add(new RangeDouble(not_overridden_ranges[0].Min, result.Frequency_Double));
                    return ranges;
                }
            }
            return not_overridden_ranges;
        }

        /// <summary>
        /// After every write the setter calls Update_Mode_From_Output_Mode, so Mode can change as a
        /// side effect.
        /// </summary>
        public Si533xClockOutputEnabledMode Output_Mode { get { return SLZ<Si533xClockOutputEnabledMode>(Output_Mode_Key); } set { var changed = TLZ(Output_Mode_Key, value); Update_Mode_From_Output_Mode(); } }
        public double SS_Modulation_Rate { get { return SLZ<double>(SS_Modulation_Rate_Key); } set { TLZ(SS_Modulation_Rate_Key, value); } }
        public double SS_NVM_Modulation_Rate { get => Calc_SS_NVM_Modulation_Rate(); }
        /// <summary>
        /// Returns 0 when the legacy plan components are missing or SS_NVM is off. Otherwise it
        /// divides the driver's freqFrac by SS_Number_Of_Steps, by 4 and by 1000; the /100 and *100
        /// cancel. The result is truncated toward zero to one decimal place. For example, a
        /// quotient of 126060 after the step division gives 31515 after /4, then 31.515, and it
        /// truncates to 31.5.
        /// </summary>
        private double Calc_SS_NVM_Modulation_Rate()
        {

            var flexclockcomponents = Design?.Plan?.Legacy_Plan?.Components;
            if (flexclockcomponents == null || !SS_NVM_Enabled)
                return 0;
            return Math.Truncate(Design.Plan.Legacy_Plan.Components.outClks[Driver_Index].freqFrac.ConvertToDouble() / Si533xGlobals.SS_Number_Of_Steps / 4d / 100d * 100d / 1000d * 10d) / 10d;
        }

        public double SS_Spread_Percentage { get { return SLZ<double>(SS_Spread_Percentage_Key); } set { var changed = TLZ(SS_Spread_Percentage_Key, value); } }
        public Si533xSpreadSpectrumDirection SS_Direction { get { return SLZ<Si533xSpreadSpectrumDirection>(SS_Direction_Key); } set { TLZ(SS_Direction_Key, value); } }
        public bool SS_Enabled { get { return SLZ<bool>(SS_Enabled_Key); } set { var changed = TLZ(SS_Enabled_Key, value); } }
        public bool SS_NVM_Enabled { get { return SLZ<bool>(SS_NVM_Enabled_Key); } set { var changed = TLZ(SS_NVM_Enabled_Key, value); } }

        /// <summary>
        /// Down spread returns Frequency as it is. Any other direction builds the value from
        /// Frequency and the factor 1 + SS_Spread_Percentage/100, which is 1.005 with the default
        /// 0.5 percent.
        /// </summary>
        [XmlIgnore]
        public RationalFraction SS_Frequency
        {
            get
            {
                if (SS_Direction == Si533xSpreadSpectrumDirection.Down)
                    return Frequency;
                else
                    return RationalFraction.MZ(Frequency, RationalFraction.OA(1 + SS_Spread_Percentage / 100));
            }
        }

        /// <summary>
        /// Only a positive step size counts as enabled, so zero or a negative value means no
        /// frequency offset.
        /// </summary>
        [XmlIgnore]
        public bool Is_Offset_Enabled
        {
            get
            {
                return Frequency_Offset_Step_Size > 0;
            }
        }
        /// <summary>
        /// Either a positive step size or a positive initial offset enables phase offset, so
        /// Reset_Adjustments_For_Input_Source must zero both.
        /// </summary>
        public bool Is_Phase_Offset_Enabled
        {
            get { return Phase_Offset_Step_Size > 0 || Initial_Phase_Offset > 0; }
        }

        
        public bool ZDM_Enabled
        {
            get { return SLZ<bool>(ZDM_Enabled_Key); }
            set { var changed = TLZ(ZDM_Enabled_Key, value); }
        }

        /// <summary>
        /// Each write of Source runs Reset_Adjustments_For_Input_Source, which clears the
        /// spread-spectrum and offset settings when the source is Input.
        /// </summary>
        public Si533xClockOutputSource Source { get { return SLZ<Si533xClockOutputSource>(Source_Key); } set { var changed = TLZ(Source_Key, value);Reset_Adjustments_For_Input_Source(); } }

        /// <summary>
        /// An enabled output that takes its clock straight from the input is left out of the
        /// frequency plan. Disabled outputs and outputs with other sources follow the base rule.
        /// </summary>
        public override bool Include_In_Freq_Plan
        {
            get
            {
                if (Source==Si533xClockOutputSource.Input)
                    if (Is_Enabled)
                        return false;

                return base.Include_In_Freq_Plan;

            }
        }
        #endregion


        /// <summary>
        /// The config mode is written before the driver's format, IO voltage and disabled state.
        /// </summary>
        public void Write(Si533xEasyDUT edut)
        {
            edut.Set_Output_Config_Mode(Index, Mode);
            Write_Output_Driver_Mode(edut);
        }

        /// <summary>
        /// Design must be non-null, because it is dereferenced before any check. A multiprofile
        /// design casts the plan to Si5335FreqPlan and uses the row for this output in the config
        /// of the same profile, falling back to ToString rather than the base method. A
        /// single-profile design falls back to the base method when no row matches Name.
        /// </summary>
        public override string ToStringWithError()
        {
            if (Design.Plan != null)
                if (!Design.Plan.Has_Error)
                {
                    if (Design.Meta.Is_Multiprofile)
                    {
                        var test = ((Si5335FreqPlan)Design.Plan).Configs.FirstOrDefault(Is_Same_Profile);
                        var row = test?.Output_Frequencies.Find(Is_Same_Output_In_Profile);
                        if (row != null)
                            return row.ToString(true);
                        else
                            return ToString();

                    }
                    else
                    {
                        var row = Design.Plan.Output_Frequencies.Find(Is_Same_Output);
                        if (row != null)
                            return row.ToString(true);
                    }
                }

            return base.ToStringWithError();
        }

        /// <summary>
        /// Looks up the input whose key is a fixed prefix followed by this output's profile; one
        /// particular profile value is mapped to an empty suffix. It returns null when the design,
        /// config or input list is missing.
        /// </summary>
        public Si533xClockInputConfig Corresponding_Input()
        {
            if (Design?.Config?.Inputs == null)
                return null;

            string profile = Profile == KSA.ZZ(3326) ? "" : Profile;

            return Design.Config.Inputs[KSA.ZZ(5443) + profile];
        }

        /// <summary>
        /// Outputs with no matching input, or whose input is not a buffer and whose source is not
        /// Input, have their own frequency validated. Otherwise the input's user and numeric
        /// frequency are checked against this output's ranges. In multiprofile designs the
        /// buffer-path message uses a name built from Driver_Index and the profile derived from
        /// Index.
        /// </summary>
        public override DesignCheckResult Check_Frequency(bool ignore_incomplete_data_entry)
        {
            var si533x_input_config = Corresponding_Input();

            var result = new DesignCheckResult();

            string name = Name;

            if (Design != null)
            {
                if (Design.Meta.Is_Multiprofile)
                { 

                    name = HYL.GZ(KSA.ZZ(75496), new object[] { Driver_Index, Si533xUtils.Get_Clock_Output_Profile_From_Index(Index) });
                   
                }
            }
            

            if (si533x_input_config == null || (si533x_input_config.Input_Use != Si533xInputUseType.Buffer && Source != Si533xClockOutputSource.Input))
            {
                if (RationalFraction.LA(Frequency, null))
                {
                    if (!result.Add_Error(PlanCalc.User_input_error, this, ClockFrequency.Frequency_User_Key, Name + KSA.ZZ(38314)))
                        if (RationalFraction.KA(Frequency, RationalFraction.OA(0)) && !ignore_incomplete_data_entry)
                        {

                            var issue = result.Add_Error(PlanCalc.User_input_error, KSA.ZZ(75531), new object[] { Name });
                        }

                }
                else
                {
                    if (!ignore_incomplete_data_entry)
                    {
                        // In Register edit mode this case returns at once, so the later Calc_Error
                        // check is skipped.
                        if (Edit_Mode == ClockEditMode.Register && HYL.WA(Frequency_User))
                        {
                            var issue = result.Add_Error(PlanCalc.User_input_error, KSA.ZZ(75531), new object[] { Name });
                            return result;
                        }
                    }

                    if (!ignore_incomplete_data_entry)
                        if (Edit_Mode == ClockEditMode.Single_Value)
                            if (RationalFraction.KA(Frequency, null))
                            {
                                var issue = result.Add_Error(PlanCalc.User_input_error, KSA.ZZ(75582), new object[] { Name });
                                return result;
                            }

                    // Any message returned for the user frequency key is wrapped into one input
                    // error together with the output name.
                    var error = this.Calc_Error(ClockFrequency.Frequency_User_Key);

                    if (!string.IsNullOrEmpty(error))
                        result.Add_Error(PlanCalc.User_input_error, KSA.ZZ(75635), new object[] { Name, error });


                }
            }
            else
            {
                string calc_error = Calc_Error_For_Buffer_Frequency(si533x_input_config.Frequency_User, si533x_input_config.Frequency_Double);

                if (!string.IsNullOrEmpty(calc_error))
                    result.Add_Error(PlanCalc.User_input_error, KSA.ZZ(75635), new object[] { name, calc_error });
            }


            return result;
        }

        /// <summary>
        /// Ignores the collector and persist flag and always reports no crosstalk with a value of
        /// 0.
        /// </summary>
        public override CrosstalkRollup Compute_Crosstalk(List<CrosstalkDescriptor> caller_collector, bool persist)
        {
            return new CrosstalkRollup(this, CrosstalkState.None, 0);
        }

        /// <summary>
        /// Adds output checks to the base result. Spread spectrum on an enabled output must keep
        /// its modulation rate times 1000 inside Modulation_Rate_Limits, so the default 31.5 is
        /// tested as 31500. Spread spectrum and frequency offset cannot be used together. The
        /// frequency-dependent checks run only when the frequency is valid.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {

            var result = base.Check(ignore_incomplete_data_entry);
            if (Mode != ClockConfigMode.Disabled)
            {
                if (SS_Enabled)
                    if (!Si533xGlobals.Modulation_Rate_Limits.OZ(SS_Modulation_Rate * 1000))
                    {
                        var issue = result.Add_Error(PlanCalc.f_out_too_high, KSA.ZZ(75648), new object[] { User_Name, Si533xGlobals.Modulation_Rate_Limits.RZ(KSA.ZZ(75763)) });
                    }
                
            }

            if (Mode != ClockConfigMode.Disabled)
                if (Is_Offset_Enabled)
                {
                    if (SS_Enabled)
                    result.Add_Error(PlanCalc.User_input_error, KSA.ZZ(75770), new object[] { User_Name });
                }

            if(!Is_Freq_Valid || RationalFraction.KA(Frequency, null))
                return result;

            // The 350000000 comparison controls whether spread spectrum, frequency offset or phase
            // offset on this output is reported.
            if (Mode != ClockConfigMode.Disabled)
                if (RationalFraction.FA(Frequency, 350000000d))
                {
                    if (SS_Enabled || Is_Offset_Enabled || Is_Phase_Offset_Enabled)
                    {
                        var issue = result.Add_Error(PlanCalc.f_out_too_high, KSA.ZZ(75920), new object[] { User_Name });
                    }
                }

            // The 200000000 comparison controls whether SS_NVM is reported.
            if (Mode != ClockConfigMode.Disabled)
                if (RationalFraction.FA(Frequency, 200000000d))
            { 
                if (SS_NVM_Enabled)
                    result.Add_Error(PlanCalc.f_out_too_high, KSA.ZZ(76146), new object[] { User_Name });
            }

            return result;
        }

        /// <summary>
        /// A frequency change raises two more notifications, a change of direction or spread
        /// percentage raises one of them, and any change of mode turns SS_NVM off. The nested calls
        /// come back through this override.
        /// </summary>
        public override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);
            if (property == ClockFrequency.Frequency_Key)
            { 

                OnPropertyChanged(KSA.ZZ(76306));
                OnPropertyChanged(KSA.ZZ(76351));
            }
            else if (property == SS_Direction_Key || property == SS_Spread_Percentage_Key)

                OnPropertyChanged(KSA.ZZ(76351));
            else if (property == Mode_Key)
                SS_NVM_Enabled = false;
        }

        #region Overrides
        /// <summary>
        /// An empty result means no error. It is returned early for certain user strings, and
        /// otherwise whenever the value lies in Frequency_Ranges. The ranges are recomputed on each
        /// call here, and their list is added to the message only when at least one range exists.
        /// </summary>
        protected string Calc_Error_For_Buffer_Frequency(string frequency_user, double frequency_double)
        {
            if (HYL.WA(frequency_user) || frequency_user == KSA.ZZ(76376))
                return "";

            if (!Frequency_Ranges().Is_In_Ranges(frequency_double))
            {
                string error = KSA.ZZ(76383) + Units.CZ(frequency_double) + KSA.ZZ(76404);
                if (Frequency_Ranges().Count > 0)
                    error += KSA.ZZ(76425) + Frequency_Ranges().ToString();
                return error;
            }
            return "";
        }
        /// <summary>
        /// Zeroing the three offset values makes both Is_Offset_Enabled and Is_Phase_Offset_Enabled
        /// false.
        /// </summary>
        private void Reset_Adjustments_For_Input_Source()
        {
            if (Source == Si533xClockOutputSource.Input)
            {
                SS_NVM_Enabled = false;
                SS_Enabled = false;
                Frequency_Offset_Step_Size = 0;
                Initial_Phase_Offset = 0;
                Phase_Offset_Step_Size = 0;
            }
        }
        private void Update_Mode_From_Output_Mode()
        {
            // Only Si5345 parts map Output_Mode onto Mode. Any enum value not listed in the switch
            // leaves Mode unchanged.
            if (Design == null || Design.Part_ID != PartID.Si5345)
                return;
            switch (Output_Mode)
            {
                case Si533xClockOutputEnabledMode.Normal:
                    // Normal maps to Custom_Frequency, and the three power-down modes map to
                    // Disabled.
                    Mode = ClockConfigMode.Custom_Frequency;
                    break;
                case Si533xClockOutputEnabledMode.Dis_w_PDN_KPDN:
                case Si533xClockOutputEnabledMode.Dis_w_PDN_HZ:
                case Si533xClockOutputEnabledMode.Dis_w_PDN_LZ:
                    Mode = ClockConfigMode.Disabled;
                    break;
            }
        }

        /// <summary>
        /// Uses Index rather than Driver_Index, together with the format's mode, IO voltage and
        /// disabled state.
        /// </summary>
        private void Write_Output_Driver_Mode(Si533xEasyDUT dut)
        {
            dut.Set_Output_Driver_Mode(Index, Format.Mode, Format.IO_Voltage, Format.Disabled_State);
        }

        /// <summary>
        /// Always false, so this output is never treated as LVCMOS for crosstalk, whatever its
        /// format.
        /// </summary>
        protected override bool Is_LVCMOS_For_Crosstalk_Check()
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Match predicates for the plan lookups in ToStringWithError. Profiles compare by string
        /// equality and outputs by Name.
        /// </summary>
        private bool Is_Same_Profile(Si5335FreqPlanConfig config)
        {
            return config.Profile == Profile;
        }

        private bool Is_Same_Output_In_Profile(FreqPlanOutputFrequency output)
        {
            return output.Name == Name;
        }

        private bool Is_Same_Output(FreqPlanOutputFrequency output)
        {
            return output.Name == Name;
        }

        /// <summary>
        /// The output's slew rate, as the supply page's output panel (SupplyOutputPanel) edits it; kept under its own key.
        /// </summary>
        public static string Slew_Rate_Key = ":Slew_Rate";
        /// <summary>
        /// Read and written like the other settings, under Slew_Rate_Key.
        /// </summary>
        public double Slew_Rate { get { return SLZ<double>(Slew_Rate_Key); } set { TLZ(Slew_Rate_Key, value); } }
    }
}
