/*
 * Holds the loss-of-signal settings of a design: an XAXB enable flag and one entry per clock
 * input, both kept in the property store under string keys. Write clears LOS_EN, writes each input
 * that has a LOS index, sets the XAXB LOS enable, and sets the validation-time fields when
 * enhanced clock validation is on. Check turns the threshold and validation-time rules into errors
 * and warnings, but only once a frequency plan exists without errors. Design_Replaced either
 * re-points the loaded inputs at a new design or, if there are none, rebuilds the defaults.
 */
using AbsPlanCalcNum = Com.ValmeRix.Timing.Device.Data.PlanCalc;
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Free.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using System.Linq;
using Com.ValmeRix.Timing.Device.IO;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    [Serializable]
    public class Si538xLOSConfig : Si538xNotifyPropertyChanged, IDesignCheck
    {
        // Important when deserializing.
        public Si538xLOSConfig() { }

        public Si538xLOSConfig(Si538xDesign design)
            : base(design)
        {
            // Every instance built with a design starts with XAXB LOS enabled and a new input list
            // made from that design.
            Design_Replaced();
        }

        /// <summary>
        /// FixedL returns its argument unchanged, so each key is the literal property name.
        /// </summary>
        public static readonly string LOS_XAXB_Enable_Key = FixedL("LOS_XAXB_Enable");
        public bool LOS_XAXB_Enable
        {
            get { return GetPropertyValue<bool>(LOS_XAXB_Enable_Key); }
            set { SetPropertyValue(LOS_XAXB_Enable_Key, value); }
        }

        public static readonly string Inputs_Key = FixedL("Inputs");
        /// <summary>
        /// The property is named Clocks, but it is stored under the "Inputs" key and serialized as
        /// an Inputs element of Input items.
        /// </summary>
        [XmlArray("Inputs")]
        [XmlArrayItem(ElementName = "Input", IsNullable = true)]
        public Si538xLOSClockConfigList Clocks
        {
            get { return GetPropertyValue<Si538xLOSClockConfigList>(Inputs_Key); }
            set { SetPropertyValue(Inputs_Key, value); }
        }

        public bool Supports_Auto_Set
        {
            // Automatic threshold selection is offered on every variant except Si5341. Check reads
            // this through each input's Parent to decide whether to warn.
            get { return Design.Variant_ID != Si538xVariantID.Si5341; }
        }

        public void Write(Si538xEasyDUT edut)
        {
            edut.Debug("Si538xLOSConfig Write()");

            // LOS_EN is set to 0 before the per-input writes.
            edut.Set(Si5380Field.LOS_EN, 0);
            foreach (Si538xLOSClockConfig input in Clocks)
            {
                // Inputs whose clock has LOS_Index -1 are not written.
                if (input.Clock.LOS_Index == -1)
                    continue;
                input.Write(edut);
            }

            // On the Si5341 architecture the XAXB LOS enable follows whether XAXB is used, and the
            // LOS_XAXB_Enable property is ignored. On other architectures the user's setting is
            // written.
            if (Design.Arch_ID == Si538xArchID.Si5341)
                edut.Set_LOS_XAXB_Enable(Design.Meta.Is_XAXB_Used);
            else
                edut.Set_LOS_XAXB_Enable(LOS_XAXB_Enable);

            // Setup time after LOS--before windowing--beginning to end
            if (Design.Meta.Use_Enhanced_Clock_Validation)
            {
                foreach (Si538xPLLConfig pll in Design.Meta.Assigned_PLLs(false, false))
                {
                    // Field names are built from the PLL name, so "XAXB_VAL_TIME_" + name +
                    // "_VALCNT" must match a field the device knows for each assigned PLL.
                    edut.Set("XAXB_VAL_TIME_" + pll.Name + "_VALTIME_CTRL", 1);
                    edut.Set("XAXB_VAL_TIME_" + pll.Name + "_VALCNT", 1);
                    edut.Set("XAXB_VAL_TIME_" + pll.Name + "_WIN_MODE", 1);
                    edut.Set("XAXB_VAL_TIME_" + pll.Name + "_WIN_MODE_PLL", 0);
                }

                edut.Set(Si5380Field.CV_STF_DIV_CTL, 3);
                edut.Set(Si5380Field.CV_LTF_DIV_CTL, 0);
            }
        }

        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult check_result = new DesignCheckResult();

            // Without a plan, or with a failed one, the result is empty and none of the rules
            // below are applied.
            if (Design.Plan == null || Design.Plan.Has_Error)
                return check_result;

            if (Design.Arch_ID != Si538xArchID.Si5341)
            {
                for (int index = 0; index < Clocks.Count; ++index)
                {
                    Si538xLOSClockConfig clock_to_check_for_loss_of_signal = Clocks[index] as Si538xLOSClockConfig;
                    Si538xClockInputConfig cic = clock_to_check_for_loss_of_signal.Clock as Si538xClockInputConfig;
                    // Entries whose clock is not an input configuration are skipped by the hitless
                    // rule.
                    if (cic == null)
                        continue;

                    bool some_pll_uses_hitless = cic.PLLs_Assigned_To().Any(pll => pll.Is_Hitless_Switching_Used);
                    // All four conditions must hold for the error: the input is in the plan, its
                    // validation time is T2ms, a PLL it feeds uses hitless switching, and enhanced
                    // validation is off for it.
                    if (cic.Include_In_Freq_Plan && clock_to_check_for_loss_of_signal.Validation_Time == Si538xLOSValidationTime.T2ms && some_pll_uses_hitless)
                    {
                        if (!(clock_to_check_for_loss_of_signal.Use_Enhanced_Clock_Validation))
                        {
                            check_result.Add_Error(AbsPlanCalcNum.FINAL_WORD, "Error: LOS Enabled for {0}. Settings not Optimized due to Validation Time = {1} used in Hitless Configuration.",
                                cic.Name, clock_to_check_for_loss_of_signal.Validation_Time_String());
                        }
                    }
                }
            }

            foreach (Si538xLOSClockConfig c in Clocks)
            {
                // Disabled inputs produce no issues at all.
                if (!c.Enable)
                    continue;

                // The remaining rules apply only to inputs in VCO mode, and only when incomplete
                // data entry is not being ignored.
                if (c.Clock.Mode == ClockConfigMode.VCO
                    && !ignore_incomplete_data_entry)
                {
                    Si538xClockInputConfig cic = c.Clock as Si538xClockInputConfig;
                    // Because Parent.Supports_Auto_Set is false for Si5341, this warning never
                    // appears for that variant.
                    if (cic != null && !c.Auto_Set
                       && c.Parent.Supports_Auto_Set)
                    {
                        if (cic.PLLs_Assigned_To().Any(p => p.Hitless_Switching))
                        {
                            DesignCheckIssue issue = check_result.Add_Warning(AbsPlanCalcNum.FINAL_WORD, "Error: {0} is used as hitless switching input but is not enabled for automatic LOS threshold selection."
                                          , cic.Name);
                            issue.Footnote = "This is because the LOS threshold cannot be automatically calculated.";
                        }
                    }

                    // Validation time checks
                    if (c.Use_Enhanced_Clock_Validation)
                    {
                        // With enhanced validation, the max-period and min-period thresholds are
                        // checked against the trigger and clear ranges. The basic trigger and
                        // clear thresholds are not checked in this case.
                        RangeDouble trigger_threshold_range = c.Threshold_Range(Si538xLOSClockConfig.ThresholdType.Trigger_Or_Max);
                        if (!trigger_threshold_range.Contains(c.Threshold_For_Max_Period))
                        {
                            DesignCheckIssue error = check_result.Add_Error(AbsPlanCalcNum.FINAL_WORD, "Error: Validation threshold for max period for {0} latches falling behind at {1} which is not between {2} and {3}. (Rmax - Rmin < 3 * COE)",
                                c.Clock.Name, c.Threshold_For_Max_Period, trigger_threshold_range.Min, trigger_threshold_range.Max);
                        }

                        RangeDouble clear_threshold_range = c.Threshold_Range(Si538xLOSClockConfig.ThresholdType.Clear_Or_Min);
                        if (!clear_threshold_range.Contains(c.Threshold_For_Min_Period))
                        {
                            DesignCheckIssue error = check_result.Add_Error(AbsPlanCalcNum.FINAL_WORD, "Error: Validation threshold for min period for {0} latches falling behind at {1} which is not between {2} and {3}. (Rmax - Rmin < 3 * COE)",
                                c.Clock.Name, c.Threshold_For_Min_Period, clear_threshold_range.Min, clear_threshold_range.Max);
                        }
                    }
                    else
                    {
                        // Basic validation time checks

                        bool errored = false;
                        // The errored flag lets at most one clear-related error through. For
                        // example, clear 5 against trigger 3 reports the ordering error. The
                        // trigger range is still checked, but the clear range and 1 Hz checks are
                        // then skipped.
                        if (c.Clear_Threshold > c.Trigger_Threshold)
                        {
                            errored = true;
                            check_result.Add_Error(AbsPlanCalcNum.FINAL_WORD, "Error: Clear threshold for {0} = {1} but trigger threshold = {2}. That's not allowed.",
                               c.Clock.Name, c.Clear_Threshold, c.Trigger_Threshold);
                        }

                        RangeDouble trigger_threshold_range = c.Threshold_Range(Si538xLOSClockConfig.ThresholdType.Trigger_Or_Max);
                        if (!trigger_threshold_range.Contains(c.Trigger_Threshold))
                        {
                            check_result.Add_Error(AbsPlanCalcNum.FINAL_WORD, "Error: Trigger threshold for {0} = {1} which is not between {2} and {3}. (Rmax - Rmin < 3 * COE)",
                                c.Clock.Name, c.Trigger_Threshold, trigger_threshold_range.Min, trigger_threshold_range.Max);
                        }

                        RangeDouble clear_threshold_range = c.Threshold_Range(Si538xLOSClockConfig.ThresholdType.Clear_Or_Min);
                        if (!errored && !clear_threshold_range.Contains(c.Clear_Threshold))
                        {
                            errored = true;
                            check_result.Add_Error(AbsPlanCalcNum.FINAL_WORD, "Error: Clear threshold for {0} = {1} which is not between {2} and {3}. (Rmax - Rmin < 3 * COE)",
                               c.Clock.Name, c.Clear_Threshold, clear_threshold_range.Min, clear_threshold_range.Max);
                        }

                        // For a 1 Hz input the validation time must be strictly greater than the
                        // clear threshold. For example, a 2 s validation time with a 2 s clear
                        // threshold fails.
                        if (!errored && c.Clock.Frequency_Double == 1 && c.Validation_Time_In_Seconds() <= c.Clear_Threshold)
                        {
                            errored = true;
                            check_result.Add_Error(AbsPlanCalcNum.FINAL_WORD, "Error: {0} is 1Hz and its validation time ({1}) needs to be greater than its clear threshold.",
                               c.Clock.Name, c.Validation_Time_String());
                        }
                    }
                }
            }

            return check_result;
        }

        /// <summary>
        /// With enabled true this lists enabled inputs, and with false it lists disabled ones.
        /// Inputs whose clock mode is Disabled appear in neither list.
        /// </summary>
        public IList<string> Names(bool enabled)
        {
            PelsaRel<string> ret = new PelsaRel<string>();

            foreach (Si538xLOSClockConfig c in Clocks)
            {
                if (c.Clock.Mode == ClockConfigMode.Disabled)
                    continue;

                if (c.Enable && !enabled)
                    continue;

                if (!c.Enable && enabled)
                    continue;

                ret.Add(c.Clock.Name);
            }

            if (Design.Meta.Is_XAXB_Used)
            {
                // "XAXB" is added last, and only when XAXB is used and its LOS enable matches the
                // requested state.
                if ((LOS_XAXB_Enable && enabled) || (!LOS_XAXB_Enable && !enabled))
                    ret.Add("XAXB");
            }
            return ret;
        }

        internal void Design_Replaced(Si538xDesign new_design)
        {
            Design = new_design;

            // A missing or empty input list is rebuilt from scratch, which also resets
            // LOS_XAXB_Enable to true. A loaded list is kept and only re-pointed at the new
            // design.
            if (Clocks == null || Clocks.Count == 0)
            {
                Design_Replaced();
                return;
            }

            Clocks.Design_Replaced(new_design);
        }

        /// <summary>
        /// Sets the defaults from the current Design, so Design must be assigned before this runs.
        /// </summary>
        private void Design_Replaced()
        {
            LOS_XAXB_Enable = true;
            Clocks = new Si538xLOSClockConfigList(Design);
        }

        // A settings key as it is written (the key names of this class).
        private static string FixedL(string name) { return name; }
    }
}
