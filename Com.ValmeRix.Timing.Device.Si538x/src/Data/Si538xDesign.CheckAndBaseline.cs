/*
 * Checks a Si538x design's settings and prepares its baseline and register data for writing and
 * export. Do_Check_Config stops at the first problem with the device revision; otherwise it
 * collects findings from the config, the planner priority and several part-specific rules. On
 * export, Adjust_Write_Design_Export_Options sets a flag when the device's stored baseline is
 * older than the latest one, and Add_Other_To_Offline_And_Online reads that flag to add two patch
 * writes to offline exports. The embedded baseline resource path also serves as the baseline cache
 * key. Customize_Baseline applies fixed overrides to a clone of the baseline.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using AvailabilityStatus = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xGradeAvailability;

namespace Com.ValmeRix.Timing.Device.Si538x.Data {
    public partial class Si538xDesign :
      SingleDeviceDesignWithPlan<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta,
        Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xEstimatedPowerHelper,
        Si538xEstimatedPowerSet, Si538xFreqPlan, Si538xEasyDUT, Si538xPart, Si538xFreqPlannerPropertyID,
        Si538xFreqPlannerPropertyOverride, Si538xPlannerConfig, Si538xRegmapSetting, Si538xRegmapRegister> {
        /// <summary>
        /// A missing revision is an error only when incomplete data entry is not being ignored.
        /// Both revision checks return a result holding that single error, so no other check runs.
        /// </summary>
        protected override DesignCheckResult Do_Check_Config(bool ignore_incomplete_data_entry) {
            DesignCheckResult res;
            if (!Device_Revision.HasValue && !ignore_incomplete_data_entry) {
                res = new DesignCheckResult();
                res.Add_Error(PlanCalc.DESIGN, "This design does not have a device revision specified. Specify the desired device revision under the Information tab.");
                return res;
            }
            // Even when incomplete entry is ignored, a revision that is set but not in the
            // supported list still stops the check here.
            if (Device_Revision.HasValue && !Supported_Device_Revisions.Contains(Device_Revision.Value)) {
                res = new DesignCheckResult();
                res.Add_Error(PlanCalc.DESIGN, "This design is not supported by the current device revision which is {0} {1}.", Part_Name, Device_Revision);
                return res;
            }
            // The result of Config.Check is the accumulator that every later error, warning and
            // note is added to.
            res = Config.Check(ignore_incomplete_data_entry);
            // Planner priority is checked only when it is set and the current configuration
            // supports it. Otherwise it is skipped without adding anything.
            if (Config.Planner_Priority != null) {
                if (Meta.Supports_Planner_Priority_For_Current_Configuration)
                    res.Add(Config.Planner_Priority.Check(ignore_incomplete_data_entry));
            }
            // This only adds a warning, so the design still passes the check.
            if (Die_Revision == Si538xDieRevision.A2) {
                res.Add_Warning(PlanCalc.DESIGN, "The A2 die revision has known issues that prevent it from working on Si5388-A2. Valmerix will not provide any support for this part/revision combination.");
            }
            if (!ignore_incomplete_data_entry) {
                // Example: on a Si5381 with one input used, but assigned only to another PLL,
                // Assigned_Inputs(P_1) is empty and Num_Inputs_Used is 1. This gives an error
                // unless PLL 1 is set to free run.
                if (Arch_ID == Si538xArchID.Si5381) {
                    if (!Meta.Assigned_Inputs(PLL.P_1).Any()) {
                        if (Meta.Num_Inputs_Used > 0) {
                            if (!Meta.Is_Free_Run_PLL(PLL.P_1)) {
                                res.Add_Error(PlanCalc.DESIGN, "Si5381 Input 0 is unused and the device's frequency plan is not currently specifying a free running configuration for PLL 1. Specify a valid input source for input 0, or select a free running option from the Phase Locked Loop tab.");
                            }
                        }
                    }
                }
            }
            // This path runs only on mixed PICAL/GAINCAL parts with inner-loop calibration
            // disabled, at least one output used, and no assigned output that is a PICAL firm
            // divider.
            if (Meta.Is_Gen2_Mixed_PICAL_And_GAINCAL_Part && Meta.Inner_Loop_Cal == InnerLoopCalibration.Disabled) {
                if (Meta.Num_Outputs_Used > 0) {
                    if (!Meta.Assigned_Outputs().Any(d => d.Is_PICAL_Firm_Divider)) {
                        List<String> vexample_grades = new List<String>();
                        // A grade is suggested only if it is PiCal and available to anyone, if
                        // every assigned output and input frequency roughly matches one of that
                        // grade's PICAL frequencies, and if its output gap check finds no errors.
                        foreach (Si538xDeviceGradeInfo dat in Part.Grades) {
                            if (dat.Cal == InnerLoopCalibration.PiCal && dat.Availability == AvailabilityStatus.Anyone) {
                                if (Meta.Assigned_Outputs().Any(d => !dat.Output_Frequencies_PICAL().Any(f => d.Configured_Frequency.Value.EqApprox(f)))) continue;
                                if (Meta.Assigned_Inputs().Any(d => !dat.Input_Frequencies_PICAL.Any(f => d.Freq_Setting_Frequency.EqApprox(f)))) continue;
                                if (dat.Check_For_PICAL_Output_Gap_Violation(this).Num_Errors == 0) {
                                    vexample_grades.Add(String.Format("{0}-{1}", Part.Name_Base, dat.Grade));
                                }
                            }
                        }
                        // The note is added only when at least one grade passes. Otherwise nothing
                        // is said about GAINCAL.
                        if (vexample_grades.Any())
                            res.Add_Note("The GAINCAL option is required for this design, but no firm divider outputs have been specified. " + "Consider using PICAL grades {0}.", vexample_grades.Join_As_Or_List());
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// The flag is set when the baseline ID read from the device is below the latest baseline
        /// version. Add_Other_To_Offline_And_Online later uses it.
        /// </summary>
        protected override void Adjust_Write_Design_Export_Options(IDUT dut, IDUTRegistersAndSettingsExportOptions opts) {
            var dutx = dut as Si538xDUT;
            if (dutx.Read_BASELINE_ID() < Latest_Baseline_Version_Number()) {
                opts.Always_Include_Internal_Baseline_Patch_Writes = true;
            }
        }

        /// <summary>
        /// Loads the baseline XML from this assembly's embedded resources, using the path built
        /// below.
        /// </summary>
        protected override Stream XML_Stream_For_Baseline_Via_Single_Part_Archive() {
            return MiscUtils.Open_Embedded_File(Assembly.GetExecutingAssembly(), Baseline_Resource_Partial_Path());
        }

        /// <summary>
        /// The binary-only Si5388 is mapped to Si5388 first. A derivative lookup on the original
        /// Part_ID then replaces that base if a match is found. The result has the form
        /// Assets/Baselines/Si538x/Regmap_&lt;revision&gt;/&lt;target&gt;.xml, where the target
        /// combines the base part and the firmware processor.
        /// </summary>
        protected String Baseline_Resource_Partial_Path() {
            var vstr_reg_rev = Regmap_Revision_For_Write.ToString();
            var vbase = Part_ID;
            if (vbase == PartID.Si5388_BINARY_ONLY)
                vbase = PartID.Si5388;
            var vtx = Family_Service.OPN_Only_Derivative_Designs.Find_Base_By_Derivative(Part_ID);
            if (vtx != null) {
                vbase = vtx.Value;
            }
            Si538xBaselineTarget vtarget = new Si538xBaselineTarget {
                Part_ID = vbase,
                Processor = Meta.Firmware_Processor,
            };
            return "Assets/Baselines/Si538x/Regmap_" + vstr_reg_rev + "/" + vtarget + ".xml";
        }

        /// <summary>
        /// Designs that resolve to the same resource path share one cached baseline.
        /// </summary>
        protected override String Baseline_Cache_Key() {
            return Baseline_Resource_Partial_Path();
        }

        /// <summary>
        /// When FW1pps is present, the MCU baseline is written before the base write runs.
        /// </summary>
        public override void Write(IOfflineDUT edut, DesignWriteOptions opts) {
            if (FW1pps != null) {
                FW1pps.Write_MCU_Baseline((Si538xEasyDUT)edut);
            }
            base.Write(edut, opts);
        }

        protected override void Do_Write_Config(Si538xEasyDUT edut) {
            Config.Write(edut);
        }

        protected override void Do_Write_Plan(Si538xEasyDUT edut) {
            Plan.Write(edut);
        }

        /// <summary>
        /// Only the PLL part of the config is written, before the plan. The rest of the config is
        /// left out.
        /// </summary>
        protected override void Do_Write_Plan_Related_Only(Si538xEasyDUT edut) {
            Config.PLLs.Write(edut);
            Plan.Write(edut);
        }

        /// <summary>
        /// DIE_REVISION is always added. MODE_SELECT is added only for the Si5388 variant in BIN,
        /// CSV or HEADER exports, and its text depends on whether a pre/post write sequence exists.
        /// </summary>
        protected override FileHeaderEntryList Additional_File_Headers(StandardExportID export_id) {
            var vl = new FileHeaderEntryList();
            vl.Add("DIE_REVISION", Die_Revision_For_Write.ToString());
            if (Variant_ID == Si538xVariantID.Si5388) {
                if (export_id == StandardExportID.BIN || export_id == StandardExportID.CSV || export_id == StandardExportID.HEADER) {
                    if (!Meta.Has_Register_Export_Pre_Post_Write_Sequence) {
                        var vmode = Config.Si5388.Mode_String(false);
                        vl.Add("MODE_SELECT", "During Si5388 mode " + vmode + " data, polling on INTR's should use SET_A_MASK = 1, SET_B_MASK = 1, SET_C_MASK = 0 and SET_D_MASK = 0.");
                    } else {
                        vl.Add("MODE_SELECT", "This mode utilizes both registers and settings which may be retained after power supply cycling.  See the Applications Note for a complete description of all settings.");
                    }
                }
            }
            return vl;
        }

        /// <summary>
        /// Applies only to offline exports with the patch flag set. It sets POR_TEMPCOCAL_R to 2
        /// and POR_ITRIM_R to 6.
        /// </summary>
        protected override void Add_Other_To_Offline_And_Online(IOfflineDUT odut, IDUTRegistersAndSettingsExportOptions export_opts) {
            if (export_opts.Is_Offline) {
                if (export_opts.Always_Include_Internal_Baseline_Patch_Writes) {
                    var voutput = (Si538xEasyDUT)odut;
                    voutput.Set(Si5380Field.POR_TEMPCOCAL_R, 2);
                    voutput.Set(Si5380Field.POR_ITRIM_R, 6);
                }
            }
        }

        /// <summary>
        /// During config-load writes, register 0x5320 is left out when FW1pps is present, and
        /// register 0x540 is left out on H parts. All other registers are decided by the base
        /// class.
        /// </summary>
        protected override bool Include_Register_In_Export(UInt32 addr, IOfflineDUT edut_full, IOfflineDUT edut_design_only, IDUTRegistersAndSettingsExportOptions opts) {
            if (opts.Include_Config_Load_Writes) {
                if (FW1pps != null && addr == 0x5320) {
                    // don't write here for config writes.
                    return false;
                }
            }
            if (opts.Include_Config_Load_Writes) {
                if (Meta.Is_H_Part && addr == 0x540) {
                    return false;
                }
            }
            return base.Include_Register_In_Export(addr, edut_full, edut_design_only, opts);
        }

        /// <summary>
        /// The updates go to a clone, and the clone is returned.
        /// </summary>
        protected override DUTBaseline Customize_Baseline(DUTBaseline baseline) {
            var vt = baseline.Clone();
            vt.Update("POR_PLL_FASTLOCK_LIMIT", 15);
            vt.Update("POR_PLL_FASTLOCK_LIMIT2", 15);

            // Each named setting is set to 1 in the clone.
            foreach (var vsetting_name in new[] { "CAP_BANK_FCAL", "CAP_BANK_OVERRIDE", "PLL_INTERVAL_OVERRIDE", "CAP_BANK_OVERRIDE_VAL", "FCAL_VAL", "FCAL_LOWVCO", "LOCKED", "HOLDOVER",
        "CAL_PLL_MEMREADY", "PCIE2_SAO", "AN_CMHOLD_PARK", "RC", "SNIFFER_OVRSP", "FULLY_CONNECTED", "AN_CM3LEVELPARK", "SQ", "LP", "PASSEN", "EN", "RC", "HOLDOVER_SW", "LDO_DISABLED" }) {
                vt.Update(vsetting_name, 1);
            }
            // Among OPN-only derivatives, only the binary-only Si5388 is handled. Any other
            // derivative throws.
            if (Is_OPN_Only_Derivative_Part) {
                if (Part_ID == PartID.Si5388_BINARY_ONLY) {
                    vt.Update(Si5380Field.DEVICE_PN_BASE.ToString(), 0x45);
                } else {
                    throw new NotImplementedException();
                }
            }
            // Online writes also set the architecture's NVM reload detect field to 1.
            if (Is_Writing_Online) {
                vt.Update(Si538xUtils.NVM_RELOAD_DETECT(Arch_ID).ToString(), 1);
            }
            return vt;
        }

        /// <summary>
        /// The register dump is shown only when the register map has a customer name map for this
        /// part.
        /// </summary>
        protected override bool Show_Register_Dump_To_Customer() {
            return Reg_Map.Has_Customer_Name_Map(Part_ID);
        }
    }
}
