/*
 * Answers read-only questions about the input side of a Si538x design: which input ports exist and
 * are in use, which inputs feed each PLL, which monitors (LOS, OOF, hitless switching) an input
 * supports, and whether the design runs in free-run mode only. The code shown here only reads the
 * design's config and its architecture, variant, part and die revision. Input_Ports walks the port
 * enum and filters it through Is_Input_Port_Used and Input_Or_Reference. The OOF checks walk
 * Assigned_Inputs for a PLL and look each input up in the monitor's OOF table by its OOF index.
 * Ports are addressed both by Si538xInputPortID and by plain integer index, with casts between the
 * two.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    public partial class Si538xDesignMeta : DesignMeta<Si538xDesign, Si538xConfig, ISi538xRefOrInputConfig, Si538xClockOutputConfig, Si538xPLLID, DummyDesignProfiles>
    {
        /// <summary>
        /// On parts that support an input clock on XA/XB, only the XA/XB mode and the count of
        /// enabled inputs decide the result. On other parts the answer comes from the PLL free-run
        /// flags and the chosen test.
        /// </summary>
        public bool Is_Free_Run_Only(Si538xFreeRunOnlyTest test = Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun)
        {
            if (this.Supports_Input_Clock_On_XAXB)
            {
                // An XA/XB clock with no enabled inputs means free-run only. If XA/XB mode is
                // None, the result is false whatever the inputs are.
                if (this.Design.Config.XA_XB.Mode != Si538xXAXBConfig.ModeID.None)
                {
                    return this.Design.Config.Inputs.Num_Enabled == 0;
                }
                else
                {
                    return false;
                }
            }

            // Si5381 does not support this feature
            if (this.Design.Arch_ID == Si538xArchID.Si5381)
            {
                return false;
            }

            // With no free-run PLL the answer is false under either test, so the switch below is
            // reached only when at least one PLL is free-run.
            int num_freerun_plls = this.Design.Config.PLLs.Count(i => i.Free_Run_Enable);
            if (num_freerun_plls == 0)
            {
                return false;
            }

            //PLL_ForCounting.PLL_A or PLL_B
            int num_plls_dedicated = this.Design.Config.PLLs.Count(i => (i.PLL_ID_For_Counting == Si538xPLLID.A) || (i.PLL_ID_For_Counting == Si538xPLLID.B));
            int num_plls_multiple = this.Design.Config.PLLs.Count(i => i.PLL_ID_For_Counting == Si538xPLLID.C);

            switch (test)
            {
                case Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun:
                    {
                        // This compares the free-run count with the count of PLLs counted as A or
                        // B. For example, two dedicated PLLs with both free-run gives true, and
                        // with one free-run gives false.
                        return num_freerun_plls == num_plls_dedicated;
                    }
                case Si538xFreeRunOnlyTest.IfAllAssignedPLLsAreFreeRun:
                    {
                        // This test checks only how PLLs are counted, not which of them are
                        // free-run. It is true when no PLL counts as C and at least one counts as
                        // A or B.
                        return (num_plls_multiple == 0) && (num_plls_dedicated > 0);
                    }
                // Any other value of the test enum throws.
                default: { throw new ArgumentOutOfRangeException("test"); }
            }
        }

        /// <summary>
        /// Counts the PLLs A and B that are not free-run and whose signal type is OTHER. Each must
        /// also select either RCLK or the input whose integer value equals clock_i.
        /// </summary>
        public int Num_PLLs_Avail_For_Input(int clock_i) 
        {
            return this.Design.Config.PLLs.Count(i => 
                ((i.ID == Si538xPLLID.A) || (i.ID == Si538xPLLID.B)) &&
                (!i.Free_Run_Enable) && (i.Signal_Format == Si538xSignalFormatPLL.Signal_Type.OTHER) &&
                ((i.Clkin_Sel == Si538xClkInSelPLL.RCLK) || ((int)i.Clkin_Sel == clock_i)));
        }

        public int Num_PLLs_Avail_For_Output(int clock_i)
        {
            return this.Design.Config.PLLs.Count(i =>
                ((!i.Free_Run_Enable) &&
                (i.Inputs.Reference != null) ||
                (i.Inputs.For_Test != null) ||
                (i.Inputs.Union_With_A_XO) ||
                (i.Inputs.Is_Clock_Enabled((int)Si538xPLLInputs.ID.IN2)) ||
                (i.Inputs.Is_Clock_Enabled((int)Si538xPLLInputs.ID.IN3))));
        }

        /// <summary>
        /// Or, "assigned inputs PLLB"
        /// </summary>
        public IEnumerable<Si538xClockInputConfig> Assigned_Inputs_PLLB()
        {
            // Takes the inputs of the PLL that holds the multiple N dividers. Because the
            // one-argument Assigned_Inputs leaves out the reference, the cast applies only to
            // clock input configs.
            return this.Assigned_Inputs(this.PLL_Index_That_Multiple_N_Dividers_Are_On).Cast<Si538xClockInputConfig>();
        }

        public override IEnumerable<ISi538xRefOrInputConfig> Assigned_Inputs(int pll_index)
        {
            // Passing false means callers of the base signature get clock inputs only, without the
            // reference.
            return Assigned_Inputs(pll_index, false);
        }

        public IEnumerable<ISi538xRefOrInputConfig> Assigned_Inputs(int pll_index, bool include_ref)
        {
            // Starts from every enabled clock on the PLL, which can include the reference.
            IEnumerable<ISi538xRefOrInputConfig> result = this.Config.PLLs[pll_index].Inputs.Enabled_Clocks();
            if (include_ref)
                return result;
            else
                return result.Where(i => i is Si538xClockInputConfig).Cast<Si538xClockInputConfig>();
        }

        public override IEnumerable<Si538xClockOutputConfig> Assigned_Outputs(int pll_index)
        {
            return this.Config.Outputs.Find_By_PLL(pll_index);
        }

        public override string Assigned_Input_Names(int pll_index)
        {
            // The names come from the PLL's own inputs, so they match the set from Enabled_Clocks
            // with the reference left in.
            return this.Config.PLLs[pll_index].Inputs.Enabled_Clock_Names();
        }

        /// <summary>
        /// Zero if DCO is not supported
        /// </summary>
        public RationalFraction DCO_Range_Pct(int divider_index)
        {
            RationalFraction result;

            // The result is zero in three cases: no DCO config, a divider index past the end of
            // the list, or a divider that is not enabled.
            if (this.Design.Config.DCO != null)
            {
                if (divider_index < this.Design.Config.DCO.Dividers.Count)
                {
                    if (this.Design.Config.DCO.Dividers[divider_index].Enable)
                    {
                        result = this.Design.Config.DCO.Dividers[divider_index].Range_Pct;
                    }
                    else
                    {
                        result = RationalFraction.From_Int(0);
                    }
                }
                else
                {
                    result = RationalFraction.From_Int(0);
                }
            }
            else
            {
                result = RationalFraction.From_Int(0);
            }

            return result;
        }

        /// <summary>
        /// With ignore_incomplete_data_entry set, an XA/XB port that is used but has no frequency
        /// yet counts as unused.
        /// </summary>
        public bool Is_Input_Port_Used(Si538xInputPortID input_port, bool ignore_incomplete_data_entry = false)
        {
            switch (input_port)
            {
                case Si538xInputPortID.None:
                    {
                        return false;
                    }
                case Si538xInputPortID.XA_XB:
                    {
                        if (this.Is_XAXB_Used)
                        {
                            if (ignore_incomplete_data_entry)
                            {
                                return !this.Config.XA_XB.Is_Frequency_Empty;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                // REF counts as used whenever the architecture is Si5348, whatever the reference
                // config holds.
                case Si538xInputPortID.REF:
                    {
                        //not available on variants other than Si5348
                        return this.Design.Arch_ID == Si538xArchID.Si5348;
                    }
                default:
                    {
                        // A port past the end of Inputs counts as unused rather than being
                        // indexed. Otherwise a mode of 0 marks the input as unused.
                        if ((int)input_port < (this.Config).Inputs.Count)
                        {
                            return this.Config.Inputs[(int)input_port].Mode != 0;
                        }
                        else
                        {
                            return false;
                        }
                    }
            }
        }

        public bool Is_Input_Port_Assigned(Si538xInputPortID input_port, int pll_i)
        {
            switch (input_port)
            {
                case Si538xInputPortID.None:
                    {
                        return false;
                    }
                // For XA/XB, pll_i is not consulted. Only the architecture and the XA/XB mode
                // decide the result.
                case Si538xInputPortID.XA_XB:
                    {
                        //XA_XB not available on all variants
                        return this.Design.Arch_ID == Si538xArchID.Si5341 && this.Design.Config.XA_XB.Mode != Si538xXAXBConfig.ModeID.None;
                    }
                default:
                    {
                        // Includes the reference in the search, and compares port IDs as integers.
                        return this.Assigned_Inputs(pll_i, true).Any(i => (int)i.Input_Port_ID == (int)input_port);
                    }

            }
        }

        public bool Supports_LOS(int clock_i)
        {
            // LOS support depends only on the index: inputs below Num_Inputs_LOS_Monitorable
            // support it.
            return clock_i < this.Num_Inputs_LOS_Monitorable;
        }

        public bool Supports_OOF(int clock_i)
        {
            if (clock_i < this.Num_Inputs_OOF_Monitorable)
            {
                // Within the OOF-monitorable range, the Si5341 variant never supports OOF. Other
                // variants support it unless the input is assigned to ZDB.
                switch (this.Design.Variant_ID)
                {
                    case Si538xVariantID.Si5341:
                        {
                            return false;
                        }
                    default:
                        {
                            return !this.Design.Config.Inputs[clock_i].Is_Assigned_To_ZDB;
                        }
                }
            }
            else
            {
                return false;
            }
        }

        public bool Supports_HSW(int clock_i)
        {
            // Hitless switching on one input needs both OOF and LOS support for that index.
            return this.Supports_OOF(clock_i) && this.Supports_LOS(clock_i);
        }

        public bool Supports_HSW()
        {
            Si538xPLLConfigList plls = this.Design.Config.PLLs;
            // A missing PLL list gives false. Otherwise the result is true if any PLL has post-N
            // divider hitless switching on.
            if (plls == null)
            {
                return false;
            }
            else
            {
                return plls.Any(i => i.Post_N_Divider_Hit_Less.Is_On); 
            }
        }

        public bool Supports_HSW_Helper
        {
            // The helper also needs a die revision, compared as an integer, of 6 or later.
            get { return this.Supports_HSW() && ((int)this.Design.Die_Revision_For_Write >= 6); }
        }

        /// <summary>
        /// Enhanced validation needs a variant other than Si5341 and a die revision of 6 or later.
        /// </summary>
        public bool Use_Enhanced_Clock_Validation { get { return (this.Design.Variant_ID != Si538xVariantID.Si5341) && ((int)Design.Die_Revision_For_Write >= 6); } }

        public bool Is_Any_OOF_Enabled_On_PLL(int pll_i)
        {
            // Only clock inputs are checked, since the reference is excluded.
            var inputs = this.Assigned_Inputs(pll_i, false);
            foreach (var input_of_pll in inputs)
            {
                if (input_of_pll.Supports_OOF)
                {
                    // The cast gives the OOF_Index that selects this input's enable flags in the
                    // monitor's OOF table.
                    Si538xOOFConfig.InputConfig OOF_Input_Enables = this.Design.Config.Monitor.OOF.Inputs[((ISi538xInputPortClock)input_of_pll).OOF_Index];
                    // Returns at the first OOF-capable input with fast or precision OOF enabled.
                    // An input without OOF support is skipped.
                    if (OOF_Input_Enables.Fast_OOF_Enable || OOF_Input_Enables.Precision_OOF_Enable)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool Is_Any_OOF_Disabled_On_PLL(int pll_i)
        {
            var inputs = this.Assigned_Inputs(pll_i, false);
            foreach (ISi538xRefOrInputConfig input_of_pll in inputs)
            {
                if (input_of_pll.Supports_OOF)
                {
                    Si538xOOFConfig.InputConfig OOF_Input_Enables = this.Design.Config.Monitor.OOF.Inputs[((ISi538xInputPortClock)input_of_pll).OOF_Index];
                    // Returns true at the first OOF-capable input that lacks either fast or
                    // precision OOF.
                    if (!OOF_Input_Enables.Fast_OOF_Enable || !OOF_Input_Enables.Precision_OOF_Enable)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool Input_Has_Hardware_P_Divider(int input_clock_i)
        {
            switch (this.Design.Arch_ID)
            {
                case Si538xArchID.Si5348:
                    // Only inputs 0 to 2 on Si5348 and inputs 0 to 3 on other architectures have a
                    // hardware P divider. For example, input 3 gives false on Si5348 and true
                    // elsewhere.
                    return input_clock_i <= 2;
                default:
                    return input_clock_i <= 3;
            }
        }

        public ISi538xInputPortClock Input_Or_Reference(Si538xInputPortID input_port)
        {
            switch (input_port)
            {
                case Si538xInputPortID.None: { return null; }
                case Si538xInputPortID.XA_XB: { return this.Design.Config.XA_XB; }
                case Si538xInputPortID.REF: { return this.Design.Config.Ref; }
                // Numbered ports index Inputs directly, with no range check like the one in
                // Is_Input_Port_Used.
                default: { return this.Design.Config.Inputs[(int)input_port]; }
            }
        }

        public ISi538xInputPortClock Input_Or_Reference(int input_port)
        {
            // The integer is cast to the port enum as is, so 0 maps to whichever port has value 0.
            return this.Input_Or_Reference((Si538xInputPortID)input_port);
        }

        public IEnumerable<ISi538xRefOrInputConfig> Inputs_And_Ref()
        {
            // The reference comes first, then every input in list order. It is yielded whatever
            // the architecture.
            yield return this.Design.Config.Ref;
            foreach (var i in this.Design.Config.Inputs)
                yield return i;
        }

        public List<ISi538xInputPortClock> Input_Ports(bool used_only, bool ignore_incomplete_data_entry = false, bool skip_zdb_in = false)
        {
            List<ISi538xInputPortClock> result = new List<ISi538xInputPortClock>();
            // Enum.GetValues returns ports in ascending numeric order, so the result follows that
            // order.
            foreach (var i in Enum.GetValues(typeof(Si538xInputPortID)).Cast<Si538xInputPortID>())
            {
                if (i != Si538xInputPortID.None)
                {
                    switch (i)
                    {
                        case Si538xInputPortID.REF:
                            {
                                // REF is listed only on Si5348.
                                if (this.Design.Arch_ID != Si538xArchID.Si5348)
                                {
                                    continue;
                                }
                                break;
                            }
                        default:
                            {
                                // Only ports whose names start with IN are checked against the
                                // part. A port whose numeric value is at least Num_Inputs does not
                                // exist on this part and is skipped.
                                if (i.ToString().StartsWith("IN") && ((int)i >= this.Design.Part.Num_Inputs))
                                {
                                    continue;
                                }
                                break;
                            }
                    }
                    if (!used_only || (this.Is_Input_Port_Used(i, ignore_incomplete_data_entry)))
                    {
                        // IN3 is dropped only when skip_zdb_in is set and ZDB is enabled.
                        if (!((i == Si538xInputPortID.IN3) && skip_zdb_in && this.Is_ZDB_Enabled))
                        {
                            result.Add(this.Input_Or_Reference(i));
                        }
                    }
                }
            }
            return result;
        }

        public string Input_Port_Label(Si538xInputPortID port_id)
        {
            switch (port_id)
            {
                // Only XA/XB gets a custom label. Every other port uses its enum name.
                case Si538xInputPortID.XA_XB: { return "XTAL (XA/XB)"; }
                default: { return port_id.ToString(); }
            }
        }
    }
}
