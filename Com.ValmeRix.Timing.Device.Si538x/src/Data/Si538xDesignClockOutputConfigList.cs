/*
 * Defines the list of clock output configurations for one design, adding device-specific design
 * checks, lookups by PLL, a follow-up step when names change, and writing to a device handle.
 * Check runs the base checks first and then adds warnings and errors from the outputs' format, PLL
 * assignment and supply voltages, plus the dividers of the design's frequency plan. The checks
 * read shared state through base.Design, mainly its Meta, Plan and Arch_ID.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    using A;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
    using Com.ValmeRix.Timing.Device.Si538x.IO;
    using Com.ValmeRix.Timing.Device.Si538x.Misc;
    using Com.ValmeRix.Timing.Misc;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Serializable, VT]
    public class Si538xDesignClockOutputConfigList : DesignClockOutputConfigList<Si538xClockOutputConfig, Si538xDesign>
    {
        public Si538xDesignClockOutputConfigList()
        {
        }

        /// <summary>
        /// Hands the owning design to the base list so that base.Design is set for the checks and
        /// for Default.
        /// </summary>
        public Si538xDesignClockOutputConfigList(Si538xDesign design) : base(design)
        {
        }

        /// <summary>
        /// Builds on the base result rather than replacing it, so the base findings come first and
        /// the checks below only add to them.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = base.Check(ignore_incomplete_data_entry);
            if (base.Items.Any<Si538xClockOutputConfig>(p => p.Include_In_Freq_Plan && p.Format.Is_LVCMOS))
            {
                result.Add_Warning(PlanCalc.None, XDF.ZZ(0x42473), new object[0]);
            }
            if (base.Design.Arch_ID == Si538xArchID.Si5348)
            {
                IEnumerable<Si538xClockOutputConfig> one_Hertz_Capable_Outputs = base.Design.Meta.One_Hertz_Enabled_Outputs;
                Si538xClockOutputConfig one_Hertz_Fanout_Output = base.Design.Meta.One_Hertz_Fanout_Output;
                // Errors only when at least one 1 Hz capable output exists, the fanout output is
                // in use, and some capable output sits on a different PLL than the fanout output.
                if (((one_Hertz_Capable_Outputs.Any<Si538xClockOutputConfig>() && (one_Hertz_Fanout_Output.Mode != ClockConfigMode.None)) && one_Hertz_Capable_Outputs.Any<Si538xClockOutputConfig>(worker => worker.PLL != one_Hertz_Fanout_Output.PLL)))
                {
                    result.Add_Error(PlanCalc.Locked, XDF.ZZ(0x42605) + base.Design.Meta.One_Hertz_Capable_Output_Names + XDF.ZZ(0x42676) + one_Hertz_Fanout_Output.Name, new object[0]);
                }
            }
            foreach (int num in base.Design.Meta.Supply_Indexes())
            {
                // Outputs whose Mode is None are left out, so an unused output on a supply never
                // causes a voltage conflict.
                IEnumerable<Si538xClockOutputConfig> source = from p in base.Design.Meta.Supply_Outputs(num)
                    where p.Mode != ClockConfigMode.None
                    select p;
                // Two or more distinct IO voltages among the active outputs of one supply raise an
                // error listing all of their names; for example, outputs at 1.8 and 3.3 give a
                // count of 2.
                if (source.Select<Si538xClockOutputConfig, double>(p => p.Format.IO_Voltage).Distinct<double>().Count<double>() > 1)
                {
                    result.Add_Error(PlanCalc.None, XDF.ZZ(0x426CF), new object[] { (from p in source select p.Name).LZ(XDF.ZZ(0x19DEA)) });
                }
            }
            // Exceptions from the plan comparison are caught and passed to DZ, so Check still
            // returns the findings gathered so far.
            try
            {
                if (base.Design.Arch_ID == Si538xArchID.Si5381)
                {
                    if (base.Design.Plan != null)
                    {
                        // Divider lookups are compared only when a plan exists and has no error.
                        if (!base.Design.Plan.Has_Error)
                        {
                            string tag = XDF.ZZ(0x42712);
                            // Walks neighbouring pairs (0,1), (1,2) and so on; with zero or one
                            // item the bound is at most 0 and nothing is compared.
                            for (int index = 0; index < (base.Count - 1); index++)
                            {
                                Si538xClockOutputConfig si538xClockOutputConfig = base.Items[index];
                                Si538xClockOutputConfig config2 = base.Items[index + 1];
                                if (si538xClockOutputConfig.Include_In_Freq_Plan && config2.Include_In_Freq_Plan)
                                {
                                    NDivider nDivider = base.Design.Plan.Find(si538xClockOutputConfig);
                                    NDivider divider2 = base.Design.Plan.Find(config2);
                                    if ((nDivider != null) && (divider2 != null))
                                    {
                                        Si538xPLLID? plL = si538xClockOutputConfig.PLL;
                                        Si538xPLLID b = Si538xPLLID.B;
                                        // PLL is nullable, so a config counts as being on PLL B
                                        // only when its value is set and equals B; an unset PLL is
                                        // treated as not B.
                                        if (((plL.GetValueOrDefault() == b) && plL.HasValue) && (config2.PLL == Si538xPLLID.B))
                                        {
                                            if (nDivider.Is_Low_Jitter != divider2.Is_Low_Jitter)
                                            {
                                                // When only the second divider is the low-jitter
                                                // one, both the divider pair and the config pair go
                                                // through IBL.FK before the warning arguments are
                                                // built.
                                                if (divider2.Is_Low_Jitter)
                                                {
                                                    IBL.FK<NDivider>(ref nDivider, ref divider2);
                                                    IBL.FK<Si538xClockOutputConfig>(ref si538xClockOutputConfig, ref config2);
                                                }
                                                result.Add_Warning(PlanCalc.None, XDF.ZZ(0x427D6), new object[] { si538xClockOutputConfig.Name, si538xClockOutputConfig.Frequency.ToFreqString(RationalFraction.FormatMode.DecimalApproximation, RationalFraction.HOL.High, 0x10), nDivider.Index, config2.Name, config2.Frequency.ToFreqString(RationalFraction.FormatMode.DecimalApproximation, RationalFraction.HOL.High, 0x10), divider2.Index, divider2.Value.KF(RationalFraction.JOL.Normal), tag });
                                            }
                                        }
                                        else
                                        {
                                            // Reached when at least one of the pair is not on PLL
                                            // B; config3 takes the member on B with a low-jitter
                                            // divider and config4 takes the member not on B.
                                            Si538xClockOutputConfig config3 = null;
                                            Si538xClockOutputConfig config4 = null;
                                            foreach (Si538xClockOutputConfig config5 in new Si538xClockOutputConfig[] { si538xClockOutputConfig, config2 })
                                            {
                                                Si538xPLLID? nullable2 = config5.PLL;
                                                Si538xPLLID id2 = Si538xPLLID.B;
                                                if ((nullable2.GetValueOrDefault() == id2) && nullable2.HasValue)
                                                {
                                                    if (base.Design.Plan.Find(config5).Is_Low_Jitter)
                                                    {
                                                        config3 = config5;
                                                    }
                                                }
                                                Si538xPLLID? pLL = config5.PLL;
                                                Si538xPLLID id3 = Si538xPLLID.B;
                                                if (!((pLL.GetValueOrDefault() == id3) && pLL.HasValue))
                                                {
                                                    config4 = config5;
                                                }
                                            }
                                            // Example: item 0 on B with a low-jitter divider and
                                            // item 1 on another PLL warn, while two outputs both
                                            // off B leave config3 null and give no warning.
                                            if (((config3 != null) && (config4 != null)) && (config3 != config4))
                                            {
                                                result.Add_Warning(PlanCalc.None, XDF.ZZ(0x428D4), new object[] { config3.Name, config3.Frequency.ToFreqString(RationalFraction.FormatMode.DecimalApproximation, RationalFraction.HOL.High, 0x10), base.Design.Plan.Find(config3).Index, config4.Name, config4.Frequency.ToFreqString(RationalFraction.FormatMode.DecimalApproximation, RationalFraction.HOL.High, 0x10), config4.PLL_Config.User_Name, tag });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.DZ();
            }
            return result;
        }

        /// <summary>
        /// Matches by casting the PLL enum to int, skipping outputs with no PLL set or with Mode
        /// None; the query runs each time the result is enumerated.
        /// </summary>
        public IEnumerable<Si538xClockOutputConfig> Find_By_PLL(int pll_index)
        {
            return from row in base.Items
                where (row.PLL.HasValue && ((int)row.PLL.Value == pll_index)) && (row.Mode != ClockConfigMode.None)
                select row;
        }

        /// <summary>
        /// Updates JESD204 DCLK names that refer to renamed clocks; outputs without JESD204 data
        /// compare null with the key and never match.
        /// </summary>
        protected override void Custom_Name_Change_Handler(Dictionary<string, string> old_to_new_name)
        {
            foreach (Si538xClockOutputConfig config in this)
            {
                foreach (KeyValuePair<string, string> pair in old_to_new_name)
                {
                    string key = pair.Key;
                    string str2 = pair.Value;
                    if (config.JESD204?.DCLK_Name == key)
                    {
                        string.Concat(new string[] { XDF.ZZ(0x42A0D), config.Name, XDF.ZZ(0x42A20), key, XDF.ZZ(0x42A3D), str2 }).BZ(new object[0]);
                        config.JESD204.DCLK_Name = str2;
                        // Stops after the first match, so one config takes at most one rename per
                        // call; with A to B and B to C, a DCLK named A becomes B and is not then
                        // renamed to C.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a config for a slot, bound to the owning design at the given index and name.
        /// </summary>
        protected override Si538xClockOutputConfig Default(int index, string clock_name)
        {
            return new Si538xClockOutputConfig(base.Design, index, clock_name);
        }

        public int Num_Non_ZDB_Included_In_Freq_Plan
        {
            get
            {
                // Counts outputs that are included in the frequency plan and not assigned to the
                // zero-delay path.
                return base.Items.Count<Si538xClockOutputConfig>(p => p.Include_In_Freq_Plan && !p.Is_Assigned_To_ZDB);
            }
        }

        /// <summary>
        /// Sends a debug message to the device handle, then gives WZ a delegate that makes each
        /// config write itself to the same edut.
        /// </summary>
        public void Write(Si538xEasyDUT edut)
        {
            edut.Debug(XDF.ZZ(0x429D2), new object[0]);
            base.Items.WZ<Si538xClockOutputConfig>(worker => worker.Write(edut));
        }
    }
}
