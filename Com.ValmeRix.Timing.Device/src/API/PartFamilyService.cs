/*
 * Defines what each part family supplies: its device API factory, register maps, bundled sample
 * projects, design creation and test hooks, plus shared workflows built on those members.
 * Register-map reports are written for each version into server or repository folders. Bundled
 * projects are reloaded, recomputed, checked and saved back. EVB sample projects are picked by
 * part and board type, then customized, and recomputed only when the design reports that its plan
 * is stale. Optional features default to off or empty, and several hooks throw until a family
 * overrides them.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.PyDesign;

namespace Com.ValmeRix.Timing.Device.API
{
    /// <summary>
    /// Create_Regmap_Reports and Resave_Bundled_Project_Files are not virtual, so a family shapes
    /// them only through the abstract members and the two bundled-project adjust hooks.
    /// </summary>
    public abstract class PartFamilyService 
    {
        public abstract IDeviceAPIFactory Device_API_Factory { get; }
        public abstract Type Device_API_Class_Type { get; }
        public abstract string Lead_Part_Name { get; }
        public abstract Type Setting_Enum_Type { get; }
        public abstract string Regmap_Report_For_Customer_Use_Server_Directory { get; }
        public abstract string Regmap_Report_Internal_Use_Dir_Server_Directory { get; }
        public abstract string Regmap_Report_Internal_Use_Repo_Directory { get; }
        public abstract DUTBaselineUtil Create_Baseline_Util(object regmap_version);
        public abstract IOfflineDUT Create_Offline_DUT(PartID part_id, IDUT dut);
        public abstract IOfflineDUT Create_Offline_DUT(PartID part_id, string device_revision);
        /// <summary>
        /// Versions are opaque objects; Create_Regmap_Reports passes them to Reg_Map and uses their
        /// ToString only to name version folders.
        /// </summary>
        public abstract object[] Regmap_Versions { get; }
        public abstract IDUTRegisterMap Reg_Map(object regmap_version);
        public abstract string API_Test_Datafile_Top_Dir { get; }
        public abstract IList<BundledProject> Bundled_Projects { get; }
        public abstract ISingleDeviceDesign Create_New_Design(PartID part_id);
        public abstract ISingleDeviceDesign Create_Sample_Design();
        public abstract PartFamilyID Part_Family_ID { get; }
        public abstract Type Design_Type { get; }
        public abstract string Label { get; }
        public abstract IEnumerable<Part> Get_Parts();

        /// <summary>
        /// Defaults to the lead part name unless a family overrides it.
        /// </summary>
        public virtual string Lab_API_EVB_Name                          { get { return Lead_Part_Name;  } }
        public virtual bool Has_EVB_GUI                                 { get { return false; } }
        public virtual bool Has_Design                                  { get { return true; } }
        public virtual bool Has_API_Tests                               { get { return false; } }
        public virtual bool Has_CLI_Tests                               { get { return false; } }
        /// <summary>Where the program's source tree lies (the families' register-map report folders are in it).</summary>
        protected static string Repo_Top_Dir                           { get { return A.GeneralUtils.Repo_Top_Dir; } }
        /// <summary>The parent of the families' API test data folders; the code does not state it, so the folders are taken as they are.</summary>
        protected static string API_Test_Datafile_Top_Dir_Server        { get { return string.Empty; } }
        
        // field programmer:
        public virtual IDUT Create_Field_Programmer_DUT(IFieldProgrammerDeviceAPI api, ReadyForProgrammingScan scan)
        {
            // The base always throws, so a family that supports field programming has to override
            // this method.
            throw new NotImplementedException();
        }

        // API tests:
        public virtual bool Perform_API_Test(ValidateDesignAPI.OutputID output_id) { return true; }

        /// <summary>
        /// Empty by default, so no extra API tests run unless a family supplies some.
        /// </summary>
        public virtual IEnumerable<ValidateDesignAPI.CustomAPITest> Create_Custom_API_Tests()
        {
            return Enumerable.Empty<ValidateDesignAPI.CustomAPITest>();
        }

        /// <summary>
        /// Server writes two sets of reports for each version: customer reports, and internal
        /// reports together with customer-name reports. Repo writes only the internal set, into the
        /// repository folder. Each folder path goes through ValidateFilesystem.FilenameValid before
        /// anything is written, and any other location value throws.
        /// </summary>
        public void Create_Regmap_Reports(object regmap_version, RegmapReportLocation location, bool open_in_explorer)
        {
            var reg_map = Reg_Map(regmap_version);
            switch (location)
            {
                case RegmapReportLocation.Server:
                    {
                        var customer_dir = 
                            this.Versioned_Dir(Regmap_Report_For_Customer_Use_Server_Directory, regmap_version);

                        var internal_dir = 
                            this.Versioned_Dir(Regmap_Report_Internal_Use_Dir_Server_Directory, regmap_version);

                        ValidateFilesystem.FilenameValid(customer_dir);
                        // The second argument is false for the customer save and true for the
                        // internal saves; the third argument is false in every call here.
                        reg_map.Save_Regmap_Reports(customer_dir, false, false);

                        ValidateFilesystem.FilenameValid(internal_dir);
                        reg_map.Save_Regmap_Reports(internal_dir, true, false);
                        reg_map.Save_Customer_Name_Reports(internal_dir);

                        if (open_in_explorer)
                        {
                            ProcessHelpers.Open_Explorer(customer_dir);
                            ProcessHelpers.Open_Explorer(internal_dir);
                        }
                    }
                    break;

                case RegmapReportLocation.Repo:
                    {
                        var repo_dir = this.Versioned_Dir(Regmap_Report_Internal_Use_Repo_Directory, regmap_version);
                        ValidateFilesystem.FilenameValid(repo_dir);
                        reg_map.Save_Regmap_Reports(repo_dir, true, false);
                        reg_map.Save_Customer_Name_Reports(repo_dir);
                        if (open_in_explorer)
                        {
                            ProcessHelpers.Open_Explorer(repo_dir);
                        }
                    }                    
                    break;

                default:
                    throw new Exception("Invalid regmap report location");
            }
        }

        /// <summary>
        /// A null version keeps the base folder; otherwise a "v" plus version subfolder is
        /// appended, so base "reports" with version 2 becomes "reports" combined with "v2".
        /// </summary>
        private string Versioned_Dir(string dir, object regmap_version)
        {
            return regmap_version == null ? dir : Path.Combine(dir, "v" + regmap_version.ToString());
        }

        /// <summary>
        /// Each project is loaded and then passed to the before-recalc hook. Its plan is
        /// recomputed, and it is checked against the customer-volatile target. Any saved issue
        /// about an unlocked DSPLLx is marked ignored, then the after-check hook runs and the
        /// design is saved to its repository path. The after-check hook therefore already sees
        /// those ignore flags.
        /// </summary>
        public void Resave_Bundled_Project_Files()
        {
            TimingLogger.OnMiscMessage(null, "Updating Bundled Projects... this may take a while...");
            foreach (var bundled_project in Bundled_Projects)
            {
                TimingLogger.OnMiscMessage(null, "Updating Bundled Project '{0}'...", bundled_project.Basename);
                var design = bundled_project.Design();
                this.Adjust_Bundled_Project_Before_Recalc(design);
                design.Compute_Freq_Plan();
                design.Check(DeviceTarget.CustomerVolatile, true);
                foreach (var saved_issue in design.Check_Result.Saved_Issues)
                {
                    // This is a substring match that includes the leading space, so any message
                    // containing that text is ignored.
                    if (saved_issue.Message.Contains(" DSPLLx not locked"))
                    {
                        saved_issue.Ignore = true;
                    }
                }
                this.Adjust_Bundled_Project_After_DRC_Check(design);
                design.Save(bundled_project.Repo_Pathname, false);
                TimingLogger.OnMiscMessage(null, "Updated Bundled Project '{0}' to Device Rev {1}.", bundled_project.Basename, design.Device_Revision);
            }
            TimingLogger.OnMiscMessage(null, "Updating of Bundled Projects Complete!");
        }

        /// <summary>
        /// A project qualifies only if it supports the EVB part and its Board_Targets flags include
        /// the API's board type.
        /// </summary>
        public virtual IEnumerable<BundledProject> EVB_Sample_Projects(IDeviceAPI api, PartID evb_part_id)
        {
            return Bundled_Projects.Where(p => p.Supports_EVB(evb_part_id) && p.Board_Targets.HasFlag(api.Board_Type));
        }

        /// <summary>
        /// A recompute is needed if the opened plan was missing or from another version, or if
        /// customization changed the configuration. Each flag is read at its own point in the flow.
        /// A failing recompute is reported, and the design is returned anyway.
        /// </summary>
        public virtual ISingleDeviceDesignWithPlan Customize_And_Ready_Sample_Project_For_EVB(BundledProject bundled_project, IDeviceAPI api)
        {
            // The explicit cast throws InvalidCastException if Open_Sample_Project returns a
            // design that does not carry a plan.
            var design = (ISingleDeviceDesignWithPlan) Open_Sample_Project(bundled_project, api);

            bool needs_calc = false;
            if (design.Plan_Needs_Calc_Due_To_Missing_Or_Version_Mismatch)
            {
                needs_calc = true;
            }

            Customize_Sample_Project(design, api);

            if (design.Plan_Needs_Calc_Due_To_Config_Change)
            {
                needs_calc = true;
            }

            if (needs_calc)
            {
                try
                {
                    design.Compute_Freq_Plan();
                }
                catch (Exception ex)
                {
                    ExceptionPreservingKeyboardKill.DoTryCatch(ex, "Error customizing design for EVB: ");
                }
            }

            return design;
        }

        /// <summary>
        /// Requires a known EVB part ID and at least one matching sample project, and throws
        /// otherwise. When several projects match, the first one that EVB_Sample_Projects yields is
        /// used.
        /// </summary>
        public virtual ISingleDeviceDesignWithPlan Customize_And_Ready_Sample_Project_For_EVB(IDUTEVBDeviceAPI api)
        {
            var evb_part_id = api.Part_ID_Or_Fallback;
            if (evb_part_id == PartID.Unknown)
            {
                throw new Exception("Must know base part number of EVB to customize sample design. You're squishy and did not connect.");
            }

            var bp_list = this.EVB_Sample_Projects(api, evb_part_id);
            if (!bp_list.Any())
            {
                throw new Exception(String.Format("There are no sample design projects for part {0}", 
                    evb_part_id));
            }
            return this.Customize_And_Ready_Sample_Project_For_EVB(bp_list.First(), api);
        }

        /// <summary>
        /// The base throws on read, so only families that override this property can report a
        /// solver version.
        /// </summary>
        public virtual int Frequency_Plan_Solver_Version { get { throw new NotImplementedException(); } }

        /// <summary>
        /// By default this only loads the bundled design and ignores the API.
        /// </summary>
        public virtual ISingleDeviceDesign Open_Sample_Project(BundledProject bundled_project, IDeviceAPI api)
        {
            return bundled_project.Design();
        }
        
        /// <summary>
        /// Does nothing by default; the EVB flow calls it between its two recalculation checks.
        /// </summary>
        public virtual void Customize_Sample_Project(ISingleDeviceDesign design, IDeviceAPI api)
        {
        }

        public PartFamily Part_Family
        {
            // Looked up in TimingDeviceGlobals.Families by Part_Family_ID on every read, not
            // cached.
            get { return TimingDeviceGlobals.Families[Part_Family_ID]; }
        }

        /// <summary>
        /// Returns fixed example expressions for input, output and other clocks; any other
        /// ClockType value throws.
        /// </summary>
        public virtual IEnumerable<string> Frequency_Expression_Samples(ClockType clock_type)
        {
            switch (clock_type)
            {
                case ClockType.Input:
                    return new PelsaRel<string>("F0", "62208000.50Hz ntfl", "obw'100g1011 0001'_0 + .065hz psw", "F17 * .05625:sq2", "f11/2/8", "( f14-270)  * 10000");
                case ClockType.Output:
                    return new PelsaRel<string>("F0", "62208000.50Hz ntfl", "F17 * .05625:sq2",  "0:Hz","25M ppm", "1/8", "( f14-270)  * 10000");
                case ClockType.Other:
                    return new PelsaRel<string>("62.2mhz", "obw'100g1011 0001'_2'hz", "obw'100g1011 0001'_0 + .065hz psw", "F17 * .05625:sq2", "f11/2/8", "( f14-270)  * 10000");
                default:
                    throw new Exception("Not valid Clocktype");
            }
        }

        public virtual IEnumerable<Misc.EVBTesting.EVBTester> EVB_Testers()
        {
            return Enumerable.Empty<Misc.EVBTesting.EVBTester>();
        }

        public virtual void Bootstrap_Test_EVB(IDUTEVBDeviceAPI api)
        {
        }
        
        public virtual Misc.EVBTesting.EVBTestProjectInfo EVB_Test_Project(IDUTEVBDeviceAPI api)
        {
            // Throws by default; families with EVB testing must override this method.
            throw new NotImplementedException("EVB_Test_Project not yet defined for this part family.");
        }

        public virtual IEmbeddedDUTDriver Create_I2C_DUT_Driver(EmbeddedDUTDriverOptions opts)
        {
            // Null means the family provides no I2C DUT driver.
            return null;
        }

        public virtual OPNOnlyDerivativeDesignInfoList OPN_Only_Derivative_Designs
        {
            // Returns a new, empty list on each read unless a family overrides it.
            get { return new OPNOnlyDerivativeDesignInfoList(); }
        }

        public virtual void Adjust_Field_Programmer_Prefs_For_CBPro_Dashboard(ISingleDeviceDesign design, FieldProgrammerInterfacePrefs prefs)
        {
        }

        /// <summary>
        /// Resave_Bundled_Project_Files calls this hook before Compute_Freq_Plan, and calls the
        /// next one after Check and the DSPLLx ignore pass.
        /// </summary>
        protected virtual void Adjust_Bundled_Project_Before_Recalc(ISingleDeviceDesignWithPlan design)
        {
        }

        protected virtual void Adjust_Bundled_Project_After_DRC_Check(ISingleDeviceDesignWithPlan design)
        {
        }

        public virtual DesignImporter Create_Design_Importer(PartID to_part_id)
        {
            // The base throws, so a family that supports design import has to override this
            // method.
            throw new NotImplementedException();
        }

        public virtual string Py_Planner_Code_Top_Dir(PyFreqPlannerCodeSource type, string installation_top_dir)
        {
            // Throws NotSupportedException by default, unlike the NotImplementedException hooks
            // above.
            throw new NotSupportedException();
        }
    }
}
