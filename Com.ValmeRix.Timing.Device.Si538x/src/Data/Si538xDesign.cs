/*
 * Adds the Si538x-specific part of a single-device design on top of the generic design base. Most
 * properties look up Part_ID in the global part and revision tables to get names, architecture,
 * revisions and the register map, so they follow Part_ID and Device_Revision with no stored copy.
 * The register export runs the base export and then edits its result. For Si5388 modes that is the
 * options beforehand, and for NVM targets it is one register afterwards. Several handlers and
 * Reset send their change reasons to OnFreqPlanNeedsCalc so the frequency plan is computed again.
 */
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using MathNet.Numerics;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Si538xPartFamilyService = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xPartFamilyService;
using Si538xRegisterMap = Com.ValmeRix.Timing.Device.Si538x.IO.Si538xRegisterMap;
using Si538xRegmapRevision = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xRegmapRevision;
using Si538xDeviceRevision = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xDeviceRevision;
using Si538xFreqPlan = Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core.Si538xFreqPlan;
using Si538xEasyDUT = Com.ValmeRix.Timing.Device.Si538x.IO.Si538xEasyDUT;
using Si538xPart = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xPart;
using Si538xFreqPlannerPropertyID = Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core.Si538xFreqPlannerPropertyID;
using Si538xFreqPlannerPropertyOverride = Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core.Si538xFreqPlannerPropertyOverride;
using Si538xPlannerConfig = Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core.Si538xPlannerConfig;
using Si538xRegmapSetting = Com.ValmeRix.Timing.Device.Si538x.IO.Si538xRegmapSetting;
using Si538xRegmapRegister = Com.ValmeRix.Timing.Device.Si538x.IO.Si538xRegmapRegister;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    [Serializable]
    public partial class Si538xDesign : SingleDeviceDesignWithPlan<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xEstimatedPowerHelper, Si538xEstimatedPowerSet, Si538xFreqPlan, Si538xEasyDUT, Si538xPart, Si538xFreqPlannerPropertyID, Si538xFreqPlannerPropertyOverride,
        Si538xPlannerConfig, Si538xRegmapSetting, Si538xRegmapRegister>
    {
        #region Event - EnhancedStaticDelayUpdated

        /// <summary>
        /// Notification that Enhanced Static Delay has been updated.
        /// </summary>
        public event EventHandler<EnhancedStaticDelayUpdatedEventArgs> EnhancedStaticDelayUpdated;

        #endregion

        #region ____Constructors____

        public Si538xDesign()
        {
        }


        public Si538xDesign(PartID part_id)
            : base(part_id)
        {
            // Is_Constructing is raised only while the default revision is set and the plan
            // summary rebuilt, and it is lowered once both steps finish.
            Is_Constructing = true;
            Device_Revision = Default_Device_Revision;
            Recreate_Plan_Summary();
            Is_Constructing = false;
        }

        public Si538xDesign(PartID part_id, Si538xDieRevision die_rev)
            : this(part_id)
        {
            // Chains to the single-argument constructor, so the default revision is set first and
            // then replaced by the device revision this die revision maps to for the part.
            Device_Revision = Si538xGlobals.Revisions.Device_Rev(part_id, die_rev);
        }

        public Si538xDesign(PartID part_id, Si538xDeviceRevision device_rev)
            : this(part_id)
        {
            Device_Revision = device_rev;
        }

        #endregion

        #region ____Static Members____
        /// <summary>
        /// Matches names made of "Si5" and three digits, "conf", a four-digit group captured as
        /// device, the literal "_BXX_" and a non-space suffix captured as dieversion.
        /// </summary>
        private static readonly Regex DK = new Regex("^Si5\\d{3}conf(?<device>\\d{4})_BXX_(?<dieversion>\\S*)$");

        /// <summary>
        /// Any name DK matches also matches here: for a suffix "_BXX_x", firmwareversion captures
        /// "BXX_x".
        /// </summary>
        private static readonly Regex QK = new Regex("^Si5\\d{3}conf(?<device>\\d{4})_(?<firmwareversion>\\S*)$");
        #endregion

        #region ____Properties____
        public override Si538xRegisterMap Reg_Map
        {
            get
            {
                // The map depends on the revision being written, not only on the part, so changing
                // Device_Revision_For_Write changes the map returned.
                return Si538xGlobals.Reg_Map(Part_ID, Regmap_Revision_For_Write);
            }
        }

        public override string Part_Name_Price_Ref_Material
        {
            get
            {
                // Only the Si5382_GM part at device revision E gets the "-EVB" name built from
                // base name and grade; every other part or revision uses the base rule.
                if (Part_ID == PartID.Si5382_GM)
                {
                    if (Device_Revision_For_Write == Si538xDeviceRevision.E)
                    {
                        return Part_Name_Base + Part_Grade + "-EVB";
                    }
                }
                return base.Part_Name_Price_Ref_Material;
            }
        }

        public override string Part_Name
        {
            get
            {
                // With a fixed grade the single grade is appended; otherwise the name is left
                // ungraded.
                if (Has_Fixed_Grade)
                    return Part_Name_Ungraded + Part_Grade_Fixed;
                else
                    return Part_Name_Ungraded;
            }
        }

        public override string Part_Name_Base
        {
            get
            {
                // Si5388 parts build the name from the graded name, the device revision, the OPN
                // ID and the package/temperature text joined with dashes.
                if (Variant_ID == Si538xVariantID.Si5388)
                    return Part_Name_Graded + "-" + Device_Revision.ToString() + OPN_ID + "-" + Part_Package_And_Temp;
                else
                    return base.Part_Name_Base;
            }
        }

        public string Part_Name_With_Supported_Grades
        {
            get
            {
                // Checked in order: a known OPN grade, then a fixed grade, and only then the
                // ungraded name followed by every grade the part supports.
                if (!string.IsNullOrEmpty(OPN_Grade))
                {
                    // We know the grade for the OPN, and so it should be included
                    return Part_Name_Graded;
                }
                if (Has_Fixed_Grade)
                {
                    // Fix the grade to the only possible value
                    return Part_Name_Graded;
                }
                return Part_Name_Ungraded + Part_Grades.ToDelimitedString("");
            }
        }

        /// <summary>
        /// Tries three name sources in turn, moving on whenever a getter throws: the
        /// supported-grades name, then Part_Name, then the bare part ID. A revision suffix follows
        /// when one is set. The firmware release is appended only when Config.FW and its release
        /// both exist, compact in Default mode and full in any other mode.
        /// </summary>
        public override string Description(DescriptionMode mode)
        {
            string retVal;
            try
            {
                retVal = Part_Name_With_Supported_Grades;
            }
            catch
            {
                try
                {
                    retVal = Part_Name;
                }
                catch
                {
                    retVal = Part_ID.ToString();
                }
            }
            if (Device_Revision.HasValue)
            {
                retVal += " Rev " + Device_Revision.ToString();
            }

            if (Config.FW != null)
            {
                if (Config.FW.Firmware_Release != null)
                {
                    if (mode == DescriptionMode.Default)
                    {
                        retVal += ", firmware release: " + Config.FW.Firmware_Release.ToCompactString();
                    }
                    else
                    {
                        retVal += ", firmware release: " + Config.FW.Firmware_Release.ToString();
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// The unique ID for this design
        /// </summary>
        [XmlIgnore]
        public override string Design_ID
        {
            get
            {
                // The ID is kept in the configuration's user scratch field, so it is saved and
                // loaded with the configuration rather than with this object; the setter does
                // nothing when there is no configuration.
                return Config.Misc.User_Scratch;
            }
            set
            {
                if (this.Config != null)
                    Config.Misc.User_Scratch = value;
            }
        }


        public override Si538xPart Part
        {
            get
            {
                // Arch_ID, Variant_ID and Gen below all read from this lookup, so they change
                // together with Part_ID.
                return Si538xGlobals.Parts[Part_ID];
            }
        }

        public Si538xArchID Arch_ID
        {
            get
            {
                return Part.Arch_ID;
            }
        }

        public Si538xVariantID Variant_ID
        {
            get
            {
                return Part.Variant_ID;
            }
        }

        public Si538xGenerationID Gen
        {
            get
            {
                return Part.Gen_ID;
            }
        }

        public override bool Has_Planner
        {
            get
            {
                // A planner exists only for part IDs the solver lists as supported.
                return Si538xFreqPlanSolver.Is_Device_Supported(Part_ID);
            }
        }

        public override bool Supports_Frequency_Plan_Overrides
        {
            get
            {
                return Planner_Config != null;
            }
        }

        [XmlIgnore]
        public Si538xDieRevision? Die_Revision
        {
            get
            {
                // A missing device revision means a missing die revision; the setter maps through
                // the generation, so a null value clears the device revision.
                if (Device_Revision == null)
                    return null;
                return Si538xGlobals.Revisions.Die_Rev(Gen, Device_Revision.Value);
            }
            set
            {
                if (value == null)
                    Device_Revision = null;
                else
                    Device_Revision = Si538xGlobals.Revisions.Device_Rev(Gen, value.Value);
            }
        }

        [XmlIgnore]
        public Si538xDieVariantInfo Die_Variant_Info
        {
            get
            {
                // Returns the first die-variant entry whose revision equals the current die
                // revision, or null when none matches or no revision is set.
                return (from info in Part.Die_Variants_Info
                        where info.Revision == Die_Revision
                        select info).FirstOrDefault();
            }
        }

        [XmlIgnore]
        public Si538xDieRevision Die_Revision_For_Write
        {
            get
            {
                // Unlike Die_Revision this uses the non-nullable revision for write, so it always
                // yields a value.
                return Si538xGlobals.Revisions.Die_Rev(Gen, Device_Revision_For_Write);
            }
        }

        [XmlIgnore]
        public Si538xRegmapRevision Regmap_Revision_For_Write
        {
            get
            {
                return Si538xGlobals.Revisions.Regmap_Rev(Gen, Device_Revision_For_Write);
            }
        }

        public override Si538xDeviceRevision Default_Device_Revision
        {
            get
            {
                // Takes the last released revision in the part's listed order; if none is
                // released, LINQ's Last throws InvalidOperationException.
                return Supported_Device_Revisions.Where(rev => rev.Is_Released()).Last();
            }
        }


        public override DUTRegistersAndSettingsExport Export_Registers_And_Settings(IDUTRegistersAndSettingsExportOptions opts)
        {
            // For any Si5388 mode other than Generic, config-load writes are switched off in the
            // caller's options object itself, before the base export reads it.
            if (Config.Si5388 != null)
            {
                if (Config.Si5388?.Mode != Si5388ModeID.Generic)
                {
                    opts.Include_Config_Load_Writes = false;
                }
            }

            var rslt = base.Export_Registers_And_Settings(opts);
            // For NVM targets the NVM_RELOAD_DETECT register for this architecture is taken out of
            // both the register script and the settings list, matched by start address and then by
            // setting name.
            if (opts.Target == DeviceTarget.NVM)
            {
                try
                {
                    // Any exception in the lookup or removals is logged and the result is still
                    // returned, keeping whatever removals had finished.
                    var reg = Reg_Map.Find_By_Engineering_Name(Si538xUtils.NVM_RELOAD_DETECT(this.Arch_ID).ToString());

                    // Remove NVM_RELOAD_DETECT from the list
                    var ct = rslt.Register_Script.RemoveAll(cmd => cmd.Start_Addr == reg.Start_Addr);

                    // Remove the register Settings for NVM_RELOAD_DETECT from the list
                    foreach (var regSetting in Reg_Map.Settings_For_Address(reg.Start_Addr))
                    {
                        var ecx = rslt.Settings.RemoveAll(setting => setting.Name == regSetting.Name);
                    }
                }
                catch (Exception exc)
                {
                    ErrorLog.Log_Exception(exc, "Si538xDesign.Export_Registers_And_Settings: failed to remove NVM_RELOAD_DETECT from list.");
                }

            }
            return rslt;

        }

        public override Si538xDeviceRevision[] Supported_Device_Revisions
        {
            get
            {
                // Returns a fresh array from the part's list.
                return Si538xGlobals.Parts[Part_ID].Supported_Device_Revisions.ToArray();
            }
        }

        public Si538xDeviceGradeInfo Part_Grade_Fixed_Info
        {
            get
            {
                // Null when there is no fixed grade or the part lists no grade entry with that
                // letter.
                var grade = Part_Grade_Fixed;
                if (string.IsNullOrEmpty(grade))
                    return null;
                return Part.Grades.FirstOrDefault(grade_info => grade_info.Grade == grade);
            }
        }

        [XmlIgnore]
        internal RationalFraction[] Fpfd_Set_By_PLL;

        [XmlIgnore]
        internal bool Is_FOTF_Franken_Design;

        [XmlIgnore]
        internal Si538xDesign Master_Design;

        public bool Allow_Freq_Plan_Nx_To_Fout_Error;

        private Dictionary<string, bool> Always_Include_Valmerix_Internal_Settings;
        internal bool Is_Base_Part;
        #endregion

        // Names the plans and PLL settings call on the design.
        public string General_Purpose_Grade_Letter(PlanGrade plan_grade) => Si538xUtils.General_Purpose_Grade_Letter(this, plan_grade);

        /// <summary>The design changes noted before they are made, oldest first.</summary>
        [XmlIgnore]
        internal readonly List<string> History = new List<string>();

        /// <summary>Notes a change about to be made to the design (the PLL settings' edits).</summary>
        public void Backup_History(string description)
        {
            // Entries are appended in call order, oldest first.
            History.Add(description);
        }

        /// <summary>
        /// Relies on the generation enum being ordered, so any later generation also passes.
        /// </summary>
        public bool Is_Gen2_Or_Higher() => Gen >= Si538xGenerationID.Second;

        // The design's change handlers under the names the event wiring (Si538xDesign.VersionsAndPatches) uses.
        void On_PLLConfig_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) { Handle_PLL_PropertyChanged(sender, e); }

        void On_ClockOutput_Format_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) { Handle_ClockOutputFormat_PropertyChanged(sender, e); }

        /// <summary>
        /// Any PLL input frequency change requests a plan recalculation with this reason text.
        /// </summary>
        void On_Inputs_Frequency_Chagned(object sender, EventArgs e) { this.OnFreqPlanNeedsCalc("A PLL input's frequency"); }

        /// <summary>The 1PPS firmware helper of the variants that carry one (Si5383, Si5388); none for the others.</summary>
        private void Create_Helpers()
        {
            // At most one helper is non-null; for variants other than Si5383 and Si5388 both are
            // null.
            Si5383 = Variant_ID == Si538xVariantID.Si5383 ? new Si5383DesignHelper(this) : null;
            Si5388 = Variant_ID == Si538xVariantID.Si5388 ? new Si5388DesignHelper(this) : null;
        }

        /// <summary>Whether the die written is revision B or earlier (as the register writes' B1 check reads it).</summary>
        public bool Produces_Silicon_Revision_B_Or_Lower() => Die_Revision_For_Write <= Si538xDieRevision.B1;

        // Names the configurations and reports call on the design.

        /// <summary>
        /// The PLLs by number.
        /// </summary>
        internal static class PLL
        {
            public const int P_1 = 1;
        }

        /// <summary>
        /// Same as the fixed grade, so it is empty when the part has no fixed grade.
        /// </summary>
        public string Part_Grade => Part_Grade_Fixed;

        /// <summary>
        /// A setting the design depends on changed: the plan is computed again.
        /// </summary>
        public void Reset(string reason) => this.OnFreqPlanNeedsCalc(reason);

        /// <summary>
        /// The report's shared section: the code states none.
        /// </summary>
        internal CheckPair Report_Context() => null;

        /// <summary>
        /// Whether the PLL's plan runs its outer M divider fractionally; null without a plan.
        /// </summary>
        public bool? Workload_Uses_FractionalPM_Mode(Si538xPLLConfig pll)
        {
            // A missing plan or a plan with errors gives null rather than false. Otherwise the
            // outer M divider at the PLL's index says whether it is fractional.
            if (Plan == null || Plan.Has_Error) return null;
            return Plan.M_Outer[pll.Index].IsFractional;
        }

        /// <summary>
        /// A wait of the given time after a step of the write.
        /// </summary>
        void WAIT_POLL_TIME(A.RegisterScript tasks, int milliseconds) => tasks.Add(A.RegisterScriptItem.Wait(milliseconds));

        // The register sequences that the pre-write tasks name: the code does not state their registers.
        void Add_Preamble_Tasks(A.RegisterScript tasks) { }
        void Add_Recal_Group_Tasks(A.RegisterScript tasks, int group) { }

        /// <summary>
        /// An output-supply regulator of the EVB, and whether it supplies an output.
        /// </summary>
        internal class RegulatorSupplyMatch
        {
            public Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1.RegulatorInfo Regulator;
            /// <summary>
            /// True only for outputs that are in use and whose supply index equals the regulator's
            /// output supply index.
            /// </summary>
            public bool Supplies(Si538xClockOutputConfig output) => output.Mode != ClockConfigMode.Unused && output.Supply_Index == Regulator.Output_Supply_Index;
        }

        /// <summary>
        /// The phase noise report's summary row of the XA/XB reference: its kind and frequency.
        /// </summary>
        internal A.ExtraReportSummaryRow VN()
        {
            // Built from the XA/XB configuration: its name, then its reference ID and frequency as
            // strings in that order.
            return new A.ExtraReportSummaryRow
            {
                WZ = Config.XA_XB.Name,
                ZZ = new List<string> { Config.XA_XB.Reference_ID.ToString(), Config.XA_XB.Frequency.ToFreqString() },
            };
        }
    }
}
