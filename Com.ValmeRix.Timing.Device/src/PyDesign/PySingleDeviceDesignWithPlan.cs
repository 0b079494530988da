/*
 * Extends the single-device design-with-plan base so that frequency planning, reports and file
 * exports run through a Python CBPro engine, which each design creates lazily. The derived type's
 * Write_User and Write_Zalvolix turn designer input into variable dictionaries, which
 * Write_Overrides can extend from Py_Overrides. Each dictionary is pushed to the engine for one
 * bank before that bank's plan is calculated. Compute_Freq_Plan drives the User bank and records
 * on the plan either success or an error with its process path stripped. The RAM-file, spreadsheet
 * and debug exports push their own designs and read results back from the engine. Design checks
 * block planning when the engine or its variable map could not be loaded, and disposal shuts the
 * engine down.
 */
using NoteList = A.MultiLineText;
using GlobalUtils = A.GeneralUtils;
using SiTable = A.SiTable;
using MemoG = Com.ValmeRix.Timing.Device.Misc.ManagedStringBuilder;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using FlexCel.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    [Serializable]
    public abstract class PySingleDeviceDesignWithPlan<
        TPartFamilyService,
        TDesign,
        TConfig,
        TMeta,
        TDUTRegisterMap,
        TRegmapRevision,
        TDeviceRevision,
        TSetting,
        TPowerHelper,
        TPowerSet,
        TPlan,
        TPart,
        TRegmapSetting,
        TRegmapRegister,
        TPyCBProEngine,
        TPyCBProEngineCrossProcessSingleton,
        TBootfileData,
        TBurnfileData
        > 
        : SingleDeviceDesignWithPlan<
            TPartFamilyService,
            TDesign,
            TConfig,
            TMeta,
            TDUTRegisterMap,
            TRegmapRevision,
            TDeviceRevision,
            TSetting,
            TPowerHelper,
            TPowerSet,
            TPlan,
            IOfflineDUT,
            TPart,
            PyFreqPlannerPropertyID,
            PyFreqPlannerPropertyOverride,
            PyFreqPlanSolver<TDesign, TPowerSet, TPlan>.PyFreqPlannerConfig,
            TRegmapSetting,
            TRegmapRegister
            >
        , IPySingleDeviceDesignWithPlan
        where TPartFamilyService : PartFamilyService, new()
        where TDesign : class, IPySingleDeviceDesignWithPlan
        where TConfig : IDesignConfig
        where TMeta : IDesignMeta
        where TDUTRegisterMap : DUTRegisterMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister>
        where TRegmapRevision : struct
        where TDeviceRevision : struct
        where TSetting : struct
        where TPowerHelper : class, IEstimatedPowerHelper
        where TPowerSet : class, IEstimatedPowerSet
        where TPlan : PyFreqPlan<TDesign, TPowerSet>
        where TPart : Part
        where TRegmapSetting : RegmapSetting<TRegmapRegister>, new()
        where TRegmapRegister : RegmapRegister, new()
        where TPyCBProEngine : PyCBProEngine<TPyCBProEngineCrossProcessSingleton>
        where TPyCBProEngineCrossProcessSingleton : PyCBProEngineCrossProcessSingleton<TPyCBProEngineCrossProcessSingleton>, new()
        where TBootfileData : IPyProgrammingData
        where TBurnfileData : IPyProgrammingData
    {
        #region Member Variables

        // Engine cache, filled on first read of Py and released in Do_Dispose; reading this field
        // instead of the property never creates an engine.
        private TPyCBProEngine _Py;
        // Variable-map cache; once filled, even with an empty map after a load failure, it is
        // never rebuilt for this instance.
        private PyVariableMap _Py_Var_Map;
        // Holds the exception trace when loading the variable map failed; Do_Check then refuses
        // overrides, and it stays empty until Py_Var_Map has been read once.
        private string Py_Var_Map_Bootstrap_Error;

        /// <summary>What the design report shows for a value of a disabled item.</summary>
        protected const string N_A = "N/A";

        /// <summary>A setting the planner reads changed (DirtyTag is the configs' name): the plan is stale.</summary>
        public void DirtyTag(string reason) { OnFreqPlanNeedsCalc(reason); }

        #endregion

        #region Constructors

        /// <summary>
        /// Do not call this constructor directly, it is used for deserialization.
        /// </summary>
        public PySingleDeviceDesignWithPlan()
        {
            // Assigning through the property lets Set_Property_Value record the list while the
            // design is still deserializing, so no recalculation is requested;
            // Perform_Post_Deserialize_Tasks later binds the loaded overrides to this design.
            Py_Overrides = new PyOverrideList((IPySingleDeviceDesignWithPlan)this);
        }

        /// <summary>
        /// A new design for the specified part
        /// </summary>
        /// <param name="part">Description of target part</param>
        public PySingleDeviceDesignWithPlan(PartID part_id)
            : base(part_id)
        {
            // Default list comes from a virtual hook, so a derived design can start with its own
            // overrides.
            Py_Overrides = Create_Default_Py_Overrides();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Execution context for Python CBPro code.
        /// Will be null if not programing using Python.
        /// </summary>
        [XmlIgnore]
        public TPyCBProEngine Py
        {
            // Returns null whenever Meta says the device is not configured through Python;
            // otherwise the engine is built on first use and reused afterwards.
            get
            {
                // The shared cross-process lock makes concurrent first readers see one engine
                // instead of each building their own.
                lock (CrossProcessSingleton.Sync_Root)
                {
                    TMeta meta = this.Meta;
                    if (meta.Configuration_Method != DeviceConfigurationMethod.Python) return null;
                    if (this._Py == null)
                    {
                        // The base Create_Python_Engine throws NotSupportedException, so a
                        // Python-configured design needs a derived type that overrides it.
                        _Py = Create_Python_Engine();
                    }
                    return _Py;
                }
            }
            // Replaces the engine without the lock or the configuration-method check the getter
            // applies.
            internal set
            {
                _Py = value;
            }
        }
        // Exposes the typed engine through the non-generic interface.
        IPyCBProEngine IPySingleDeviceDesignWithPlan.Py { get { return Py; } }

        /// <summary>
        /// List of CBPro variables, their type, validation limits and 
        /// metadata.
        /// Will be null if not programing using Python.
        /// </summary>
        public PyVariableMap Py_Var_Map
        {
            get
            {
                // No lock here; a map built by Create_Py_Var_Map is cached whether or not the load
                // succeeded.
                if (_Py_Var_Map == null)
                {
                    _Py_Var_Map = Create_Py_Var_Map();
                }
                return _Py_Var_Map;
            }
        }

        // Serialized as repeated "Override" elements; the value lives in the property store read
        // and written by name.
        [XmlArrayItem("Override")]
        public PyOverrideList Py_Overrides
        {
            get { return Get_Property_Value<PyOverrideList>(@"Py_Overrides"); }
            set
            {
                // A recalculation is requested only when the store reports a change and the design
                // is not being constructed or deserialized.
                if (Set_Property_Value(@"Py_Overrides",value))
                {
                    if (!Is_Constructing_Or_Deserializing) 
                        this.OnFreqPlanNeedsCalc(@"Customizations to CBPro design changed");
                }
            }
        }

        public override bool Plan_Needs_Calc_Due_To_Missing_Or_Version_Mismatch
        {
            // Always true, so the plan is treated as needing recalculation regardless of the
            // stored plan's version.
            get { return true; }//Python can be different on client and server, do to missing or corrupt code, so we need to re-run them everywhere
        }
        IPyFreqPlan IPySingleDeviceDesignWithPlan.Plan { get { return Plan; } }

        // Not serialized; Compute_Freq_Plan clears it after a successful solve, and
        // Compute_Freq_Plan_If_Py_Vars_Out_Of_Date recalculates while it is set.
        [XmlIgnore] public bool Py_Vars_Out_Of_Date { get; set; }

        #endregion

        #region Public Methods

        public override bool Include_Settings_In_CBPro_Design_Report(DesignReportUse use)
        {
            // The report use is not consulted: settings appear exactly when the Factory startup
            // feature is enabled.
            return Startup.Is_Enabled(StartupFeature.Factory);
        }

        /// <summary>
        /// Write all overrides that were set using the specified value.  This 
        /// will be pointed to a the WriteUser or WriteZalvolix method depending
        /// on which homer/bank is being written.
        /// </summary>
        /// <param name="py">Variable dictionary to write to</param>
        public void Write_Overrides(PyCBProDictionary vars, PyBank bank)
        {
            // Overrides are written in list order; an override of another category throws
            // NotSupportedException after earlier overrides have already been written to vars.
            foreach (var or in Py_Overrides)
            {
                switch (or.Category)
                {
                    case PyOverrideCategory.DUTSetting:
                        // CBPro overrides go to every bank except ZalvoLix; PyVariable overrides
                        // go only to the bank they name.
                        if (bank == PyBank.ZalvoLix) continue;
                        break;
                    case PyOverrideCategory.PyVariable:
                        if (or.Py_Bank != bank) continue;
                        break;
                    default:
                        throw new NotSupportedException();
                }
                // Only overrides that passed the bank filter above reach the dictionary.
                or.Write(vars); 
            }
        }

        /// <summary>
        /// Create a text report of all the Python variables
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public virtual string Export_Variables_Dump(PyCBProEngine.ExportOptions opts)
        {
            // Builds the User-bank dictionary first; the CSV and formatted-text outputs render
            // that dictionary, while All_Variables renders the full variable-state table as an
            // HTML body instead.
            var user = this.Export_Variables();
            switch (opts.Type)
            {
                case PyCBProEngine.ExportType.CSV:
                    return user.As_Table().To_Output_String(SiTable.OutputFormat.DelimitedText);
                case PyCBProEngine.ExportType.TextFormatted:
                    return user.As_Table().To_Output_String(SiTable.OutputFormat.FormattedText);
                case PyCBProEngine.ExportType.All_Variables:
                    return Export_Variable_State().To_Output_String(SiTable.OutputFormat.HTML_Body);
                default:
                    throw new NotSupportedException();
            }
        }

        // One row per User-bank variable in the order By_Name returns them, comparing the map's
        // defaults with what the design exports and what the last plan used.
        public SiTable Export_Variable_State()
        {
            SiTable tbl = new SiTable();
            tbl.Header_Entries(new object[]
            {
                @"Variable","Classification","Configurability", 
                            "Design Used","Design Entry", "Last Used Value"
            });
            
            var py = this.Export_Variables();
            foreach (var var in Py_Var_Map.By_Name(PyBank.User))
            {
                // Design Entry example: a variable missing from the exported dictionary is
                // Default; if Write_User emits it and some override has the same name it is
                // Override, otherwise Grade.
                string des_entry = @"Default";
                if (py.Contains(var.Name))
                    des_entry = this.Py_Overrides.Any(x => x.Name == var.Name) ? @"Override" : @"Grade";
                // Last Used Value is null when the plan has no engine result.
                tbl.Add_Row(new object[]
                {
                    var.Name, var.Class, var.Type, var.Default_Value, des_entry, Plan.Py?.Get_Variable(var)
                });
            }
            return tbl;
        }

        /// <summary>
        /// Create the design input that is passed to the Freq Planner.
        /// </summary>
        public virtual PyCBProDictionary Export_Variables()
        {
            // Fresh dictionary on each call, so repeated exports never share or accumulate values.
            PyCBProDictionary py = new PyCBProDictionary();
            this.Write_User(py);
            return py;
        }

        public override DUTRegistersAndSettingsExport Export_Registers_And_Settings(IDUTRegistersAndSettingsExportOptions opts)
        {
            // Builds the export from the design itself; the options are not passed on.
            return new DUTRegistersAndSettingsExport(this);
        }

        /// <summary>
        /// Create a hash of the var required.
        /// 
        /// Can't be used when planning as homer vars include settings output by the planner as if they were 
        /// placed here by the designer.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public PyCBProDictionary Create_Design_Hash(PyBank type)
        {
            // Each call builds a new dictionary, so the caller owns it and may change it freely.
            PyCBProDictionary py = new PyCBProDictionary();
            switch (type)
            {
                case PyBank.User: this.Write_User(py); break;
                // Every bank other than User is written as ZalvoLix.
                default: this.Write_Zalvolix(py); break;
            }
            return py;
        }

        // Empty hook that derived designs may override.
        protected virtual void Py_Engine_Server_Created()
        {
        }

        /// <summary>
        /// The input variables to the CBPro Python get set by the end user.
        /// They get set inside CREATE_USER_DESIGN.
        /// </summary>
        /// <param name="variables"></param>
        public abstract void Write_User(PyCBProDictionary variables);


        /// <summary>
        /// the output variables (names of variables are definable in the Python code) get set inside CREATE_ZALVOLIX_DESIGN.
        /// </summary>
        /// <param name="variables"></param>
        public abstract void Write_Zalvolix(PyCBProDictionary variables);

        // Device metadata as a variable dictionary; the debug export saves it as the
        // Device_Metadata files.
        public abstract PyCBProDictionary Create_Part_Metadata_Hash();

        // Throws NotSupportedException unless a derived design overrides it; the explicit
        // interface method below returns the typed result as IPyProgrammingData.
        public virtual TBootfileData Export_Bootfiles(bool include_factory_only)
        {
            throw new NotSupportedException();
        }
        //I thought we could do this with a base method for all devices, but when I need to checkin sounds like it doesnt' work: co_variant problem
        IPyProgrammingData IPySingleDeviceDesignWithPlan.Export_Bootfiles(bool factory_only) { return Export_Bootfiles(factory_only); }

        // Same pattern as Export_Bootfiles: unsupported in the base, exposed untyped through the
        // interface.
        public virtual TBurnfileData Export_Burnfiles(bool include_factory_only)
        {
            throw new NotSupportedException();
        }
        //I thought we could do this with a base method for all devices, but when I need to checkin sounds like it doesnt' work: co_variant problem
        IPyProgrammingData IPySingleDeviceDesignWithPlan.Export_Burnfiles(bool factory_only) { return Export_Burnfiles(factory_only); }

        // Lazy iterator producing one entry per value; Distinct drops any repeated enum value, so
        // aliases sharing a number give a single entry.
        public IEnumerable<PyRAMFileInfo> Supported_RAM_Files()
        {
            var values = GlobalUtils.GetEnumValues<PyRAMFileType>().Distinct();
            foreach(var v in values)
            {
                yield return new PyRAMFileInfo()
                {
                    ID = v,
                    Arg = v.To_Arg(),
                    Description = v.Description()
                };
            }
        }

        // Builds one RAM file in out_folder; with no hex filename given, the simulated production
        // firmware is written to a temporary file and used in its place.
        public void Export_RAM_Files(PyRAMFileType file_type, string out_folder, string firmware_hex_filename = @"")
        {
            var firmware_hex_temp_file = new TempFile(false, false);
            try
            {
                // Step order matters: validate, push the simulated user design, compute the plan,
                // push the ZalvoLix design, then calculate the ZalvoLix plan the RAM file is built
                // from.
                Validate_Ready_For_DUT_Write(DeviceTarget.CustomerVolatile);
                // true selects simulated design input for both pushes in this method.
                Set_Py_User_Design(true);
                Compute_Freq_Plan();
                Set_Py_ZalvoLix_Design(true);
                var plan = Py.Calc_Plan(this.Py_Var_Map, this.Reg_Map, PyBank.ZalvoLix);

                using (firmware_hex_temp_file)
                {
                    // Only an empty or null filename triggers the temporary hex; the base
                    // Sim_Prod_Firmware_Hex throws NotSupportedException, so a derived type must
                    // supply it.
                    if (string.IsNullOrEmpty(firmware_hex_filename))
                    {
                        firmware_hex_filename = firmware_hex_temp_file.Get_Pathname();
                        File.WriteAllText(firmware_hex_filename, Sim_Prod_Firmware_Hex());
                    }

                    // The engine receives only the file-type argument and the hex path; the design
                    // itself was pushed earlier.
                    var vars = new PyCBProDictionary();
                    vars[@"NRND_Part_File_Type"] = file_type.To_Arg();
                    vars[@"NRND_Part_Code_Hex"] = firmware_hex_filename;

                    Py.Create_RAM_File(vars, out_folder);
                }
            }
            finally
            {
                // Runs even when validation or file creation throws, so neither bank keeps a plan
                // from this export.
                Py.Clear_Plan(PyBank.ZalvoLix);
                Py.Clear_Plan(PyBank.User);
            }
        }

        // Writes a spreadsheet summary of one bank's plan; unlike Export_RAM_Files it pushes
        // non-simulated input and leaves the calculated plan in the engine.
        public void Export_XLS_Plan_Summary(PyBank bank, string filename, string plan_name_for_spreadsheet = "")
        {
            Validate_Ready_For_DUT_Write(DeviceTarget.CustomerVolatile);
            // Any bank other than User is treated as ZalvoLix.
            if (bank == PyBank.User)
            {
                Set_Py_User_Design(false);
                Py.Calc_Plan(Py_Var_Map, Reg_Map, PyBank.User);
            }
            else
            {
                Set_Py_ZalvoLix_Design(false);
                Py.Calc_Plan(Py_Var_Map, Reg_Map, PyBank.ZalvoLix);
            }

            if (string.IsNullOrWhiteSpace(plan_name_for_spreadsheet))
            {
                // Example: a filename of C:\out\board7.xlsx with no name given gives the sheet
                // name "board7".
                plan_name_for_spreadsheet = Path.GetFileNameWithoutExtension(filename);
            }

            Py.Create_XLS_Summary(plan_name_for_spreadsheet, bank, filename);

        }

        // Base throws NotSupportedException; the Py getter depends on derived designs overriding
        // this.
        protected virtual TPyCBProEngine Create_Python_Engine() { throw new NotSupportedException(); }

        // Virtual so a derived design can change how the User bank is pushed; the ZalvoLix variant
        // below cannot be overridden.
        protected virtual void Set_Py_User_Design(bool sim = false) { Py.Set_Design(PyBank.User, this.Create_Design_Hash(PyBank.User), sim);  }
        protected void Set_Py_ZalvoLix_Design(bool sim = false) { Py.Set_Design(PyBank.ZalvoLix, this.Create_Design_Hash(PyBank.ZalvoLix), sim); }

        protected override DesignCheckResult Do_Check(bool ignore_incomplete_data_entry, bool ignore_plan_state)
        {
            // Adds engine-specific problems on top of the base checks.
            DesignCheckResult drc_result = base.Do_Check(ignore_incomplete_data_entry, ignore_plan_state);
            if (!string.IsNullOrEmpty(this.Py_Var_Map_Bootstrap_Error))
            {
                // A failed variable-map load only blocks the design when it has overrides, since
                // those are checked against the map.
                if (this.Py_Overrides.Count > 0)
                {
                    drc_result.Add_Error(
                        PlanCalc.Disallow,
                        "CBPro Firmware error, please contact support for an upgrade ({0}), unable to allow overrides",
                        this.Py_Var_Map_Bootstrap_Error);
                }
            }
            

            //If CBPro isn't available disable planning, they are unlikely to be able to program their chip this session, explain why
            if (!drc_result.Has_Error)
            {
                // Checked only when nothing else failed, so at most one reason to disallow
                // planning is added here.
                if (Py.Is_Configuration_Unavailable)
                    drc_result.Add_Error(PlanCalc.Disallow, "CBPro disabled: {0}", Py.Unavailable_Reason);
            }
            return drc_result;
        }

        public override void Compute_Freq_Plan()
        {
            try
            {
                // The current User design is pushed and the engine's old User plan cleared before
                // solving, so the solver never reads stale input.
                Set_Py_User_Design(false);
                this.Py.Clear_Plan(PyBank.User);
                this.Create_Freq_Plan_Solver().Solve();
                // The stale flag is cleared only on success; a failure leaves it as it was.
                this.Py_Vars_Out_Of_Date = false;
                this.Plan.Plan_Calc_Successful();
            }
            catch (Exception ex)
            {
                // Any exception replaces the plan with an empty one that carries the error, so
                // failures reach callers through Plan rather than as exceptions.
                Plan = this.Create_Empty_Plan();
                //Hide process path
                var stripped_message = Regex.Replace(ex.XTrace(), @""".* DoSim \(string & hash, string & err\)", ""); 
                Plan.Error = @"Plan calculation failed: " + stripped_message;
                this.Plan.Plan_Calc_Unsuccessful();
            }
        }
        protected abstract TPlan Create_Empty_Plan();

        public override String ToDetailedString(DesignTextReportOpts opts)
        {
            // Reports are built from a fresh plan when the Python variables are marked out of
            // date.
            this.Compute_Freq_Plan_If_Py_Vars_Out_Of_Date();
            return base.ToDetailedString(opts);
        }

        // Adds a customization section only when overrides exist: engineering mode shows the
        // checksum and the full override table, other modes the count and checksum.
        protected override void Add_Before_Plan_In_Detailed_String(MemoG sb, DesignTextReportOpts opts)
        {
            if (this.Py_Overrides.Count > 0)
            {
                sb.NL();
                sb.L("********************************");
                sb.L("  CBPro Customization Details   ");
                sb.L("********************************");
                sb.NL();
                if (opts.Is_Engineering_Mode)
                {
                    sb.L("CheckSum:" + this.Py_Overrides.Checksum() + " (Used for change comparison only)");
                    var table_text = this.Py_Overrides.As_Table().To_Output_String(SiTable.OutputFormat.FormattedText);
                    sb.NL();
                    sb.L(table_text);
                }
                else
                {
                    sb.L(string.Format("The designer has specified {0} customizations(s) to Si570 CBPro configuration code", Py_Overrides.Count));
                    sb.L("CheckSum:" + this.Py_Overrides.Checksum());
                }
                sb.NL();
            }
        }

        protected override bool Should_Add_Settings_In_Detailed_String(DesignTextReportOpts opts)
        {
            // Always true, so Add_Settings_In_Detailed_String is always consulted.
            return true;
        }

        // All three sections are engineering-mode only and left out of APITest reports; the second
        // and third also need a plan without an error.
        protected override void Add_Settings_In_Detailed_String(MemoG sb, DesignTextReportOpts opts, int text_width)
        {
            if (opts.Is_Engineering_Mode)
            {
                if (opts.Report_Use != DesignTextReportOpts.ReportUse.APITest)
                {
                    sb.L("************************");
                    sb.L("  CBPro Design Details    ");
                    sb.L("************************");
                    sb.NL();
                    var py_opts = new PyCBProEngine.ExportOptions()
                    {
                        Target = DeviceTarget.CustomerNonVolatile,
                        Type = PyCBProEngine.ExportType.TextFormatted
                    };
                    // A failing dump is written into the report as text so the remaining sections
                    // are still produced.
                    try
                    {
                        sb.AppendLine(this.Export_Variables_Dump(py_opts));
                    }
                    catch (Exception ex)
                    {
                        sb.L("[Design design, csv file failed : " + ex.XTrace() + "]");
                    }
                    sb.NL();
                }
            }
            if (opts.Is_Engineering_Mode)
            {
                // Comparing with false rejects both an erroring plan and a null plan, because ?.
                // yields null there.
                if (this.Plan?.Has_Error == false && (opts.Report_Use != DesignTextReportOpts.ReportUse.APITest))
                {
                    sb.L("********************************");
                    sb.L("  CBPro Design State       ");
                    sb.L("********************************");
                    sb.NL();
                    sb.AppendLine(this.Export_Variable_State().To_Output_String(SiTable.OutputFormat.FormattedText));
                    sb.NL();
                }
            }
            if (opts.Is_Engineering_Mode)
            {
                if (this.Plan?.Has_Error == false && (opts.Report_Use != DesignTextReportOpts.ReportUse.APITest))
                {
                    sb.L("***********************************");
                    sb.L("  Silicon Register={Value} List  ");
                    sb.L("***********************************");
                    sb.NL();
                    sb.AppendLine(this.Plan.Settings_As_Table().To_Output_String(SiTable.OutputFormat.FormattedText));
                    sb.NL();
                }
            }
        }

        public void Compute_Freq_Plan_If_Py_Vars_Out_Of_Date()
        {
            // A static switch on the non-generic class turns this off for every design at once.
            if (PySingleDeviceDesignWithPlan.Disable_Compute_Freq_Plan_If_Py_Vars_Out_Of_Date) return;
            if (this.Py_Vars_Out_Of_Date)
            {
                // Recalculation happens only when the design check allows planning; otherwise the
                // stale flag stays set.
                if (Is_Ready_To_Calculate_Plan())
                {
                    try
                    {
                        Log.Diagnostic_Event(@"CBPro Design Out-of-Date: recalculating plan");
                        this.Compute_Freq_Plan();
                    }
                    catch (Exception ex)
                    {
                        // Failures are logged rather than thrown, so building a report never fails
                        // because of the plan.
                        Log.Event("Plan compute failed: {0}, this error is delayed till data view to prevent "+
                            "excessive and irritating messages during data entry and because this problem might be cleared up.",
                            ex.XTrace());
                    }
                }
            }
        }

        protected override void Wire_Up_To_Design_Events()
        {
            base.Wire_Up_To_Design_Events();
        }

        protected override void Add_Before_Overview(MemoG sb, DesignTextReportOpts opts)
        {
            // Only custom code and original-copy sources print a header; any other source type
            // adds nothing. Py must not be null here.
            if (this.Py.Source_Type == PyFreqPlannerCodeSource.Custom || this.Py.Source_Type == PyFreqPlannerCodeSource.SourceOriginalCopy)
            {
                sb.L(Py.Source_Type == PyFreqPlannerCodeSource.Custom ? @"CrystalOptimizer (Alternative) Configuration file: " : @"Original Configuration from BradeFen");
                sb.L(U.Abbreviate_Long_Pathspec(Py.Source_Dir));
                sb.NL();
            }
        }

        #region Dispose Pattern
        protected override void Do_Dispose()
        {
            // Base cleanup runs first, then the engine is shut down and disposed.
            base.Do_Dispose();
            //There was a timing problem here...the remote API
            //wasn't responding to the shutdown early enough
            if (!CrossProcessSingleton.Is_Shutting_Down)
            {
                // Reads the field rather than Py, so disposing a design whose engine was never
                // built does not create one.
                object api = _Py?.API;
                // The shutdown call is resolved at run time on whatever the engine's API object
                // is, and is skipped while the cross-process singleton is already shutting down.
                if(api!=null)
                    ((dynamic)api).Shutdown();
            }
            _Py?.Dispose();
        }
        #endregion

        protected virtual PyVariableMap Create_Py_Var_Map()
        {
            try
            {
                // Any exception, including a null engine for a design that is not
                // Python-configured, is recorded as the bootstrap error and yields an empty map.
                return ((IPyCBProEngine)Py).Get_Input_Vars();
            }
            catch (Exception ex)
            {
                Py_Var_Map_Bootstrap_Error = ex.XTrace();
                return new PyVariableMap();
            }
        }

        // Binds the new override list to this design.
        protected virtual PyOverrideList Create_Default_Py_Overrides() => new PyOverrideList(this);

        protected override void Perform_Post_Deserialize_Tasks()
        {
            if (this.Py_Overrides != null)
            {
                // Skipped when deserialization left the list null.
                this.Py_Overrides.Post_Deserialize(this);
            }

        }

        protected override bool Is_Ready_To_Calculate_Plan(DesignCheckResult drc_result)
        {
            var issues = drc_result.Issues;
            // Only Error issues marked Disallow block planning; for example, two warnings and one
            // error that allows planning still count as ready.
            return issues.Count(i => (i.Category == DesignCheckCategory.Error) && (i.Plan_Calc == PlanCalc.Disallow)) == 0;
        }

        protected override void Check_Result_Updated(DesignCheckResult drc_result)
        {
            // Read before the base update runs, so it reflects the previous check's saved issues.
            bool can_compile_and_create_Plan_py_on_server = this.Check_Result.Saved_Issues.Any(s => s.Category == DesignCheckCategory.Error);
            
            //Server and client plans can be different if the client is missing or corrupt CBPro code!
            
            //Hash can be different on client and server...even if code is stored in a design...missing files, corrupt files
            //we need to always plan again, that is cheap compared to figuring out different CBPro code everywhere!
            
            base.Check_Result_Updated(drc_result);

            //we can compile and create Plan.py on the server but not here where hte client is missing or dfferent CAB files            
            if (can_compile_and_create_Plan_py_on_server && !drc_result.Has_Error ||
                (drc_result.Num_Errors == 1 &&
                drc_result.Issues.Any(i => i.Message.Contains(@"Silicon included code file is different, missing or corrupt")))
                && !Plan_Needs_Calc_Due_To_Config_Change)
            {
                OnFreqPlanNeedsCalc("CBPro Design no longer supported, downgrade or checkout an earlier CBPro version to support this Crystal Optimizer Design.");
            }
        }

        // Base throws NotSupportedException; it is only called by Export_RAM_Files when no
        // firmware hex file is given.
        protected virtual string Sim_Prod_Firmware_Hex() { throw new NotSupportedException(); }

        private static void Write_TextFile(string output_text, string short_filename, StreamWriter sw)
        {
            // Writes the separator line, then the title passed through Word_Wrap with a two-space
            // prefix and width 78.
            sw.WriteLine(output_text);
            sw.WriteLine(StringUtils.Word_Wrap(short_filename, @"  ", 78));
        }

        private static void Save_Variables_As_Table(SiTable py_variables, string base_filename, string output_folder_path)
        {
            // Each table gives two files, for example Device_Metadata.tab.txt and
            // Device_Metadata.csv.txt, joined to the folder with a backslash.
            File.WriteAllText(output_folder_path + @"\" + base_filename + @".tab.txt", py_variables.To_Output_String(SiTable.OutputFormat.FormattedText));
            File.WriteAllText(output_folder_path + @"\" + base_filename + @".csv.txt", py_variables.To_Output_String(SiTable.OutputFormat.DelimitedText));
        }

        private static void Save_Variables(PyCBProDictionary py_plan, string base_filename, string output_folder_path)
        {
            // A null dictionary writes nothing; otherwise it gives three files: the JSON text plus
            // the two table renderings.
            if (py_plan == null) return;
            File.WriteAllText(output_folder_path + @"\" + base_filename + @".json.txt", py_plan.JSON);
            Save_Variables_As_Table(py_plan.As_Table(), base_filename, output_folder_path);
        }
        #endregion

        #region Export Folder / ZIP


        //serializes the design out to the specified folder
        // WriteOnlyFactoryRecords: the factory-only export passes true. The debug export below makes no split
        // between factory and other records, so the flag changes nothing here.
        public NoteList Export_Debug_To_Folder(string folder_path, bool force_plan_calc = true, bool WriteOnlyFactoryRecords = false)
        {
            //Make a new folder if needed
            var output_folder_path = folder_path;
            // Creates the folder if needed; recalculation and validation problems are returned as
            // notes instead of being thrown, so the export always runs through to the saved
            // design.
            F.Force_Directory_Exists(output_folder_path);

            var notes = new NoteList();

            if(force_plan_calc)
            {
                try
                {
                    this.Compute_Freq_Plan();
                }
                catch(Exception ex)
                {
                    notes.Add(@"Note: The plan could not be recaculated for this desig, existing anaylysis will be preserved, error was: "+ex.XTrace());
                }
            }

            try
            {
                // Validation is attempted only to record the reason a design would be rejected;
                // nothing is pushed to the engine here.
                this.Validate_Ready_For_DUT_Write(DeviceTarget.CustomerVolatile);
            }
            catch (Exception ex)
            {
                notes.Add(@"Note: This is not a DUT ready design, applications customer will REJECT this design with the following feedback: " + ex.XTrace());
            }

            // Diagnostics.txt holds the banner, part and version lines, then section titles only,
            // with no content under them.
            var sw = File.CreateText(output_folder_path + @"\Diagnostics.txt");
            sw.WriteLine(Startup.Instance.Welcome_Banner);
            sw.WriteLine(@"");
            sw.WriteLine(@"Part Number: " + Part_Name_Ungraded);
            sw.WriteLine(@"Timing Suite Toolkit Version: "+Startup.Bundle_Version);
            sw.WriteLine(@"Date: " + Clock.Now_String());
            sw.WriteLine(@"");
            sw.WriteLine(@"This folder contains an export of this design for debug purposes");
            sw.WriteLine(@"");

            Write_TextFile(@"******************************", @"Design Information", sw);

            sw.WriteLine(@"");
            Write_TextFile(@"******************************", @"CBPro", sw);

            sw.WriteLine(@"");
            Write_TextFile(@"******************************", @"Silicon", sw);

            sw.WriteLine(@"");
            Write_TextFile(@"******************************", @"Super Set", sw);

            sw.WriteLine(@"");
            Write_TextFile(@"******************************", @"Miscellaneous", sw);

            sw.WriteLine(@"");
            Write_TextFile(@"******************************", @"Reports", sw);

            sw.WriteLine(@"");
            Write_TextFile(@"******************************", @"Saved Design", sw);

            sw.Close();
            // Exports the metadata, both banks' design dictionaries and the variable-state table,
            // each under a fixed base filename.
            Save_Variables(this.Create_Part_Metadata_Hash(), @"Device_Metadata", output_folder_path);
            Save_Variables(this.Create_Design_Hash(PyBank.User), @"Design_Silicon_Export", output_folder_path);
            Save_Variables(this.Create_Design_Hash(PyBank.ZalvoLix), @"Design_CBPro_Export", output_folder_path);
            Save_Variables_As_Table(this.Export_Variable_State(), @"Design_CBPro_Import", output_folder_path);
            // The calculated register table is written only when the plan carries engine settings.
            if (this.Plan.Py?.Settings != null)
            {
                Save_Variables_As_Table(this.Plan.Settings_As_Table(), @"Design_Silicon_Calculated", output_folder_path);
            }

            // ToDetailedString may recalculate the plan first if the Python variables are marked
            // out of date.
            File.WriteAllText(output_folder_path + @"\Design_Customer_Detailed.txt", this.ToDetailedString(DeviceTarget.CustomerNonVolatile));
            File.WriteAllText(output_folder_path + @"\Design_Customer_Factory_Report.txt", this.ToFactoryReportString(DeviceTarget.CustomerNonVolatile));
            // The design file is saved last, after all derived files.
            Save(output_folder_path + @"\Design_Customer.dsn", false);

            return notes;
        }

        public NoteList Export_Debug_To_ZIP(string zip_pathname, bool force_plan_calc = true, bool WriteOnlyFactoryRecords = false)
        {
            //clear out any existing stuff...someone thought it was a good idea to leave the folders lying around causing duplicate file create errors and other weirdness
            var tmp = U.Get_Temp_Folder_Pathname();
            try
            {
                // Any existing archive is removed first, because ZipFile.CreateFromDirectory
                // throws when the destination file already exists.
                F.Ensure_File_Does_Not_Exist(zip_pathname, false);
                // Writes the debug export into a temporary folder and zips that whole folder,
                // returning the export's notes.
                var result = this.Export_Debug_To_Folder(tmp,force_plan_calc,WriteOnlyFactoryRecords);
                ZipFile.CreateFromDirectory(tmp, zip_pathname);
                return result;
            }
            finally
            {
                try
                {
                    // The temporary folder is removed even when the export fails.
                    F.Force_Directory_Does_Not_Exist(tmp);
                }
                catch (Exception ex)
                {
                    // A cleanup failure is only logged, so it never hides the export's result or
                    // its original exception.
                    Log.Exception(ex, @"Failed to cleanup temporary folder");
                }
            }
        }
        #endregion
    }
}
