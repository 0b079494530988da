/*
 * Derives capability flags, counts and selected settings for an Si538x design from its part ID,
 * architecture, generation, die revision and current config. Nothing is cached: each getter reads
 * Design and Config again, so results follow config edits at once. Is_ZDB_Enabled gates the ZDB
 * members, which return null or empty while ZDB is off. Input_For_ZDB_Reference picks among
 * several inputs feeding the ZDB PLL by that PLL's select mode and hands manual register selection
 * to Input_Manually_Selected. Supports_Planner_Priority gates the other planner priority members,
 * which fall back to fixed answers when it is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;

using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;

using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
	public partial class Si538xDesignMeta : DesignMeta<Si538xDesign, Si538xConfig, ISi538xRefOrInputConfig, Si538xClockOutputConfig, Si538xPLLID, DummyDesignProfiles>
	{

        ///////////////////
        #region Construction
        
        private Si538xMultiNFreqPlanSolver multiN_FreqPlanSolver;

        /// <summary>
        /// Only hands the design to the base class; no other state is set here.
        /// </summary>
        public Si538xDesignMeta(Si538xDesign design)
            : base(design)
        {
        }
        #endregion


        ///////////////////
        #region Independent Properties: Access to input and other port clocks

        public ISi538xInputPortClock OOF_Ref_Clock
        {
            get
            {
                // Resolves the OOF monitor's configured reference clock through
                // Input_Or_Reference, so the result tracks the current monitor setting.
                return this.Input_Or_Reference(this.Design.Config.Monitor.OOF.Reference_Clock);
            }
        }


        public Int32 Num_Inputs_OOF_Monitorable
        {
            get
            {
                // Only Si5348 gets a fixed count; every other architecture reports the part's full
                // input count.
                switch (this.Design.Arch_ID)
                {
                    case Si538xArchID.Si5348:
                        return 3; // Does not matter which one we choose, for the purpose of the field where this is used (SPI OOF Monitoring)
                    default:
                        return this.Design.Part.Num_Inputs;
                }
            }
        }

        public Int32 Num_Inputs_LOS_Monitorable
        {
            get
            {
                switch (this.Design.Arch_ID)
                {
                    case Si538xArchID.Si5348:
                        // Si5348 depends on Die_Revision_For_Write: revisions before B0 give 3
                        // monitorable inputs, B0 and later give 5. Other architectures use the
                        // part's input count.
                        if (this.Design.Die_Revision_For_Write < Si538xDieRevision.B0) { return 3; } else { return 5; }
                    default:
                        return this.Design.Part.Num_Inputs;
                }
            }
        }
        #endregion


        ///////////////////
        #region Independent Properties: PLL

        public bool Supports_PLL
        {
            get
            {
                // Si5384_PROTO and Si5386 report no PLL; every other part ID reports one.
                switch (this.Design.Part_ID)
                {
                    case PartID.Si5384_PROTO:
                    case PartID.Si5386:
                        return false;
                    default:
                        return true;
                }
            }
        }
        
        public override Int32 Num_PLLs_Avail
        {
            get
            {
                // A PLL list in the config wins over the part's count, so a config holding 2 PLL
                // entries reports 2 whatever the part says; the part's count is used only when the
                // list is null.
                if (this.Config.PLLs != null)
                {
                    return this.Config.PLLs.Count;
                }
                else
                {
                    return this.Design.Part.Num_PLLs;
                }
            }
        }

        public override Int32 Num_PLLs_Used(Boolean configurable_only)
        {
            // Counts Assigned_PLLs with its second argument fixed to true; only configurable_only
            // comes from the caller.
            return this.Assigned_PLLs(configurable_only, true).Count();
        }

        public Int32 Num_PLLs_Assigned_To_Input_But_Not_Output
        {
            get
            {
                // Equals the number of names returned by PLL_Names_Needing_Assignment_To_Output.
                return this.PLL_Names_Needing_Assignment_To_Output().Count;
            }
        }
        #endregion


        ///////////////////
        #region Independent Properties: JESD204

        public Boolean Supports_Enhanced_JESD204
        {
            get
            {
                switch (this.Design.Part_ID)
                {
                    case PartID.Si5384C2A_ES3:
                    case PartID.Si5384C2A_PROD:
                    case PartID.Si5384C2C_PROD:
                    case PartID.Si5386C2A_PROD:
                        // Needs both one of the four listed part IDs and die revision C0 or later,
                        // e.g. Si5386C2A_PROD below C0 gives false. This reads Die_Revision, not
                        // Die_Revision_For_Write as the LOS count does.
                        if (this.Design.Die_Revision >= Si538xDieRevision.C0)
                            return true;
                        else return false;

                    default:
                        return false;
                }
            }
        }



        public Boolean Has_JESD204_Output
        {
            get
            {
                // True if any assigned output is marked as JESD; an output whose JESD204 settings
                // are null counts as false through the ?? operator.
                return this.Assigned_Outputs().Any(oc => oc.JESD204?.Is_JESD ?? false);
            }
        }

        public override Boolean Supports_JESD204_Output_Pairing
        {
            get
            {
                // Output pairing is reported for every design, whatever the part.
                return true;
            }
        }
        #endregion


        ///////////////////
        #region Independent Properties: Other: General

        public Boolean Run_Worst_Case_Power_Estimate
        {
            get
            {
                // The cast throws InvalidCastException if Part is not an Si538xPart.
                return ((Si538xPart)this.Design.Part).Is_Wireless;
            }
        }

        public Boolean Is_XAXB_Used
        {
            get
            {
                // XA/XB counts as used for any mode other than None.
                return this.Config.XA_XB.Mode != Si538xXAXBConfig.ModeID.None;
            }
        }

        public InnerLoopCalibration Inner_Loop_Cal
        {
            get
            {
                // Second generation and later choose by application, first generation by variant.
                // Unlisted Gen2 applications throw NotSupportedException, and the exception also
                // reaches Supports_ZDB, which reads this property for mixed Gen2 parts.
                if (this.Design.Gen >= Si538xGenerationID.Second)
                {
                    //  Gen2 devies are supported
                    switch (this.Design.Config.Application_ID)
                    {
                        case Si538xApplicationID.WAN_10GbE:
                        case Si538xApplicationID.SDH_OC192:
                            return InnerLoopCalibration.GainCal;

                        case Si538xApplicationID.SerDes_56G:
                            return InnerLoopCalibration.PiCal;

                        default:
                            throw new NotSupportedException();
                    }
                }
                else
                {
                    // Gen1 devies are supported
                    switch (this.Design.Part.Variant_ID)
                    {
                        case Si538xVariantID.Si5349:
                            return InnerLoopCalibration.GainCal;

                        case Si538xVariantID.Si5380:
                            return InnerLoopCalibration.PiCal;

                        case Si538xVariantID.Si5381:
                            // For Si5381 every listed reference gives PiCal; any other reference
                            // value throws NotSupportedException.
                            switch (this.Design.Config.XA_XB.Reference_ID)
                            {
                                case Si538xXAXBConfig.ReferenceID.XAXB:
                                    return InnerLoopCalibration.PiCal;

                                case Si538xXAXBConfig.ReferenceID.Buffered:
                                case Si538xXAXBConfig.ReferenceID.Disabled:
                                    return InnerLoopCalibration.PiCal;

                                default:
                                    throw new NotSupportedException();
                            }

                        default:
                            // First generation variants not named above get GainCal.
                            return InnerLoopCalibration.GainCal;
                    }
                }
            }
        }
        #endregion


        ///////////////////
        #region Independent Properties: ZDB

        public Boolean Supports_ZDB
        {
            get
            {
                // The part must support ZDB at all. A Gen2 part mixing both calibration kinds
                // supports it only when the inner loop is not PiCal, e.g. a SerDes_56G application
                // selects PiCal and gives false; every other supporting part gives true.
                if (!this.Design.Part.Supports_ZDB) return false;
                else if (this.Is_Gen2_Mixed_PICAL_And_GAINCAL_Part) return this.Inner_Loop_Cal != InnerLoopCalibration.PiCal;
                else return true;
            }
        }      
        #endregion


        ///////////////////
        #region Independent Properties: Planner Priority

        public Boolean Supports_Planner_Priority
        {
            get
            {
                // Only Si5341 and Si5345 architectures qualify, and only when Is_W_Part is false.
                switch (this.Design.Arch_ID)
                {
                    case Si538xArchID.Si5341:
                    case Si538xArchID.Si5345:
                        return this.Is_W_Part == false;

                    default:
                        return false;
                }
            }
        }

        public Boolean Supports_Planner_Priority_For_Current_Configuration
        {
            get
            {
                if (this.Supports_Planner_Priority)
                {
                    // When supported, this is the inverse of Has_Fixed_Planner_Priority_Mode; when
                    // unsupported, both are false.
                    return this.Design.Config.Planner_Priority.Use_Fixed_Mode == false;
                }
                else
                {
                    return false;
                }
            }
        }

        public Boolean Has_Fixed_Planner_Priority_Mode
        {
            get
            {
                if (this.Supports_Planner_Priority)
                {
                    return this.Design.Config.Planner_Priority.Use_Fixed_Mode;
                }
                else
                {
                    return false;
                }
            }
        }

        public Si538xPlannerPriority.ModeID Planner_Priority_Mode
        {
            get
            {
                // Unsupported designs always get MaxIntegerNOutputs. In fixed mode
                // Fixed_Mode.Value is read, which throws InvalidOperationException if the nullable
                // is empty; otherwise the configured Mode is used.
                if (!this.Supports_Planner_Priority)
                {
                    return Si538xPlannerPriority.ModeID.MaxIntegerNOutputs;
                }
                else
                {
                    if (this.Has_Fixed_Planner_Priority_Mode)
                    {
                        return this.Design.Config.Planner_Priority.Fixed_Mode.Value;
                    }
                    else
                    {
                        return this.Design.Config.Planner_Priority.Mode;
                    }
                }
            }
        }
        #endregion


        ///////////////////
        #region Dependent Properties: ZDB

        public Boolean Is_ZDB_Enabled
        {
            get
            {
                // A null ZDB config is treated as disabled.
                if (this.Config.ZDB != null) return this.Config.ZDB.Enable;
                else return false;
            }
        }

        public Si538xClockInputConfig ZDB_Input
        {
            get
            {
                // Null whenever ZDB is disabled, so callers must check before use.
                if (this.Is_ZDB_Enabled) return this.Design.Config.ZDB.Input;
                else return null;
            }
        }

        public Si538xClockOutputConfig ZDB_Output
        {
            get
            {
                // Config.ZDB.Output is used as the key into the config's Outputs.
                if (this.Is_ZDB_Enabled) return this.Design.Config.Outputs[this.Design.Config.ZDB.Output];
                else return null;
            }
        }

        public IEnumerable<Si538xClockOutputConfig> Outputs_On_ZDB_Supply
        {
            get
            {
                if (this.Is_ZDB_Enabled)
                {
                    // Collects every output sharing the ZDB output's supply index.
                    return this.Supply_Outputs(this.ZDB_Output.Supply_Index);
                }
                else
                {
                    return Enumerable.Empty<Si538xClockOutputConfig>();
                }
            }
        }

        /// <summary>
        /// Does not check Is_ZDB_Enabled; it reads Config.ZDB.PLL directly, so ZDB config must
        /// exist.
        /// </summary>
        public ISi538xInputPortClock Input_For_ZDB_Reference()
        {
            // Only one input can be assigned to ZDB, thus the PLL is fixed
            Si538xPLLConfig ZDB_PLL = this.Design.Config.ZDB.PLL;

            // Asks Assigned_Inputs for the inputs on the ZDB PLL's index, with the second argument
            // false.
            IEnumerable<ISi538xRefOrInputConfig> inputs_assigned = this.Assigned_Inputs(ZDB_PLL.Index, false);

            // No assigned input gives null, and exactly one is returned whatever the select mode;
            // only two or more are resolved by the mode below.
            if (inputs_assigned.Count() == 0)
                return null;

            if (inputs_assigned.Count() == 1)
                return inputs_assigned.First();

            // Manual register selection defers to Input_Manually_Selected; None and pin selection
            // take the first assigned input; Automatic returns null; any other mode throws.
            switch (ZDB_PLL.Input_Clock_Select.Reference_Clock_Select)
            {
                case Si538xInputClockSelect.SelectMode.ManualViaRegister:
                    return this.Input_Manually_Selected(ZDB_PLL.Index);
                case Si538xInputClockSelect.SelectMode.None:
                case Si538xInputClockSelect.SelectMode.ManualViaPins:  
                    return inputs_assigned.FirstOrDefault();
                case Si538xInputClockSelect.SelectMode.Automatic:
                    return null;
                default:
                    throw new Exception("咜呟咊咵咯咧咞姠悻悼悿惽愒愅愈愇愆愬搙摷攍攏攂晞");
            }
        }

        public void Disable_ZDB()
        {
            if (this.Is_ZDB_Enabled)
            {
                // Each clock is marked Unused before Enable is cleared, because ZDB_Input and
                // ZDB_Output return null once Is_ZDB_Enabled is false.
                if (this.ZDB_Input != null) this.ZDB_Input.Mode = ClockConfigMode.Unused;
                if (this.ZDB_Output != null) this.ZDB_Output.Mode = ClockConfigMode.Unused;
                this.Design.Config.ZDB.Enable = false;
            }
        }
        #endregion


        ///////////////////
        #region Dependent Proterties: Mutliple PLL devices related

        public ISi538xInputPortClock Input_Manually_Selected(Int32 pll_i)
        {
            // Indexes Config.PLLs by pll_i, so an index outside the list throws.
            Si538xInputClockSelect inp_clock_selector = this.Design.Config.PLLs[pll_i].Input_Clock_Select;

            // Only ManualViaRegister can yield an input here; every other mode gives null.
            if (inp_clock_selector.Reference_Clock_Select != Si538xInputClockSelect.SelectMode.ManualViaRegister)
            {
                return null;
            }
            else
            {
                // The configured default input is returned only if it exists and is
                // UsedInFrequencyPlan; otherwise the fallback below applies.
                ISi538xInputPortClock inputclock = this.Input_Or_Reference(inp_clock_selector.Manual_Default_Input);

                // Verify that this input is enabled - and return that clock
                if (inputclock != null && inputclock.Mode == ClockConfigMode.UsedInFrequencyPlan) 
                {
                    return inputclock;
                }

                // Else return from the selectable inputs
                if (this.Design.Arch_ID == Si538xArchID.Si5341 && this.Is_XAXB_Used)
                {
                    if (this.Config.Inputs.Num_Non_ZDB_Included_In_Freq_Plan == 0)
                    {
                        return this.Config.XA_XB;
                    }
                    else
                    {
                        return null;
                    }
                }
                else 
                {
                    if (this.Config.Inputs.Num_Non_ZDB_Included_In_Freq_Plan == 1)
                    {
                        return this.Config.Inputs.Items.FirstOrDefault(inp => inp.Included_As_Non_ZDB_In_Freq_Plan());
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
        #endregion

		public Boolean Supports_Input_Clock_On_XAXB
        {
            get
            {
                // A null Design gives false instead of throwing.
                if (this.Design == null)
                    return false;
                    
                // Only these three part IDs accept an input clock on XA/XB.
                if (this.Design.Part_ID == PartID.Si5384_PROTO || this.Design.Part_ID == PartID.Si5384__PROTO || this.Design.Part_ID == PartID.Si5386)
                    return true;
                else
                    return false;
            }
        }

        // An N divider's short name ("N0"), as the DCO settings name it; the solvers' messages call it both ways.
        public string N_Name(int n_index) { return "N" + n_index; }

        /// <summary>
        /// Gives the same result as N_Name for every index, e.g. 3 gives "N3"; a negative index
        /// gives a name such as "N-1".
        /// </summary>
        public string N_Divider_Name(int n_index) { return N_Name(n_index); }

    }



}
