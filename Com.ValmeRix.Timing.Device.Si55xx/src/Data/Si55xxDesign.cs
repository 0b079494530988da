using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable, A.VT]
    public partial class Si55xxDesign : PySingleDeviceDesignWithPlan<Si55xxPartFamilyService, Si55xxDesign, Si55xxConfig, Si55xxDesignMeta, Si55xxRegisterMap, Si55xxRegmapRevision, Si55xxDeviceRevision, Si5500Field, Si55xxEstimatedPowerHelper, Si55xxEstimatedPowerSet, Si55xxFreqPlan, Si55xxPart, Si55xxRegmapSetting, Si55xxRegmapRegister, Si55xxPyCBProEngine, Si55xxPyCrossProcessSingleton, Si55xxBootfiles, Si55xxBurnfiles>
    {
        #region Event Arguments

        /// <summary>
        /// Carries no data; subscribers only learn that the update happened. Instances are created
        /// by Raise_Enhanced_Static_Delay_Updated.
        /// </summary>
        public class EnhancedStaticDelayUpdatedEventArgs : EventArgs
        {
        }

        #endregion

        #region Versions

        /// <summary>
        /// Declared with `new`, so it hides the base class's Versions member. Its two fields are
        /// mutable statics shared by every design instance, not per-design values.
        /// </summary>
        public new static class Versions
        {
            public static int Launch;
            public static int RevBDividerFix;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised only through Raise_Enhanced_Static_Delay_Updated, which calls it with this design
        /// as sender and a fresh empty argument object.
        /// </summary>
        public event EventHandler<EnhancedStaticDelayUpdatedEventArgs> EnhancedStaticDelayUpdated;

        #endregion

        #region Public Persisted Properties

        /// <summary>
        /// The custom bootfiles (if any) to use with the design.  Used instead of the auto-generated (project/plan)
        /// bootfile.
        /// </summary>
        [XmlIgnore]
        public Dictionary<Si55xxProgrammingFileID, string> Custom_Bootfiles = new Dictionary<Si55xxProgrammingFileID, string>();

        #endregion

        #region Other Public Properties

        /// <summary>
        /// Not persisted. Do_Compute_Power reads it, but both of its branches return the same
        /// result.
        /// </summary>
        [XmlIgnore]
        internal bool Is_FOTF_Franken_Design = false;

        private Dictionary<string, bool> Always_Include_Valmerix_Internal_Settings;

        /// <summary>
        /// Set by the Base_Part factory. Because it is internal, XmlSerializer does not write it,
        /// so a reloaded design comes back with false.
        /// </summary>
        internal bool Is_Base_Part;

        #endregion

        #region Constructors

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor. Designs built this way are
        /// finished by Perform_Post_Deserialize_Tasks, which recreates Meta, the helpers and the
        /// back-references.
        /// </summary>
        public Si55xxDesign() { }

        /// <summary>
        /// Is_Constructing stays raised while the default revision is assigned and the plan summary
        /// is rebuilt. OnPropertyChanged skips its revision handling while
        /// Is_Constructing_Or_Deserializing holds, so construction does not request a plan
        /// recalculation.
        /// </summary>
        public Si55xxDesign(PartID part_id)
            : base(part_id)
        {
            this.Custom_Bootfiles = new Dictionary<Si55xxProgrammingFileID, string>();
            Last_Firmware_Version_Fetch_Signature = "";
            // Makes the first Set_Py_User_Design call push part metadata to the engine before the
            // design is sent.
            this.Part_Metadata_Needs_To_Be_Set = true;
            this.Is_Constructing = true;
            Device_Revision = Default_Device_Revision;
            Recreate_Plan_Summary();
            Is_Constructing = false;
		}

        /// <summary>
        /// Chains to the part_id constructor, which first sets revision Z. This line then
        /// overwrites it with the device revision mapped from the die, after Is_Constructing has
        /// already been cleared.
        /// </summary>
        public Si55xxDesign(PartID part_id, Si55xxDieRevision die_rev)
            : this(part_id)
        {
            Device_Revision = Si55xxGlobals.Revisions.Device_Rev(part_id, die_rev);
        }

        /// <summary>
        /// Like the die overload, this assignment runs after the chained constructor has set the
        /// default Z revision and cleared Is_Constructing.
        /// </summary>
        public Si55xxDesign(PartID part_id, Si55xxDeviceRevision device_rev)
            : this(part_id)
        {
            Device_Revision = device_rev;
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// Resolved on every access from the part's regmap and the regmap revision for the write
        /// revision. A revision change therefore takes effect without any cached map to reset.
        /// </summary>
        public override Si55xxRegisterMap Reg_Map
        {
            get { return Si55xxGlobals.Reg_Map(Part.Regmap, Regmap_Revision_For_Write); }
        }

        /// <summary>
        /// A fixed grade replaces the base name. For example, with Has_Fixed_Grade the result is
        /// Part_Name_Ungraded followed by "C" from Part_Grade_Fixed.
        /// </summary>
        public override string Part_Name
        {
            get
            {
                var result = base.Part_Name;
                if (Has_Fixed_Grade)
                    result = Part_Name_Ungraded + Part_Grade_Fixed;
                return result;
            }
        }

        /// <summary>
        /// Concatenates the graded name, "_", the device revision, OPN_ID, "_" and
        /// package/temperature. OPN_ID is empty for designs made by Base_Part, so nothing appears
        /// between the revision and the second underscore.
        /// </summary>
        public override string Part_Name_Base
        {
            get { return this.Part_Name_Graded + "_" + Device_Revision + OPN_ID + "_" + Part_Package_And_Temp; }
        }

        /// <summary>
        /// An explicit OPN grade or a fixed grade yields the graded name. Only when neither applies
        /// is the ungraded name combined with text built from Part_Grades.
        /// </summary>
        public string Part_Name_With_Supported_Grades
        {
            get 
            {
                if (!string.IsNullOrEmpty(OPN_Grade))
                    return Part_Name_Graded;
                if (Has_Fixed_Grade)
                    return Part_Name_Graded;
                return Part_Name_Ungraded + Part_Grades.LZ(""); 
            }
        }

        /// <summary>
        /// The mode argument is ignored; every mode gives the part ID followed by " Rev " and the
        /// formatted device revision.
        /// </summary>
        public override string Description(DescriptionMode mode)
        {
            return Part_ID + " Rev " + Device_Revision.OA();
        }

        /// <summary>
        /// The ID lives in Config.Misc.User_Scratch, so it is persisted with the config rather than
        /// as a property here. The setter drops the value while Config is null.
        /// </summary>
        [XmlIgnore]
        public override string Design_ID
        {
            get { return Config.Misc.User_Scratch; }
            set
            {
                if (Config != null)
                    Config.Misc.User_Scratch = value;
            }
        }

        /// <summary>
        /// Looked up in the global part table by Part_ID on each access, so Gen, FP_Family_ID and
        /// Reg_Map all follow Part_ID directly.
        /// </summary>
        public override Si55xxPart Part
        {
            get { return Si55xxGlobals.Parts[this.Part_ID]; }
        }

        public Si55xxGenerationID Gen
        {
            get { return this.Part.Gen_ID; }
        }

        public override bool Has_Planner
        {
            get { return true; }
        }

        public override bool Supports_Frequency_Plan_Overrides
        {
            get { return false; }
        }

        /// <summary>
        /// Derived from Device_Revision through the generation's revision table and not persisted
        /// itself. Setting null clears Device_Revision, and setting a die maps it back to the
        /// matching device revision for this generation.
        /// </summary>
        [XmlIgnore]
        public Si55xxDieRevision? Die_Revision
        {
            get
            {
                if (Device_Revision == null)
                    return null;
                return Si55xxGlobals.Revisions.Die_Rev(this.Gen, this.Device_Revision.Value);
            }
            set
            {
                if (value == null)
                    Device_Revision = null;
                else
                    Device_Revision = Si55xxGlobals.Revisions.Device_Rev(this.Gen, value.Value);
            }
        }

        /// <summary>
        /// Non-nullable counterpart built on Device_Revision_For_Write. Bootfile selection,
        /// Write_User, Write_Zalvolix, file headers and the DUT die check all use it.
        /// </summary>
        [XmlIgnore]
        public Si55xxDieRevision Die_Revision_For_Write
        {
            get { return Si55xxGlobals.Revisions.Die_Rev(this.Gen, this.Device_Revision_For_Write); }
        }

        /// <summary>
        /// Chooses the regmap revision that Reg_Map uses, so register layout follows the revision
        /// being written.
        /// </summary>
        [XmlIgnore]
        public Si55xxRegmapRevision Regmap_Revision_For_Write
        {
            get { return Si55xxGlobals.Revisions.Regmap_Rev(this.Gen, this.Device_Revision_For_Write); }
        }

        /// <summary>
        /// Z is assigned by the main constructor. Do_Check_Config rejects any revision outside
        /// Supported_Device_Revisions, which lists only Z and A.
        /// </summary>
        public override Si55xxDeviceRevision Default_Device_Revision
        {
            get { return Si55xxDeviceRevision.Z; }
        }

        public override Si55xxDeviceRevision[] Supported_Device_Revisions
        {
            get { return new[] { Si55xxDeviceRevision.Z, Si55xxDeviceRevision.A }; }
        }

        /// <summary>
        /// Used by Part_Name when Has_Fixed_Grade is set and as the fallback in OPN_Sample_Grade.
        /// </summary>
        public override string Part_Grade_Fixed { get { return "C"; } }

        /// <summary>
        /// When no OPN grade is set, OPN_Sample_Grade is used instead. The web name always ends in
        /// a grade letter, whereas OPN_Web_Part_Num leaves it blank.
        /// </summary>
        public override string Part_Name_Web
        {
            get { return Part_Name_Ungraded + (string.IsNullOrEmpty(OPN_Grade) ? OPN_Sample_Grade : OPN_Grade); }
        }

        /// <summary>
        /// Picks the first supported grade. For example, supported grades "A","B" give "A"; an
        /// empty list falls back to "C".
        /// </summary>
        public override string OPN_Sample_Grade
        {
            get
            {
                var grade = Part_Grades_Supported;
                return grade.Any() ? grade.First() : Part_Grade_Fixed;
            }
        }

        public override string OPN_Web_Part_Num
        {
            get { return Part_Name_Ungraded + OPN_Grade; }
        }

        public override int Current_Version { get { return 2; } }

        [XmlIgnore]
        public Si55xxFirmwareDesignHelper FW { get; private set; }

        /// <summary>
        /// Returns a new empty list on every call, so callers cannot add documents that persist.
        /// </summary>
        [XmlIgnore]
        public override InternetDocumentList Documents
        {
            get { return new InternetDocumentList(); }
        }

        public override bool Include_NVM_Type_Column_In_Setting_Dumps
        {
            get { return true; }
        }

        #endregion

        #region Functional Properties

        public override FieldProgrammerDeviceFamilyID Field_Programmer_Family_ID
        {
            get { return Part.FP_Family_ID; }
        }

        /// <summary>
        /// Returns MCU_After for every design.
        /// </summary>
        public override DesignWriteOrder Setting_Write_Order
        {
            get
            {
                return DesignWriteOrder.MCU_After;
            }
        }

        #region Custom Bootloader

        /// <summary>
        /// The revision of the firmware file that this design targets, which is typically 
        /// derived from the bundled or auto-sync firmware, not from any firmware file overrides.
        /// </summary>
        public Version Firmware_Version
        {
            // The value is read from the application bootfile only when the die, engine source
            // type or source directory has changed since the last read. For example, "[B0] [USB]
            // [dir]" stays cached until one part differs. On any failure, including a bootfile die
            // that differs from the design die, the error is logged and 0.0 is returned without
            // updating the signature, so the next call tries again.
            get
            {
                try
                {
                    var fw = $"[{this.Die_Revision_For_Write}] [{this.Py.Source_Type}] [{this.Py.Source_Dir}]";
                    if (Last_Firmware_Version_Fetch_Signature != fw)
                    {
                        var hex = Si55xxUtils.Bootfile(this.Py, Die_Revision_For_Write, Si55xxProgrammingFileID.Application);
                        var identity = Si55xxUtils.Extract_Firmware_Identity(hex);
                        if (Die_Revision_For_Write != identity.Die)
                            throw new Exception($"Bootfile die from [{identity.Die}] does not match design die of [{this.Die_Revision_For_Write}].");
                        this.Last_Firmware_Version = identity.Version;
                        Last_Firmware_Version_Fetch_Signature = fw;
                    }
                    return Last_Firmware_Version;
                }
                catch(Exception ex)
                {
                    A.EPK.DZ(ex, "Unable to get firmware version");
                    return new Version(0, 0);
                }
            }
        }
        /// <summary>
        /// These two fields form the firmware-version cache. Being private, they are not
        /// serialized, so a reloaded design fetches the version again on first use.
        /// </summary>
        private Version Last_Firmware_Version;
        private string Last_Firmware_Version_Fetch_Signature = "";

        /// <summary>
        /// Taken from the plan's engine variables once a plan with settings exists. Before that, a
        /// USB-sourced engine gives null and any other source gives the fixed 0.0.0.2989 version
        /// that Write_User also sends as svn_version.
        /// </summary>
        public Version Planner_Version
        {
            get
            {
                if (this.Plan?.Py?.Settings != null)
                {
                    var v = Plan.Py.Vars;
                    return new Version(
                        v.Get_Int("py_version_major"),
                        v.Get_Int("py_version_minor"),
                        v.Get_Int("py_version_patch"),
                        v.Get_Int("svn_version")
                        );
                }
                else
                {
                    return this.Py.Source_Type == PyFreqPlannerCodeSource.USB ? null : new Version(0, 0, 0, 2989);
                }
            }
        }

        /// <summary>
        /// Null exactly when the engine source is USB, mirroring the null branch of
        /// Planner_Version.
        /// </summary>
        public DateTime? Planner_Date
        {
            get 
            {
                return this.Py.Source_Type == PyFreqPlannerCodeSource.USB ? null : new DateTime?(Si55xxGlobals.Planner_SVN_Date);
            }
        }

        /// <summary>
        /// Three outcomes: a null version gives "(auto)"; a non-USB source appends the SVN date; a
        /// USB source with a computed plan has a null date and so appends " (host &lt;dir&gt;)".
        /// For example, a non-USB design with no plan gives "0.0.0.2989 (SVN &lt;date&gt;)".
        /// </summary>
        public string Planner_Version_And_Date
        {
            get
            {
                var planner_version = Planner_Version;
                string result;
                if (planner_version == null)
                {
                    result = "(auto)";
                }
                else
                {
                    result = planner_version.ToString();
                    if (this.Planner_Date != null)
                    {
                        result += " (SVN " + Planner_Date.Value.ToReportDate() + ")";
                    }
                    else if (this.Py.Source_Type == PyFreqPlannerCodeSource.USB)
                    {
                        result += " (host " + Py.Source_Dir + ")";
                    }
                }

                return result;
            }
        }

        #endregion

        #region Protected Properties

        protected override int Latest_Freq_Plan_Algo_Version { get { return 0; } }

        /// <summary>
        /// Baselines are chosen per device revision, which matches Write_Zalvolix loading a
        /// defaults file chosen by die.
        /// </summary>
        protected override BaselineScheme Baseline_Method { get { return BaselineScheme.Per_Revision; } }

        protected override bool Add_Device_Revision_To_Default_Project_Filename { get { return false; } }

        protected override bool Plan_First_In_Design_Report { get { return true; } }

        #endregion

        #endregion

        #region Public Functions

        /// <summary>
        /// Creates a normal design, marks it as a base part and clears OPN_ID. Part_Name_Base then
        /// has no OPN segment, and Has_OPN-dependent settings in Write_Zalvolix depend on that
        /// empty ID.
        /// </summary>
        public static Si55xxDesign Base_Part(PartID part_id, string grade_letter)
        {
            var result = new Si55xxDesign(part_id) { Is_Base_Part = true };
            result.OPN_ID = "";
            return result;
        }

        /// <summary>
        /// Create must run before Save; the generator is built over this design and writes to
        /// outfile.
        /// </summary>
        public override void Export_For_PTE(string outfile)
        {
            var f = new Si55xxPTEFileGenerator(this);
            f.Create();
            f.Save(outfile);            
        }

        /// <summary>
        /// Any part passes for ISA boards and for DUTs that report the generic fallback ID.
        /// Otherwise the design's Part_ID must equal the DUT's ID exactly.
        /// </summary>
        public override bool Is_Device_Compatible_For_DUT_Write(IDUTEVBDeviceAPI api)
        {
            if (api.Board_Type == BoardTypeID.ISA)
                return true;
            if (api.Part_ID_Or_Fallback == PartID.Generic_5345)
                return true;
            return this.Part_ID == api.Part_ID_Or_Fallback;
        }

        /// <summary>
        /// A missing or offline DUT gives an offline model built from this design's part and write
        /// die. A live DUT is cast to Si55xxDUT, which throws InvalidCastException for any other
        /// DUT type.
        /// </summary>
        public override IOfflineDUT Create_Offline_DUT(IDUT dut)
        {
            if (dut == null || dut.Is_Offline)
                return new Si55xxEasyDUT(this.Part_ID, this.Die_Revision_For_Write);
            else
                return new Si55xxEasyDUT(this.Part_ID, (Si55xxDUT)dut);
        }

        /// <summary>
        /// Report_Overview_Extra is replaced on every call before delegating to the base report.
        /// Reading Firmware_Version here can load the bootfile, and shows "0.0" if that fails.
        /// </summary>
        public override string ToDetailedString(DesignTextReportOpts opts)
        {
            var extras = new List<DesignReportOverviewExtra>();
            extras.Add(new DesignReportOverviewExtra("Firmware Ver", Firmware_Version.ToString()));
            extras.Add(new DesignReportOverviewExtra("Planner Ver", Planner_Version_And_Date));
            Report_Overview_Extra = extras;
            return base.ToDetailedString(opts);
        }

        /// <summary>
        /// Always throws; this design has no separate plan-only text form.
        /// </summary>
        public override string ToPlanRelatedString()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds the plain-text configuration report section by section in a fixed order, reading
        /// only Config, Meta and the PLL/input/output objects. It does not compute a plan or touch
        /// the engine.
        /// </summary>
        public override string ToString()
        {
            var sb = new A.MGL();

            sb.DZ("Device Reference Info");	
            sb.GZ();
            Config.Host.Add_To_Report(sb);
            sb.GZ();

            sb.DZ(Si55xx.IO.Resources.JSON.Report_Heading_Miscellaneous);
            sb.GZ();            
            Config.Reference.Write_Summary(sb);   
            sb.GZ();
            
            sb.DZ("Anti-Pulling");
            sb.GZ();
            sb.GZ("Enable: {0}", Config.Topology.Anti_PTP_Enable.YesOrNo());
            sb.GZ();

            sb.DZ("Declared Device Frequencies");
            sb.GZ();
            // Only inputs included in the plan get frequency, mode and PLL lines. Excluded inputs
            // are listed as not applicable unless they are secondary CMOS only, in which case they
            // are omitted entirely.
            foreach (Si55xxInputConfig input in Config.Inputs)
            {
                if (input.Include_In_Freq_Plan)
                {
                    sb.GZ(" Input [{0}] [{1}]", input.Name, this.Format_Freq(input));
                    if (input.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                        sb.GZ(Resources.JSON.Text_Report_Heading_Mixed_Fraction_With_Input, "", input.Frequency_User);

                    var parts = new A.MultiLineText();
                    if (input.Is_ZDB)
                        parts.Add("ZDB");
                    parts.Add(input.Buffer_Mode_Label);
                    // A holdover type is shown only when the input can act as a holdover reference
                    // and its type is not None.
                    if (input.Can_Be_Holdover_Reference && input.Holdover_Reference_Type != Si55xxHoldoverReferenceType.None)
                        parts.Add(input.Holdover_Reference_Type.ToString());
                    sb.GZ(Resources.JSON.Text_Report, "", parts.LZ());
                    sb.GZ(Resources.JSON.Text_Report, "", input.PLLs_Assigned_To().Select(pll => pll.User_Name).LZ(", "));
                }
                else if (!input.Is_Secondary_CMOS_Only)
                {
                    sb.GZ(" Input [{0}] (Not Applicable)", input.Name);
                }
            }
            sb.GZ();

            sb.DZ("Phase Readback (PHRD)");
            sb.GZ();
            var d = new SiTable();
            d.Add_Header("Pair", "Enabled", "Reference Clock", "Comparison Clock");
            // Reference and comparison clocks are printed only for enabled pairs; disabled pairs
            // show N_A in both columns.
            foreach (var pair in Config.PHRD.Pairs)
            {
                d.Add_Row(pair.Label_Long,
                    pair.Enable.YesOrNo(),
                    pair.Enable ? pair.Reference_Clock.Label() : N_A,
                    pair.Enable ? pair.Comparison_Clock.Label() : N_A);
            }
            sb.OZ(d.To_String(SiTable.OutputFormat.Fixed_Width));
            sb.GZ();

            sb.DZ("PLL Inputs");
            sb.GZ();
            d = new SiTable();
            d.Add_Header("PLL", "Mode", "Enabled Inputs");
            foreach (var pll in Config.PLLs.Values)
            {
                if (pll.Enabled)
                {
                    var select = pll.Input_Clock_Select.Select_Mode;
                    var select_mode_string = select.Declared_Name();
                    var enabled = new StringBuilder();
                    // Automatic selection lists the used inputs sorted by priority plus the
                    // auto-revert flag. Manual mode 0 shows the default input marked unassigned,
                    // and any other manual mode shows "N/A".
                    if (pll.Input_Clock_Select.Select_Mode == Si55xxInputClockSelect.SelectMode.Automatic)
                    {
                        enabled.AppendLine("Inputs: " + pll.Inputs.Used_Configs_Sorted_By_Priority(false).Select(x => x.Clock.Name).LZ());
                        enabled.Append("Auto Revert: " + (pll.Input_Clock_Select.Auto_Revert ? "Yes" : "No"));
                    }
                    else if (pll.Input_Clock_Select.Manual_Mode == 0)
                    {
                        enabled.Append("Default input: " + pll.Input_Clock_Select.Manual_Default_Input_Name + " (unassigned)");
                    }
                    else
                    {
                        enabled.Append("N/A");
                    }
                    d.Add_Row(pll.User_Name, select_mode_string, enabled);
                }
                else
                {
                    d.Add_Row(pll.User_Name, "(disabled pll)", "");
                }
            }
            sb.OZ(d.To_String(SiTable.OutputFormat.Fixed_Width));
            sb.GZ();

            sb.DZ("PLL Outputs");
            sb.GZ();
            d = new SiTable();
            d.Add_Header("PLL", "Enabled Outputs");
            foreach (var pll in Config.PLLs.Values)
            {
                var label = new List<string>();
                // PLL R is labelled by the Dual_Reference choice, and PLL A gets the Q description
                // only under Triple_Loop. An enabled R or A PLL therefore shows that label
                // followed by its divider names.
                if (pll.ID == Si55xxPLLID.R)
                    label.Add(Config.Topology.Dual_Reference == true ? "Output Synchronization Mode" : Meta.Q_Description);
                else if (pll.ID == Si55xxPLLID.A && Config.Topology.Triple_Loop)
                    label.Add(Meta.Q_Description);
                else if (!pll.Enabled)
                    label.Add("(disabled pll)");
                // Lists only enabled output dividers assigned to this PLL, skipping the NONE
                // divider.
                if (pll.Enabled)
                    foreach (var die in Meta.Output_Dividers_Enabled().Where(x => x.PLL_ID == pll.ID && x.Divider_ID != Si55xxOutputDividerID.NONE))
                        label.Add(die.Divider_ID.OA());
                d.Add_Row(pll.User_Name, label.LZ(", "));
            }
            sb.OZ(d.To_String(SiTable.OutputFormat.Fixed_Width));
            sb.GZ();

            sb.DZ("Output Groups");
            sb.GZ();
            foreach (var og in Config.Output_Groups.Values)
            {
                sb.OZ(og.Name + " | ");
                // A group in Off mode prints "Disabled" instead of its voltage, but its outputs
                // are still listed below.
                if (og.Mode == Si55xxOutputGroupModeID.Off)
                    sb.OZ("Disabled");
                else
                    sb.OZ(og.Voltage.ToVoltText());
                sb.GZ();
                sb.GZ();
                foreach (var output in og.Outputs)
                {
                    if (output.Include_In_Freq_Plan)
                    {
                        var tags = new A.MultiLineText();
                        var tag = tags.Any() ? " [" + tags.LZ("/") + "]" : "";
                        sb.GZ("  Output {0} [{1}]{2}", output.Name, this.Format_Freq(output), tag);
                        if (output.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                            sb.GZ(Resources.JSON.Text_Report_Heading_Mixed_Fraction_With_Output, "", output.Frequency_User);
                        // The null-conditional plus "?? false" treats an output without JESD204 or
                        // 1PPS config as not part of a pair, so no line is printed for it.
                        if (output.JESD204?.Is_Pair_Component ?? false)
                            sb.GZ(Resources.JSON.Text_Report, "", output.JESD204.Label_Long);
                        if (output.One_PPS?.Is_Pair_Component ?? false)
                            sb.GZ(Resources.JSON.Text_Report, "", output.One_PPS.Label_Long);
                        sb.GZ("  {1} {2}", "", output.Mode, output.Format);
                        sb.GZ(Resources.JSON.Text_Report, "", output.Divider_Name_Long);
                    }
                    else
                    {
                        sb.GZ(" Output {0} (Not Applicable)", output.Name);
                    }
                }
                sb.GZ();
            }

            sb.DZ("DCO Settings");
            sb.GZ();
            sb.GZ(Config.DCO.ToTextReport());
            sb.GZ();

            sb.DZ("Delay Settings");
            sb.GZ();
            sb.GZ(Config.Phase_Delay.ToTextReport());
            sb.GZ();

            sb.DZ("PLL Settings");
            foreach (var pll in Config.PLLs.Values)
            {
                sb.GZ();
                sb.GZ("[PLL {0}]", pll.User_Name);
                sb.GZ();
                if (!pll.Enabled)
                {
                    sb.GZ("Disabled");
                }
                else
                {
                    sb.GZ("Phase Lock Loop");
                    sb.GZ("  Bandwidth: {0}", pll.Bandwidth.CZ());
                    sb.GZ("  Bandwidth Actual: {0}", pll.Bandwidth_Actual.CZ(2));
                    sb.GZ("Lock Acquisition");                    
                    sb.GZ("  Fastlock Enable: {0}", pll.Fastlock_Enable.YesOrNo());
                    sb.GZ("  Midlock Enable: {0}", pll.Midlock_Enable.YesOrNo());
                    sb.GZ("  Ramp on Initial Lock: {0}", pll.Ramp_Initial_Lock.ToDetailedString());
                    sb.GZ("Input Switching");
                    sb.GZ("  Clock-to-Clock Switching: {0}", pll.Clock_Switch_Mode.ToStringLong());
                    sb.GZ("  Ramping: {0}", pll.Ramp_Switching.ToDetailedString());
                    sb.GZ("  PPI Slope: {0}", (pll.Supports_PPI_Slope ? pll.PPI_Slope.ToSecondsPerSecondText() : "(unsupported)"));
                    sb.GZ("Holdover");
                    sb.GZ("  Ramping on Holdover Exit: {0}", pll.Ramp_Holdover_Exit.ToDetailedString() );
                    sb.GZ("  Set on Exit: {0}", pll.Auto_Set_Holdover.YesOrNo());
                    sb.GZ("  Averaging: {0}, {1}", pll.Holdover_Average.OA(), pll.Holdover_Average_Actual.OA(3));
                    sb.GZ("  Delay: {0}, {1}", pll.Holdover_Delay.OA(), pll.Holdover_Delay_Actual.OA(3));
                }
            }
            sb.GZ();

            sb.DZ("Loss-of-signal (LOS)");
            sb.GZ();
            d = new SiTable();
            d.Add_Header("Input Clock", "Enabled", "Short (Integer)", "Long (Integer)", "Clears", "Auto-Set");
            foreach (Si55xxInputConfig input in Config.Inputs)
            {
                var config = input.LOS;
                // Inputs that do not support LOS or are excluded from the plan get N_A in every
                // column. Enabled inputs show each threshold, and disabled ones show only "No".
                if (!input.Supports_LOS || !input.Include_In_Freq_Plan)
                {
                    d.Add_Row(input.Label(), N_A, N_A, N_A, N_A, N_A);
                }
                else
                {
                    d.Add_Row(input.Label(), 
                        config.Enable.YesOrNo(), 
                        config.Enable ? config.Short_Period_Offset.FA(-1) : N_A, 
                        config.Enable ? config.Long_Period_Offset.FA(-1) : N_A,
                        config.Enable ? config.Clear_Periods.ToString() : N_A, 
                        config.Enable ? config.Auto_Set.YesOrNo() : N_A);
                }
            }
            sb.OZ(d.To_String(SiTable.OutputFormat.Fixed_Width));
            sb.GZ();

            sb.DZ("Post Iir Phase MONitor");
            sb.GZ();
            d = new SiTable();
            d.Add_Header("Input Clock", "Enabled", "Threshold", "Auto-Set");
            foreach (Si55xxInputConfig input in Config.Inputs)
            {
                var config = input.PHMON;
                if (!input.Supports_PHMON || !input.Include_In_Freq_Plan)
                {
                    d.Add_Row(input.Label(), N_A, N_A, N_A);
                }
                else
                {
                    d.Add_Row(input.Label(),
                       config.Enable.YesOrNo(),
                       config.Enable ? config.Threshold.OA(-1) : N_A,
                       config.Enable ? config.Auto_Set.YesOrNo() : N_A);
                }
            }
            sb.OZ(d.To_String(SiTable.OutputFormat.Fixed_Width));
            sb.GZ();

            sb.DZ("Out-of-frequency (OOF) Monitor");
            sb.GZ();
            sb.GZ("Measurement Clock Frequency: {0}", Config.Misc.OOF_Reference_Label);
            sb.GZ();
            d = new SiTable();
            d.Add_Header("Input Clock", "Enabled", "Clears", "Sets", "Auto-Set");
            foreach (Si55xxInputConfig input in Config.Inputs)
            {
                var config = input.OOF;
                if (!input.Supports_OOF || !input.Include_In_Freq_Plan)
                {
                    d.Add_Row(input.Label(), N_A, N_A, N_A, N_A);
                }
                else
                {
                    d.Add_Row(input.Label(),
                        config.Enable.YesOrNo(),
                        config.Enable ? config.Clear_Threshold.FA(-1) : N_A,
                        config.Enable ? config.Set_Threshold.FA(-1) : N_A,
                        config.Enable ? config.Auto_Set.YesOrNo() : N_A);
                }
            }
            sb.OZ(d.To_String(SiTable.OutputFormat.Fixed_Width));
            sb.GZ();

            sb.DZ("Stuck Here Timer");
            sb.GZ();            
            d = new SiTable();
            d.Add_Header("Input Clock", "Enabled", "Time (ms)");
            foreach (Si55xxInputConfig input in Config.Inputs)
            {
                var config = input.STHO;
                // Unlike the LOS, PHMON and OOF tables, this one checks only plan inclusion and
                // not a Supports flag.
                if (!input.Include_In_Freq_Plan)
                {
                    d.Add_Row(input.Label(), N_A, N_A);
                }
                else
                {
                    d.Add_Row(input.Label(),
                        config.Enable.YesOrNo(),
                        config.Enable ? config.Time.OA(-1) : N_A);
                }            
            }
            sb.OZ(d.To_String(SiTable.OutputFormat.Fixed_Width));
            sb.GZ();

            sb.DZ("Frequency Lock Loss (LOL)");
            sb.GZ();
            d = new SiTable();
            d.Add_Header("PLL", "Clears", "Sets", "Auto-Set", "Leaky Integrator Enable", "STB3", "STB2", "STB1", "STB0");
            foreach (Si55xxPLLConfig pll in Config.PLLs.Values)
            {
                // Disabled PLLs get a two-cell row. The same happens in the TAF table below.
                if (!pll.Enabled)
                    d.Add_Row(pll.User_Name, "(disabled pll)");
                else
                {
                    var f = pll.Frequency_LOL;
                    d.Add_Row(pll.User_Name, f.Clear_Threshold.FA(-1), f.Set_Threshold.FA(-1), f.Auto_Set_Thresholds.YesOrNo(), f.STB_Enable.YesOrNo(), f.STB_Enable ? f.STB3.FA(-1) : N_A, f.STB_Enable ? f.STB2.FA(-1) : N_A, f.STB_Enable ? f.STB1.FA(-1) : N_A, f.STB_Enable ? f.STB0.FA(-1) : N_A);
                }
            }
            sb.OZ(d.To_String(SiTable.OutputFormat.Fixed_Width));
            sb.GZ();

            sb.DZ("Time Error (TAF) Lock Loss");
            sb.GZ();
            d = new SiTable();
            d.Add_Header("PLL", "Enable", "Clears", "Sets", "Auto-Set", "Enable Cycle Slip Detect");
            foreach (Si55xxPLLConfig pll in Config.PLLs.Values)
            {
                if (!pll.Enabled)
                    d.Add_Row(pll.User_Name, "(disabled pll)");
                else
                {
                    var f = pll.Phase_LOL;
                    d.Add_Row(pll.User_Name, f.Enable.YesOrNo(), f.Enable ? f.Clear_Threshold.OA(-1) : N_A, f.Enable ? f.Set_Threshold.OA(-1) : N_A, f.Enable ? f.Auto_Set_Thresholds.YesOrNo() : N_A, f.Enable ? f.Enable_Cycle_Slip_Detect.YesOrNo() : N_A);
                }
            }
            sb.OZ(d.To_String(SiTable.OutputFormat.Fixed_Width));
            sb.GZ();

            sb.DZ("GPIO Settings");
            sb.GZ();
            Config.GPIO.Add_To_Report(sb);
            sb.GZ();

            sb.DZ("Output Enable (OE) Selection");
            sb.GZ();
            for (int i = 0; i < Meta.Num_OE_Groups; i++)
            {
                // Takes the first GPIO assignment whose indexed function ID equals "Oe" plus the
                // group number, for example "Oe0". Groups with no such assignment print "(not
                // assigned)".
                var gpio = Config.GPIO.Assignments().FirstOrDefault(x => x.Function.Cust_ID_Indexed == $"Oe{i}");
                var text = gpio == null ? "(not assigned)" : $"Pin {gpio.Pin.Name_Long} - {gpio.Function.Label}";
                sb.GZ("  OE Group {0}: {1}", i, text);
            }
            sb.GZ();

            d = new SiTable();
            // Header columns are Output, Oe0 to Oe(n-1), then PHC1 to PHC(m-2). For example, 2 OE
            // groups and 4 PHC groups give Output, Oe0, Oe1, PHC1, PHC2. The row loops below use
            // the same bounds, so cells stay aligned with the header.
            List<string> header = new List<string> { "Output" };
            for (int i = 0; i < Meta.Num_OE_Groups; i++)
                header.Add($"Oe{i}");
            if (Meta.Supports_PHC_Selects)
            {
                for (int i = 1; i < Meta.Num_PHC_Groups - 1; i++)
                    header.Add($"PHC{i}");
            }
            d.Add_Header(header);
            foreach (Si55xxOutputConfig output in Config.Outputs)
            {
                var row = new A.MultiLineText();
                var label = output.ToStringWithLabel(RationalFraction.FormatMode.Short, 6);
                row.Add(label);

                // Each cell is "X" when the output reports the group as selected and empty
                // otherwise, per Selected_Mark.
                for (int i = 0; i < Meta.Num_OE_Groups; i++)
                {
                    bool selected = output.Set_OE_Select(i);
                    row.Add(Selected_Mark(selected));
                }
                if (Meta.Supports_PHC_Selects)
                {
                    for (int i = 1; i < Meta.Num_PHC_Groups - 1; i++)
                    {
                        bool selected = output.Set_PHC_Select(i);
                        row.Add(Selected_Mark(selected));
                    }
                }
                
                d.Add_Row(row);
            }
            sb.OZ(d.To_String(SiTable.OutputFormat.Fixed_Width));
            sb.GZ();

            return sb.ToString();
        }
        #endregion

        #region Dangerous Public Functions

        /// <summary>
        /// Both helpers fetch a prebuilt programming file from the engine for the write die. They
        /// do not compute the plan, unlike Export_Bootfiles and Export_Burnfiles.
        /// </summary>
        public byte[] Bootfile(Si55xxProgrammingFileID id)
        {
            return Si55xxUtils.Bootfile(Py, this.Die_Revision_For_Write, id);
        }

        public byte[] Burnfile(Si55xxProgrammingFileID id)
        {
            return Si55xxUtils.Burnfile(Py, this.Die_Revision_For_Write, id);
        }

        /// <summary>
        /// Turns the category and factory-only flag into a flag set through Meta and delegates to
        /// the flag overload.
        /// </summary>
        public override Si55xxBootfiles Export_Bootfiles(bool include_factory_only)
        {
            var ids = Meta.Progfile_ID(PyProgrammingFileCategory.Boot, include_factory_only);
            return Export_Bootfiles(ids);
        }

        /// <summary>
        /// The engine must receive the user design before Compute_Freq_Plan runs, and validation
        /// for the BOOT target follows the plan. The user plan is recorded in Plans even when the
        /// UserPlan flag is absent.
        /// </summary>
        public Si55xxBootfiles Export_Bootfiles(Si55xxProgrammingFileID bootfile_types)
        {
            var result = new Si55xxBootfiles();
            Set_Py_User_Design();
            Compute_Freq_Plan();
            result.Plans[PyBank.User] = Plan.Py;
            Validate_Ready_For_DUT_Write(DeviceTarget.BOOT);

            if (bootfile_types.HasFlag(Si55xxProgrammingFileID.UserPlan))
            {
                result.Data[Si55xxProgrammingFileID.UserPlan] = Py.Create_EVB_Boot_File(PyBank.User).ToArray();
            }

            // The ZALVOLIX bank is computed separately with Zalvolix defaults after the user bank, so
            // the LIVE boot file is taken first while the engine still holds the user design.
            if (bootfile_types.HasFlag(Si55xxProgrammingFileID.ZalvolixPlan))
            {
                Set_Py_ZalvoLix_Design();
                result.Plans[PyBank.ZalvoLix] = Py.Calc_Plan(Py_Var_Map, Reg_Map, PyBank.ZalvoLix);
                result.Data[Si55xxProgrammingFileID.ZalvolixPlan] = Py.Create_EVB_Boot_File(PyBank.ZalvoLix).ToArray();
            }

            // Every embedded programming file that reports itself supported for this design is
            // added, whatever flags were requested.
            foreach (var id in Si55xxGlobals.Progfiles.Where(x=>x.Embedded && x.Supported(this)).Select(x=>x.ID))
            {
                result.Data[id] = Bootfile(id);
            }

            // Custom entries are applied last, so they override generated and embedded files with
            // the same ID. An empty or null string removes that ID from the result instead.
            if(Custom_Bootfiles!=null)
            {
                foreach (var item in Custom_Bootfiles)
                {
                    var id = item.Key;
                    var value = item.Value;
                    if (string.IsNullOrEmpty(value))
                        result.Data.Remove(id);
                    else
                        result.Data[id] = PyDesignUtils.Parse_Boot_File(value);
                }
            }

            return result;
        }

        /// <summary>
        /// Same flag resolution as the bootfile overload, with the Burn category.
        /// </summary>
        public override Si55xxBurnfiles Export_Burnfiles(bool include_factory_only)
        {
            var ids = Meta.Progfile_ID(PyProgrammingFileCategory.Burn, include_factory_only);
            return Export_Burnfiles(ids);
        }

        /// <summary>
        /// Follows the same order as Export_Bootfiles, but validates for BURN, uses burn-file
        /// generation and records the user plan only when UserPlan is requested. Custom_Bootfiles
        /// are not applied here.
        /// </summary>
        public Si55xxBurnfiles Export_Burnfiles(Si55xxProgrammingFileID burnfile_types)
        {
            var result = new Si55xxBurnfiles();
            Set_Py_User_Design();
            Compute_Freq_Plan();
            Validate_Ready_For_DUT_Write(DeviceTarget.BURN);

            if (burnfile_types.HasFlag(Si55xxProgrammingFileID.UserPlan))
            {
                result.Data[Si55xxProgrammingFileID.UserPlan] = Py.Create_PTE_Burn_File(PyBank.User).ToArray();
                result.Plans[PyBank.User] = Plan.Py;
            }

            // As in the boot path, Zalvolix defaults are pushed after the user file is taken, so
            // the user burn file comes from the user design.
            if (burnfile_types.HasFlag(Si55xxProgrammingFileID.ZalvolixPlan))
            {
                Set_Py_ZalvoLix_Design();
                result.Plans[PyBank.ZalvoLix] = Py.Calc_Plan(Py_Var_Map, Reg_Map, PyBank.ZalvoLix);
                result.Data[Si55xxProgrammingFileID.ZalvolixPlan] = Py.Create_PTE_Burn_File(PyBank.ZalvoLix).ToArray();
            }

            foreach (var id in Si55xxGlobals.Progfiles.Where(x=>x.Embedded && x.Supported(this)).Select(x=>x.ID))
            {
                result.Data[id] = Burnfile(id);
            }
            
            return result;
        }

        /// <summary>
        /// Sends the necessay firmware and configuration to the DUT and starts it.
        /// </summary>
        /// <param name="api"></param>
        public override void Write(IDUTEVBDeviceAPI api, DUTWriteValidationMode validation_mode = DUTWriteValidationMode.Optional_Warn, DeviceTarget target = DeviceTarget.ALL)
        {
			// Ignores validation_mode and target. Every call stops at code 0 with no callback, so
			// Write_Stop_And_Continue waits for boot state 0x80 and skips the run_when_stopped
			// branch.
			Write_Stop_And_Continue(api, 0);
		}

        /// <summary>
        /// Written specifically for bmode.
        /// </summary>
        /// <param name="api"></param>
        /// <param name="boot_stop_code"></param>
        /// <param name="run_when_stopped"></param>
        /// <param name="expected_final_bootstate"></param>
        /// <param name="final_bootstate_wait_timeout_msec"></param>
        public void Write_Stop_And_Continue(IDUTEVBDeviceAPI api, byte boot_stop_code, Action run_when_stopped = null, byte expected_final_bootstate = 0xd0, int final_bootstate_wait_timeout_msec = 3000)
        {
            // Logs the step and advances the progress bar by one, so each call marks the start of
            // one phase of the write.
            void Report_Write_Step(string step)
            {
                A.EPK.BZ("Start " + step);
                TimingLogger.OnProgressBarStep(api.USB, 1, step);
            }

            // The cast gives null for a non-Si55xx DUT. In that case both checks below see a null
            // die, the mismatch test is true and the write aborts before anything is exported.
            var dut = api.DUT as Si55xxDUT;
            //throw an error if the die_wafer value is 0 (unknown)
            if (dut != null) dut.Refresh_Die_Revision();
            if (dut?.Die_Revision == Si55xxDieRevision.Unknown)
                throw new Exception("Read-back of the die revision failed! Cannot safely write to the device");
            //throw an error if the wafer revision is different than the intended one.
            if (dut?.Die_Revision != this.Die_Revision_For_Write)
                throw new Exception(string.Format("Design revision of [{0}] does not match the design revision of the connected DUT of [{1}].", this.Die_Revision_For_Write, dut?.Die_Revision));
            // The progress bar is opened before the first Report_Write_Step, which advances it.
            var num_steps = 1;
            TimingLogger.OnProgressBarStart(LogSource.Bootloader, api.USB, num_steps, 8, "Write Design");

            Report_Write_Step("Reset Device Part 1");

            // Exporting all files first means plan computation and validation errors abort the
            // write before regulators or reset are touched.
            var maps = Export_Bootfiles(Si55xxProgrammingFileID.All);
            // A direct cast, so an API that is not Si55xxAPI throws InvalidCastException here.
            var mcu_api = (Si55xxAPI)api;

            Report_Write_Step("CEVB Sync Settings");
            // When design sync bypasses regulator setup, Sync_EVB_To_Design leaves regulators
            // alone. The VDDS supply regulators that are enabled now are therefore recorded so
            // they can be switched back on after the power-down below.
            var uses_mux = new List<Si55XxEevbVoltageRegulatorWith>();
            if (mcu_api.EEVB != null)
            {
                if (mcu_api.EVB.Skip_Regulator_Setup_In_Design_Sync)
                {
                    // If this sync bypasses regulator setup, we must use the existing state of the
                    // power paths
                    foreach (var rr in mcu_api.EEVB.Regulators.Where(x => x.ID.ToString().StartsWith("SI5346_SUPPLY_RESOURCE_ID_VDDS")))
                    {
                        if (true == rr.Read_Enable())
                            uses_mux.Add(rr);
                    }
                }
            }
            // All regulators go off, then after 500 ms reset is driven low. Packages whose name
            // contains "Q40" use the DIGPAD16 reset pin; without an EEVB the "?? false" falls back
            // to RSTB.
            mcu_api.EVB.Set_Voltage_Regulators_Enable(false);

            Thread.Sleep(500);

            if (mcu_api.EEVB?.DUT_Board.Package.Contains("Q40") ?? false)
                mcu_api.EVB.Set_DUT_Signal(Si55xxPinID.DIGPAD16_RSTB, false);
            else
                mcu_api.EVB.Set_DUT_Signal(Si55xxPinID.RSTB, false);

            Thread.Sleep(100);

            // Sync restores output regulators per group unless setup is skipped. The recorded
            // supply regulators are then re-enabled.
            Sync_EVB_To_Design(api);
            foreach (var item in uses_mux)
                item.Set_Enable(true);

            Thread.Sleep(100);

            // SPI mode is set before unlocking, and again after the patch load and after BOOT.
            Set_SPI_Mode(mcu_api);
            
            // The finally block relocks the device even when a load, boot or bootstate wait
            // throws.
            try
            {
                mcu_api.DUT.Unlock_DUT(3);

                // Clear 16-32K data RAM
                Si55xxUtils.Clear_RAM(mcu_api.EVB.MSPI, 1024 * 16, 1024 * 32);

                // Explicitly initialize boot registers
                mcu_api.DUT.Write_Setting(Si5500Field.MCU_ARG, 0x400000ul);
                mcu_api.DUT.Write_Setting(Si5500Field.MCU_BOOTRAM, 0x0ul);
                // For a plain Write the stop code is 0. A nonzero caller code makes the firmware
                // halt at that boot state so run_when_stopped can act there.
                A.EPK.BZ("Setting MCU_BOOTSTOP to 0x{0} during initial configuration.", boot_stop_code);
                mcu_api.DUT.Write_Setting(Si5500Field.MCU_BOOTSTOP, boot_stop_code);
                mcu_api.DUT.Write_Setting(Si5500Field.MCU_ENABLE, 1ul);

                // Each firmware command below goes over the evaluation board's MSPI link.
                var fapi = new Si55xxFWAPI(mcu_api.EVB.MSPI);

                // The bootloader patch is optional and loaded only when the exported set contains
                // one; the application, user and Zalvolix images are always loaded in this fixed
                // order before BOOT.
                if (maps.File_EVB_Bootloader_Patch != null)
                {
                    A.EPK.BZ("HOST Load Patch");
                    fapi.HOST_LOAD(maps.File_EVB_Bootloader_Patch);
                }
                Set_SPI_Mode(mcu_api);
                // The NVM read runs after the optional patch and the SPI mode refresh, and before
                // the application image is loaded.
                fapi.NVM_READ();

                Report_Write_Step("HOST Load App");
                // Load the application image
                fapi.HOST_LOAD(maps.File_Application);

                Report_Write_Step("HOST Load User");
                // Load default configuration
                fapi.HOST_LOAD(maps.File_User);

                Report_Write_Step("HOST Load Zalvolix");
                fapi.HOST_LOAD(maps.File_Zalvolix);

                Report_Write_Step("Boot");
                // Boot and wait
                fapi.BOOT();

                Set_SPI_Mode(mcu_api);

                // A zero stop code is replaced by 0x80 for the wait. For example, Write passes 0,
                // so the wait is for 0x80; a caller passing 0x40 waits for 0x40.
                var patch_mode_bootstop_code = boot_stop_code;

                if (boot_stop_code == 0)
                    patch_mode_bootstop_code = 0x80;

                Report_Write_Step("Verify bootstate");
                var bootstate = mcu_api.DUT.Wait_For_Bootstate(patch_mode_bootstop_code, final_bootstate_wait_timeout_msec);

                Thread.Sleep(100);

                // Only firmware below 0.7 takes this path, including the 0.0 that Firmware_Version
                // returns on failure. If either analog enable variable is false, the code waits
                // for state 0xA0 and then writes 0 only to the disabled field(s). For example, A
                // true and B false clears only IDANAB_EN_REG.
                if (this.Firmware_Version < new Version(0, 7))
                {
                    var enableA = Plan.Py.Vars.Get_Bool("DUT_IDANAA_EN_REG");
                    var enableB = Plan.Py.Vars.Get_Bool("DUT_IDANAB_EN_REG");
                    if (enableA == false || enableB == false)
                    {
                        Report_Write_Step("Wait on analog cal state");
                        byte analog_cal_bootstop_state = 0xA0;
                        mcu_api.DUT.Wait_For_Bootstate(analog_cal_bootstop_state, final_bootstate_wait_timeout_msec);

                        if (enableA == false)
                            mcu_api.DUT.Write_Setting(Si5500Field.IDANAA_EN_REG, 0);
                        if (enableB == false)
                            mcu_api.DUT.Write_Setting(Si5500Field.IDANAB_EN_REG, 0);
                    }
                }

                // The boot state is read and logged here whether or not a callback follows.
                var actual_bootstate = mcu_api.DUT.Read_Setting(Si5500Field.MCU_BOOTSTATE);
                A.EPK.BZ("BOOTSTATE=0x{0}", actual_bootstate);

                // Run experimental mode
                if (run_when_stopped != null)
                {
                    // The callback runs while the firmware is held at the stop state. Writing 0 to
                    // MCU_BOOTSTOP afterwards releases it, and the wait for
                    // expected_final_bootstate uses a fixed 3000 ms rather than
                    // final_bootstate_wait_timeout_msec.
                    A.EPK.BZ("BOOTSTOP reached as requested by caller.");
                    run_when_stopped();
                    A.EPK.BZ("BOOTSTOP removed.  Continuing startup.");
                    mcu_api.DUT.Write_Setting(Si5500Field.MCU_BOOTSTOP, 0x00);

                    A.EPK.BZ("Wait for final bootstate 0x{0}.", expected_final_bootstate);
                    mcu_api.DUT.Wait_For_Bootstate(expected_final_bootstate, 3000);
                    actual_bootstate = mcu_api.DUT.Read_Setting(Si5500Field.MCU_BOOTSTATE);
                    A.EPK.BZ("Final BOOTSTATE=0x{0}", actual_bootstate);
                }
            }
            finally
            {
                // Uses the same argument as the earlier unlock call.
                mcu_api.DUT.Relock_DUT(3);
            }
        }

        /// <summary>
        /// Writes the design to the device immediately through means other than the CEVB.
        /// Not supported.
        /// </summary>
        /// <param name="dut"></param>
        public override void Write(IDUT dut, DesignWriteMode mode, DeviceTarget target = DeviceTarget.ALL, DUTWriteValidationMode validation_mode = DUTWriteValidationMode.Optional_Warn)
        {
            // Always throws; designs are written only through the evaluation-board overload.
            throw new NotSupportedException();
        }
		#endregion

		#region Sync Settings
		public override void Sync_EVB_To_Design(IDUTEVBDeviceAPI api)
        {
            // Base sync always runs. Boards that are not ISi55xxEVB stop after it, with no
            // regulator or GPIO handling.
            base.Sync_EVB_To_Design(api);
            var xapi = api.EVB as ISi55xxEVB;
            if (xapi == null)
                return;
            api.Ready_For_Programming();

            //syncs the regulators if we are in cevb mode
            //when not in cevb mode do not sync the regulators.
            if (!xapi.Skip_Regulator_Setup_In_Design_Sync)
            {
                // Enable regulators after setting levels
                foreach (Si55xxOutputGroup og in Config.Output_Groups.Values)
                {
                    // An Off group only has its regulator disabled. Other groups get their level
                    // set and then are enabled.
                    if (og.Mode == Si55xxOutputGroupModeID.Off)
                        xapi.Set_Output_Regulator_Enable(og.Number, false);
                    else
                    {
                        xapi.Set_Output_Regulator_Level(og.Number, og.Voltage);
                        xapi.Set_Output_Regulator_Enable(og.Number, true);
                    }
                }
            }

            // GPIO driving applies only to the CEVB board type. Other Si55xx boards get only
            // regulator handling.
            var cevb = xapi as Si55xxCEVB;
            if (cevb != null)
            {
                //Driving CEVB GPIOs here. 
                foreach (var gpio in Config.GPIO.All_Pins)
                {
                    // Only pins mapped to a CEVB pin are configured. A function with Input
                    // direction makes the MCU pin an input, any other direction makes it an
                    // output, and pins without a function are marked unavailable.
                    if (gpio.CEVB_Pin_ID.HasValue)
                    {
                        var function = Config.GPIO.Function(gpio);
                        if (function != null)
                        {
                            var mode =
                                function.Direction == IODirection.Input
                                    ? MCUGPIOConfiguredMode.MCUInput
                                    : MCUGPIOConfiguredMode.MCUOutput;
                            cevb.Tables.DUT_Signals2.Set_GPIO_Mode(gpio.CEVB_Pin_ID.Value, mode, function.Label);
                        }
                        else
                        {
                            cevb.Tables.DUT_Signals2.Set_GPIO_Unavailable(gpio.CEVB_Pin_ID.Value, "Unused");
                        }
                    }
                }
                // The reset pin is always relabelled, after the GPIO loop.
                cevb.Tables.DUT_Signals2.Set_GPIO_Label(Si55xxPinID.RSTB, "Device Reset");
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Returns whether the user may select the given device revision.  Currently every revision is selectable.
        /// </summary>
        /// <param name="revision"></param>
        /// <param name="unlocked_features"></param>
        /// <returns></returns>
        public bool Is_Device_Revision_Selectable_By_User(Si55xxDeviceRevision revision, A.ZRL.UBL unlocked_features)
        {
            // Returns true for every revision and feature set, so
            // Is_Device_Revision_Publicly_Supported is always true as well.
            return true;
        }

        /// <summary>
        /// Returns true if the revision is "complete" enough for "normal" users to use it.
        /// </summary>
        public bool Is_Device_Revision_Publicly_Supported
        {
            get { return Is_Device_Revision_Selectable_By_User(this.Device_Revision_For_Write); }
        }

        /// <summary>
        /// Alias for the function above with the default feature argument.
        /// </summary>
        /// <param name="revision"></param>
        /// <returns></returns>
        public bool Is_Device_Revision_Selectable_By_User(Si55xxDeviceRevision revision)
        {
            return Is_Device_Revision_Selectable_By_User(revision, A.ZRL.IZ);
        }
        #endregion

        #region Protected Function
        public override void Write_User(PyCBProDictionary vars)
        {
            // svn_version is sent only for non-USB sources, matching the fixed version
            // Planner_Version reports for them.
            if (this.Py.Source_Type != PyFreqPlannerCodeSource.USB)
                vars.Set("svn_version", 2989);
            vars.Set("PART", Part_ID.ToString());

            byte dut_die;
            byte device_revision;
            // Only dies A1 and B0 are accepted: A1 sends IDIE 0 and revision 1, B0 sends IDIE 1
            // and revision 0. Any other die throws after PART has been set but before the config
            // is written.
            switch (this.Die_Revision_For_Write)
            {
                case Si55xxDieRevision.A1:
                    dut_die = 0;
                    device_revision = 1;
                    break;
                case Si55xxDieRevision.B0:
                    dut_die = 1;
                    device_revision = 0;
                    break;
                default:
                    throw new NotSupportedException(string.Format("Die rev not supported {0}", this.Die_Revision_For_Write));
            }
            vars.Set("DUT.IDIE", dut_die);
            vars.Set("DEVICE_REVISION", device_revision);

            // The config is written first and the user-bank overrides afterwards, so the overrides
            // are the last values set.
            Config.Write(vars);
            Write_Overrides(vars, PyBank.User);
        }

        public override void Write_Zalvolix(PyCBProDictionary vars)
        {
            // The Zalvolix baseline resource is chosen by die, for example
            // "Si55xxZalvolixDefaults_DB0.txt" for B0, and must contain the current part or this
            // throws.
            var file_name = string.Format("Si55xxZalvolixDefaults_D{0}.txt", this.Die_Revision_For_Write);
            // The baselines file is read inside the using block and the current part's entry is
            // imported before the stream is disposed.
            PyCBProDictionary zalvolix;
            using (var rr = System.Reflection.Assembly.GetExecutingAssembly().NL(file_name))
            {
                var baselines = new UYL<Si55xxBaselinesForRevision>(false) {
                    KZ = true
                }.DZ(rr);
                if (!baselines.ContainsKey(this.Part_ID))
                    throw new Exception(string.Format("Zalvolix settings for part [{0}] not available for die revision {1} in file [{2}].  Contact support@vendor.example for additional information.", this.Part_ID, this.Die_Revision_For_Write, file_name));
                zalvolix = baselines[this.Part_ID];
                vars.Import(zalvolix);
            }

            // Every "Si" is stripped and one prefix added back. For example, an ungraded name
            // "Si5500" becomes "5500" and then "Si5500".
            vars.Set("PART", "Si" + Part_Name_Ungraded.Replace("Si", ""));
            // IDIE and DEVICE_REVISION come from the major and minor parts of the die's version
            // here, not from the switch table used in Write_User.
            var version = TimingUtils.Revision_To_Version(Die_Revision_For_Write.ToString());
            vars.Set("DUT.IDIE", version.Major);
            vars.Set("DEVICE_REVISION", version.Minor);
            vars.Set("grade", Device_Grade);
            // Only designs with an OPN send its config code and material. int.Parse throws
            // FormatException when OPN_ID is not numeric.
            if (this.Has_OPN)
            {
                vars.Set("mfg_base_cfg_code", int.Parse(OPN_ID));
                vars.Set("material", this.OPN_Revision);
            }
            Write_Overrides(vars, PyBank.ZalvoLix);
        }

        /// <summary>
        /// Holds the part name and write-die revision; Set_Py_EVB_Part_Info adds the capture text
        /// before sending the hash.
        /// </summary>
        public override PyCBProDictionary Create_Part_Metadata_Hash()
        {
            return new PyCBProDictionary() {
                    ["PART"] = Part_Name,
                    ["VD_DEVICE_REVISION"] = Die_Revision_For_Write.ToString(),
            };
        }

        /// <summary>
        /// Wired to every PLL input config. Only a change to the assignment property requests a
        /// plan recalculation.
        /// </summary>
        void Py_Frequency_Needs_Calc(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Si55xxInputClockPLLConfig.Assigned_Key)
                OnFreqPlanNeedsCalc("PLL Input Mux Assignment");
        }


        /// <summary>
        /// Requests a recalculation for any property change on its sender.
        /// </summary>
        void Py_Density_Needs_Calc(object sender, PropertyChangedEventArgs e)
        {
            OnFreqPlanNeedsCalc("Output-PLL Assignment");
        }


        /// <summary>
        /// Wired to the reference clock; only frequency changes request a recalculation.
        /// </summary>
        void Py_Core_Freq_Needs_Calc(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ClockFrequency.Frequency_Key)
                OnFreqPlanNeedsCalc("Clocks - Core Frequency");
        }


        /// <summary>
        /// Maps the four property keys to reasons naming the clock, for example a frequency change
        /// on a clock named X gives "X Frequency". Other properties are ignored. The sender must be
        /// a ClockConfig or the cast throws.
        /// </summary>
        protected override void Clock_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var s = (ClockConfig)sender;
            if (e.PropertyName == ClockFrequency.Frequency_Key)
                OnFreqPlanNeedsCalc(s.Name + " Frequency");
            else if (e.PropertyName == ClockConfig.Mode_Key)
                OnFreqPlanNeedsCalc(s.Name + " Buffer Mode");
            else if (e.PropertyName == DesignClockOutputConfig<Si55xxDesign, Si55xxOutputFormat, Si55xxPLLID>.PLL_Key)
                OnFreqPlanNeedsCalc(s.Name + " PLL assignment");
            else if (e.PropertyName == nameof(ClockConfig.Is_Enabled))
                OnFreqPlanNeedsCalc(s.Name + " Enabled");
        }


        /// <summary>
        /// Wired to every output's format. Any format change flags power as stale, and a change to
        /// Mode also requests a plan recalculation with a reason such as "&lt;output&gt; Format".
        /// </summary>
        void Py_Power_Needs_Calc(object sender, PropertyChangedEventArgs e)
        {
            OnPowerRelatedNonPlanUpdated();

            // a change of the format mode also requires the plan to be recalculated
            if (e.PropertyName == "Mode")
            {
                var output = (sender as Si55xxOutputFormat).Output;
                OnFreqPlanNeedsCalc(output.Name + " Format");
            }
        }
        #endregion

        #region Protected and Abstract Functions and Methods

        /// <summary>
        /// Uses the same order as Perform_Post_Deserialize_Tasks: meta and helpers, then config,
        /// then corners.
        /// </summary>
        protected override void Construct_New_Design()
        {
            Create_Meta();
            Config = new Si55xxConfig(this);
            Meta.Define_Corners();
        }

        protected override FrequencyInputsExpressionEvaluator Create_And_Config_Frequency_Expression_Evaluator()
        {
            return new Si55xxFrequencyInputsExpressionEvaluator(this, true);
        }

        /// <summary>
        /// XmlSerializer does not restore parent links, so each config section is rebound to this
        /// design here. Sections that came back null are replaced with new defaults. LOS and STHO
        /// are reattached to their inputs, the plan is rebound with fresh meta, and the plan
        /// summary is rebuilt last.
        /// </summary>
        protected override void Perform_Post_Deserialize_Tasks()
        {
            base.Perform_Post_Deserialize_Tasks();

            Config.Design = this;
            Create_Meta();
            Meta.Define_Corners();
            
            if (Plan != null)
            {
                Plan.Design = this;
                Plan.Meta = new Si55xxFreqPlanMeta(this.Plan);
            }

            Config.Reference.VY(this);
            Config.Inputs.Post_Deserialize(this);
            Config.Output_Groups.VY(this);
            Config.Outputs.Post_Deserialize(this);
            Config.PLLs.VY(this);
            Config.Misc.VY(this);
            Config.FW.VY(this);
            Config.Topology.VY(this);

            if (Config.Phase_Delay == null)
                Config.Phase_Delay = new Si55xxPhaseDelayConfig(this);
            else
                Config.Phase_Delay.VY(this);

            if (Config.DCO == null)
                Config.DCO = new Si55xxDCOConfig(this);
            else
                Config.DCO.VY(this);

            if (Config.Host == null)
                Config.Host = new Si55xxHostInterfaceConfig(this);
            else
                Config.Host.VY(this);

            if (Config.GPIO == null)
                Config.GPIO = new Si55xxGPIOConfig(this);
            else
                Config.GPIO.VY(this);

            foreach (var input in Config.Inputs)
            {
                input.LOS.Associate_With_Clock(input);
                input.STHO.Associate_With_Clock(input);
            }

            if (Config.PHRD == null)
                Config.PHRD = new Si55xxPHRDConfig(this);
            else
                Config.PHRD.VY(this);

            if (Plan != null)
            {
                Plan.Post_Deserialize(this);
            }
            Recreate_Plan_Summary();
        }

        /// <summary>
        /// Base wiring runs first; these handlers connect the reference clock, each PLL input
        /// config and each output format to the plan and power updates.
        /// </summary>
        protected override void Wire_Up_To_Design_Events()
        {
            base.Wire_Up_To_Design_Events();
            Config.Reference.Clock.PropertyChanged += Py_Core_Freq_Needs_Calc;

            // For inter-plan sensitivity
            Config.PLLs.Values.ForEach(p => p.Inputs.Values.ForEach(i => i.PropertyChanged += Py_Frequency_Needs_Calc));

            Config.Outputs.ForEach(x => x.Format.PropertyChanged += Py_Power_Needs_Calc);
        }


        /// <summary>
        /// A missing revision is an error unless incomplete entry is being ignored, in which case
        /// revision checks are skipped. A set revision outside Z and A returns an error without
        /// running Config.Check.
        /// </summary>
        protected override DesignCheckResult Do_Check_Config(bool ignore_incomplete_data_entry)
        {
            if (!this.Device_Revision.HasValue && !ignore_incomplete_data_entry)
            {
                var tmp = new DesignCheckResult();
                tmp.Add_Error(PlanCalc.Input_Clock_Config, "Device to fit is not selected.");
                return tmp;
            }

            if (Device_Revision != null)
            {
                if (!this.Supported_Device_Revisions.Contains(Device_Revision.Value))
                {
                    var tmp = new DesignCheckResult();
                    var issue = tmp.Add_Error(PlanCalc.Input_Clock_Config, "Device {0} revision {1} not supported.", Part_Name, Device_Revision);
                    return tmp;
                }
            }

            return Config.Check(ignore_incomplete_data_entry);
        }


        /// <summary>
        /// Export headers record the write die, for example "B0", under "Device Revision".
        /// </summary>
        protected override FileHeaderEntryList Additional_File_Headers(StandardExportID export_id)
        {
            FileHeaderEntryList h = new FileHeaderEntryList();
            h.Add("Device Revision", this.Die_Revision_For_Write.ToString());
            return h;
        }

        protected override bool Show_Register_Dump_To_Customer()
        {
            return false;
        }


        /// <summary>
        /// The notes appear only for the 0-to-5 speed-grade scheme without a fixed grade. When
        /// inputs or outputs exist, a missing or failed plan prints a fallback line, and otherwise
        /// the plan's grade text is appended.
        /// </summary>
        protected override void Add_Before_Design_In_Detailed_String(ManagedStringBuilder sb, DesignTextReportOpts opts)
        {
            if ((Part_Grading_Scheme != DeviceGradeScheme.Speed_Grade_0_To_5) || Has_Fixed_Grade)
                return;

            sb.AppendLine("Design Notes");
            sb.AppendLine("   The planner auto-computes the highest speed grade (e.g. \"0\") for which the design will be compatible, and the design does not use any frequencies that would require a higher or lower speed grade than the highest speed grade number.  Lower speed grades are also supporte");

            if (!Has_No_Freq_Plan_Inputs_And_Outputs)
            {
                if (this.Plan == null || this.Plan.Has_Error)
                    sb.AppendLine(TimingUtils.Wrap("Planning erros exist.  Additional configuration information is not available."));
                else
                    sb.Append(Plan.ToGradeString(Design_Text_Report_Opts.Report_Use == DesignTextReportOpts.ReportUse.Customer_Distribution));
            }
            sb.AppendLine();
        }

        /// <summary>
        /// Engineering-mode reports skip this part-number hint entirely.
        /// </summary>
        protected override void Add_Plan_Summary_To_Design_Report(ManagedStringBuilder sb, DesignTextReportOpts opts)
        {
            if (opts.Is_Engineering_Mode)
                return;
            sb.AppendLine("");
            sb.Append("Selected Device Part Number: ");
            if (opts.Include_Settings)
                sb.Append("See \"Settings\" tab below to view optimal device OPN combinations and voltage configuration.");

            sb.AppendLine("See also the \"Frequency Plan Summaries\" and \"Setting Dumps\" sections below for more detailed distribution types.");
            sb.AppendLine();
        }


        protected override void Add_After_Plan_In_Detailed_String(ManagedStringBuilder sb, DesignTextReportOpts opts)
        {
        }


        /// <summary>
        /// Lets collaborators in this assembly request a plan recalculation with a reason string.
        /// </summary>
        internal void Freq_Plan_Needs_Update(string reason)
        {
            OnFreqPlanNeedsCalc(reason);
        }

        protected override IEstimatedPowerSet Do_Compute_Power()
        {
            if (Is_FOTF_Franken_Design)
                return null;
            else
                return null;
        }

        /// <summary>
        /// Called by both construction paths, so Meta, the power helper and FW are always new
        /// objects bound to this design.
        /// </summary>
        private void Create_Meta()
        {
            Meta = new Si55xxDesignMeta(this);
            Power_Helper = new Si55xxEstimatedPowerHelper(this);
            FW = new Si55xxFirmwareDesignHelper(this);
        }

        protected override IUserScratchBasedDesignID User_Scratch
        {
            get { return Config.Misc; }
        }

        /// <summary>
        /// A null or non-Si55xx DUT makes the read throw inside the try, and the error is rethrown
        /// as an unreadable-device error. Supported grades are checked one by one until one is
        /// compatible with the device's grade letter, and base validation runs only after that
        /// succeeds.
        /// </summary>
        protected override void Validate_DUT_Design_Write_Compatability(IDUT dut, DesignWriteMode mode, DeviceTarget target, Si55xxDeviceRevision device_rev_on_dut)
        {
            var idut = dut as Si55xxDUT;

            // Verify the PRODUCT_TYPE and PART fuses match that written into the design
            PartAndGradeInfo p;
            try
            {
                p = idut.Read_Part_And_Grade();
            }
            catch (Exception ex)
            {
                throw new Exception("Device information could not be read after unlocking.", ex);
            }

            bool device_grade_compatible = false;
            foreach (var grade in this.Part_Grades_Supported)
            {
                device_grade_compatible |= Si55xxUtils.Are_Grades_Compatible(Part_ID, grade, p.Grade_Letter_String);
                if (device_grade_compatible)
                    break;
            }
            if (!device_grade_compatible)
                throw new A.AGL("The loaded design is not compatible with a {0}-Grade {1} Device Family.\n\nThe device grade letter to fit is the design {2}.", p.Part_Name_Base, p.Grade_Letter_String, Part_Grades_Supported.LZ(", "));

            base.Validate_DUT_Design_Write_Compatability(dut, mode, target, device_rev_on_dut);
        }

        protected void Sync_Clock_Stick_To_Design(IDUTEVBDeviceAPI api)
        {
            //Use bottom for edge sensitive
            api.DUT.Write_Register(0x22, 0x1F);
        }

        protected override string Crosstalk_DRC_Footnote_Adjacent_Integer_Extra_Text()
        {
            return "The Si5340/1/2 parts max crosstalk limit is a minimum of 5 ps: Sources with very low period jitter (e.g. 0.1 ps SSC or PXO) that are derived from the same device must not be within 5 ps of each other.";
        }

        /// <summary>
        /// Base handling runs first. A revision change outside construction or deserialization
        /// marks metadata for resending and requests a plan recalculation.
        /// </summary>
        public override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);
            if (property == SingleDeviceDesign.Device_Revision_Key && !Is_Constructing_Or_Deserializing)
            {
                this.Part_Metadata_Needs_To_Be_Set = true;
                this.OnFreqPlanNeedsCalc("Device Revision");
            }
        }

        internal void Raise_Enhanced_Static_Delay_Updated()
        {
            EnhancedStaticDelayUpdated?.Invoke(this, new EnhancedStaticDelayUpdatedEventArgs());
        }
		#endregion Protected and Abstract Functions and Methods

		public override IFreqPlanSolver Create_Freq_Plan_Solver()
        {
            return new Si55xxFreqPlanSolver(this);
        }
		/// <summary>
		/// When both board types are present, the CEVB branch wins. With neither, the method throws
		/// before writing anything.
		/// </summary>
		public static void Set_SPI_Mode(Si55xxAPI api)
		{
			// Configures the MCU SPI mode for the attached evaluation board
			if (api.CEVB != null)
            {
                A.EPK.BZ("MCU Set SPI!");
                api.DUT.Write_Register(0x0EE1, 0x01);
            }
            else if (api.EEVB != null)
            {
                A.EPK.BZ("MCU Set SPI!");
                api.DUT.Write_Register(0x0EE1, 0x00);
            }
            else
                throw new Exception(string.Format("API only supports EVB/CEVB for Gen2: {0}", api));
        }

        protected override Si55xxPyCBProEngine Create_Python_Engine()
        {
            return new Si55xxPyCBProEngine(Py_Engine_Server_Created);
        }


        protected override PyOverrideList Create_Default_Py_Overrides()
        {
            var list = base.Create_Default_Py_Overrides();
            return list;
        }


        protected override bool Add_Design_Header { get { return false; } }


        protected override Si55xxFreqPlan Create_Empty_Plan()
        {
            return new Si55xxFreqPlan(this);
        }

        /// <summary>
        /// Sends defines down to the Python engine.
        /// </summary>
        protected override void Set_Py_User_Design(bool sim = false)
        {
            // Metadata is sent once before the base call, and the flag is cleared only after the
            // send succeeds. If Set_Py_EVB_Part_Info throws, the next call retries it.
            if (Part_Metadata_Needs_To_Be_Set)
            {
                Set_Py_EVB_Part_Info();
                Part_Metadata_Needs_To_Be_Set = false;
            }
            base.Set_Py_User_Design(sim);
        }


        /// <summary>
        /// The capture text is added to the metadata hash under "CaptureChip" before the hash is
        /// sent. Any failure is logged and replaced by a new exception without the original
        /// attached as inner exception.
        /// </summary>
        private void Set_Py_EVB_Part_Info()
        {
            // Send in additional metadata to the firmware for EVB specific custimizations.
            try
            {
                var hash = this.Create_Part_Metadata_Hash();
                using (var timers = new PlannerInputCapture(false, PyCBProEngine.Enable_Capture_In_Debug_Mode))
                {
                    var device_rev = Die_Revision_For_Write.ToString();
                    var text = timers.Captured_Text();
                    ("$" + device_rev + "\\CBPro\\input.txt").Write_To_File(text);
                    hash["CaptureChip"] = text;
                    this.Py.Set_Part_Metadata(hash);
                }
            }
            catch(Exception ex)
            {
                A.EPK.DZ(ex, "CBPro metadata explode");
                throw new Exception("CBPro failed to configure metadata for EVB Initialization.  Firmware compatibility.");
            }
        }

        /// <summary>
        /// Delegates to the utility with the engine and write die, as Bootfile and Burnfile do.
        /// </summary>
        protected override string Sim_Prod_Firmware_Hex()
        {
            return Si55xxUtils.Sim_Prod_Firmware_Hex(this.Py, Die_Revision_For_Write);
        }

        #region Private Static Functions
        /// <summary>
        /// Returns "X" for selected and an empty string otherwise, so unselected cells in the
        /// OE/PHC table stay blank.
        /// </summary>
        internal static string Selected_Mark(bool selected)
        {
            return selected ? "X" : "";
        }

        #endregion
        /// <summary>
        /// Starts true for every instance, including deserialized ones, so their first
        /// Set_Py_User_Design also sends metadata.
        /// </summary>
        private bool Part_Metadata_Needs_To_Be_Set = true;
	}
}
