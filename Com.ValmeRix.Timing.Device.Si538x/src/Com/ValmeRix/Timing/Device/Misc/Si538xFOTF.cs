using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using SettingChange = global::A.RegisterScriptWrite;
using RestoreOptions = Com.ValmeRix.Timing.Misc.EncryptionMode;
using AdvReporterException = System.Exception;

namespace Com.ValmeRix.Timing.Device.Misc {
    /// <summary>
    /// Utility that computes alternative frequency plans for a
    /// single revision of a Si538x design.
    /// </summary>
    public partial class Si538xFOTF {
        #region Public Interface

        /// <summary>
        /// Constructor
        /// </summary>
        public Si538xFOTF() {

        }

        /// <summary>
        /// Determines whether the FOTF tool will run and if it generates any
        /// files.
        /// </summary>
        public RunMode Run_Mode = RunMode.InputAndOutputFiles;

        /// <summary>
        /// Base ClockBuilder Pro project from which to start
        /// </summary>
        public string Base_Project; 

        /// <summary>
        /// Base design to use if Run_Mode is not InputAndOutputFiles
        /// </summary>
        public Com.ValmeRix.Timing.Device.Si538x.Data.Si538xDesign Design;
        /// <summary>
        /// Map of edit targets to the plan files that define their alternative configurations.
        /// </summary>
        public Dictionary<EditTargetID, String> Plan_Files = new Dictionary<EditTargetID, string>();

        /// <summary>
        /// Folder where all generated files are stored.
        /// </summary>
        public string Output_Folder;

        /// <summary>
        /// Prefix appended to all generated filenames.
        /// </summary>
        public string Output_Filename_Prefix = "";

        /// <summary>
        /// Map of list of edits to use to determine Fvco and N divider values per target.
        /// </summary>
        public PlanDictionary All_Plans = new PlanDictionary();

        /// <summary>
        /// Maximum number of plans to find in Fvco and N divider search.
        /// </summary>
        public int Max_Plans_To_Determine_Nx_Fvco = 75;

        /// <summary>
        /// Maximum number of plans to find in PLL Fvco search.
        /// </summary>
        public int Max_Plans_To_Determine_PLL_Fvco = 150;

        /// <summary>
        /// Whether the internal baseline patch writes are always included.
        /// </summary>
        public bool Always_Include_Internal_Baseline_Patch_Writes;

        /// <summary>
        /// If set, only the base design and Fvco values are calculated.
        /// </summary>
        public bool Calculate_Base_And_Fvco_Only;

        /// <summary>
        /// Fvco of the base design's frequency plan.
        /// </summary>
        public RationalFraction Fvco {
            get { return Base_Design.Plan.Fvco; }
        }

        /// <summary>
        /// Returns the edit target of the PLL with the given index.
        /// </summary>
        public static EditTargetID Target_For_PLL(int pll_i) {
            return Target_For_PLL(TimingUtils.PLL_Name(pll_i, false));
        }

        /// <summary>
        /// Returns the edit target of the PLL with the given name.
        /// </summary>
        public static EditTargetID Target_For_PLL(string pll_name) {
            // The PLL name is reduced to the part that follows the fixed prefix when it is parsed
            // as an EditTargetID. Parse_Enum determines what happens when the name matches no
            // member.
            pll_name = Regex.Replace(pll_name, "PLL_NAME_PATTERN", "");
            return Utils.Parse_Enum<EditTargetID>("PLL_TARGET_PREFIX" + pll_name);
        }

        /// <summary>
        /// Returns the edit target of the N divider with the given index.
        /// </summary>
        public static EditTargetID Target_For_N_Divider(int n_index) {
            // The N divider index is appended to the prefix, so index 2 parses
            // "N_DIVIDER_TARGET_PREFIX2".
            return Utils.Parse_Enum<EditTargetID>("N_DIVIDER_TARGET_PREFIX" + n_index.ToString());
        }

        /// <summary>
        /// Invoked FOTF with the given configuration.
        /// </summary>
        public void Run() {

            // Time Run
            var timer = new AutoStopwatch(true);
            string folder_prefix = "";

            // Folder and plan checks apply only when output files are written. InputFileOnly runs
            // skip them and never set Run_Folder_Prefix.
            if (Run_Mode != RunMode.InputFileOnly) {
                if (!Directory.Exists(Output_Folder)) {
                    throw new MessageException(Messages.Message_FOTF_Output_Folder_Not_Found, Output_Folder);
                }

                if (Plan_Files.Count == 0)
                    throw new MessageException(Messages.Message_FOTF_Not_Enough_Arguments);
            }

            if (Run_Mode != RunMode.InputFileOnly) {
                //Options used when exporting reports
                Design_Text_Report_Options_Used = new DesignTextReportOpts() {
                    Include_Customer_Confidential_Details = true,
                    Include_Settings = true,
                    Report_Mode = DesignTextReportOpts.ReportMode.User,
                    Report_Use = DesignTextReportOpts.ReportUse.EVB,
                    Show_Filename = false
                };
                //Ensure ends with slash
                folder_prefix = Regex.Replace(Output_Filename_Prefix, @"\\\s*$", "");
                if (!String.IsNullOrWhiteSpace(folder_prefix)) folder_prefix += "\\";
                this.Run_Folder_Prefix = Output_Folder + "\\" + folder_prefix;
            }

            //Restore base project, or use the given base design
            if (Run_Mode == RunMode.InputAndOutputFiles) {
                Report_State("Processing base project '{0}'...", Base_Project);
                Base_Design = Si538xDesign.Restore(Base_Project, RestoreOptions.None);
            } else {
                // When no base project is restored, the caller must supply Design.
                if (Design == null)
                    throw new ArgumentNullException(nameof(Design));
                // Working on a clone keeps the caller's Design unchanged. Every plan is cloned
                // again from Base_Design, so edits never leak between plans.
                Base_Design = Design.Clone() as Com.ValmeRix.Timing.Device.Si538x.Data.Si538xDesign;
            }

            if (!Base_Design.Meta.Supports_FOTF_Tool())
                throw new MessageException(Messages.Message_FOTF_Part_Not_Supported, Base_Design.Part_Name);

            // Multi-PLL parts are accepted only when the write die revision is at least f5A.
            // Single-PLL parts skip this check whatever their revision.
            if (Base_Design.Meta.Num_PLLs_Avail > 1 && Base_Design.Device_Revision_For_Write < Si538xDeviceRevision.f5A)
                throw new MessageException(Messages.Message_FOTF_PLL_Spurs_Die_Rev_Not_Supported,
                    Base_Design.Part_Name, Base_Design.Device_Revision_For_Write);

            //Verify NOutputs are set for each indicated clock output
            var errs = new StringList();
            // Every assigned output that uses an N divider as its output divider must have that
            // divider set. All missing names are collected and reported together in one message.
            foreach (Si538xClockOutputConfig cfg in Base_Design.Meta.Assigned_Outputs())
                if (cfg.N_Divider_Use == NDivider.UseID.Output)
                    if (!cfg.N_Divider.HasValue)
                        errs.Add(cfg.Name);
            if (errs.Count > 0)
                throw new MessageException(Messages.Message_FOTF_N_Divider_Undefined, errs.To_Delimited_String(", "));


            // The plan files define the alternative plans of their targets.
            Read_Plan_Files();

            // Base reports are generated only when the base design came from a project file.
            if (Run_Mode == RunMode.InputAndOutputFiles) Generate_Base_Reports(); //Create references reports

            if (Run_Mode != RunMode.InputFileOnly) {
                string message = "Output folder: '" + Output_Folder + "'";
                if (!string.IsNullOrEmpty(folder_prefix))
                    message = message + ", prefix: '" + folder_prefix + "'";
                Report_State(message);
            }

            // All plans across all targets must share one edit type. The type picks the Fvco
            // search (N divider or PLL) and the solve path for every plan. If the sequence is
            // empty, no plans were defined, so Run stops before any search.
            var types = All_Plans.Values.SelectMany(plans => plans).Select(plan => plan.Target.Type).Distinct();
            if (types.Count()>1)
                throw new Exception(Messages.Message_FOTF_Mixed_Edit_Types);
            if (types.Count() == 0)
                throw new Exception(Messages.Message_FOTF_Plans_Not_Defined );
            var default_target_type = types.First();
            if (default_target_type == EditTargetType.NDivider) Determine_N_Divider_Fvco_Ranges();
            else Determine_Fvco_Ranges();

            if (Run_Mode != RunMode.InputFileOnly) {     
                //Save base project if requested
                Report_State("Exporting baseline design settings...");
                var optex = new ExportRegistersPrefs() {
                    Include_Config_Load_Writes = true, Include_Header=true, 
                    Include_Pre_Production_Baseline_Patch = false, Mode = ExportRegistersMode.Settings_And_Reg_Writes_Structs };
                Base_Design.Export_Registers_Dump(optex, Run_Folder_Prefix + "_BASE.cs");
                //Create complete export file
                File.WriteAllText(Run_Folder_Prefix + "_OfflineDeviceInterface.cs",
                    Base_Design.ToDetailedString(Design_Text_Report_Options_Used));
            }
            // The baseline export and detailed report are written before this return, so they
            // exist even when no plans are solved.
            if (Calculate_Base_And_Fvco_Only) return;

            //If N Dividers, create frequency plan solver for be reused
            if (default_target_type == EditTargetType.NDivider)
                Solver = Base_Design.Create_Freq_Plan_Solver() as Si538xMultiNFreqPlanSolver;

            //For all targets and all their plans
            foreach (var act_plans in this.All_Plans.Values) {

                // Empty lists are skipped. The target of its first plan names the whole
                // list in progress messages and the performance report.
                if (!act_plans.Any()) continue;
                var tg = act_plans[0].Target;

                //for each alternative plan, e.g. alternative output clock frequency, apply and re-solve for Fvco and N dividers
                foreach (var plan in act_plans) {

                    Report_State("Calculating plan for target '{0}', plan {1}...", tg.Name, plan.Number);

                    //Restore design to use as base
                    plan.Design = Base_Design.Clone() as Com.ValmeRix.Timing.Device.Si538x.Data.Si538xDesign;

                    //Keep base plan Fpfd for used PLLs that share an input with another PLL
                    plan.Design.Fpfd_Set_By_PLL = new RationalFraction[Base_Design.Meta.Num_PLLs_Avail];
                    for (int pll_i = 0; pll_i < plan.Design.Meta.Num_PLLs_Avail; pll_i++) {
                        if (Is_Using_PLL(pll_i))
                            if (Base_Design.Meta.PLL_Shares_Input_With_Another_PLL(pll_i))
                                plan.Design.Fpfd_Set_By_PLL[pll_i] = Base_Design.Plan.Fpfd[pll_i];
                    }

                    try {
                        //Apply plan edits
                        var edits = new List<IDesignEdit>();
                        edits.AddRange(plan.PLL_Edits);
                        edits.AddRange(plan.Output_Clock_Edits);
                        edits.AddRange(plan.Input_Clock_Edits);
                        edits.AddRange(plan.Input_Config_Edits);
                        plan.Design.Meta.Apply_Edits(edits, false);

                        //Compute frequency plan
                        //If N Dividers are to be re-optimized, do not re-introduce constraints for output frequencies.
                        //Instead just push those N dividers into frequency plan and re-optimize Fvco.  This is called the 
                        //performance optimized solution.
                        if (default_target_type == EditTargetType.NDivider)
                            plan.Design.Compute_Freq_Plan();
                        else
                            Compute_Max_Nx(plan);
                    } catch (AdvReporterException ex) {
                        throw new Exception("Error modifying plan #" +
                            plan.Number.ToString() + " on target '" + tg.Name + "': " + Utils.AsStr(ex));
                    }
                }

                if (Run_Mode != RunMode.InputFileOnly) {
                    Report_State("Generating performance report for target '{0}'...", tg.Name);
                    Generate_Performance_Report(act_plans, tg);
                }
            }

            //Display elapsed time
            Report_State("Script ran in {0} seconds.", timer.Elapsed.TotalSeconds);

        }

        /// <summary>
        /// Defines a set of single frequency targets to change for the tool to use a plans.
        /// This method is used when a programmer wants to define custom targets vs. 
        /// setting the Plan_Files property, i.e. the FOTF tool setup does not use ClockBuilder
        /// plan files that are created automatically by ClockBuilder Pro, but creates those
        /// plan files internally using edits defined using this method.
        /// </summary>
        public void Define_Single_Frequency_N_Divider_Edits(string output_name,
            int n_index, IEnumerable<string> frequencies) {
            Define_Single_Frequency_Edits(output_name,
                Target_For_N_Divider(n_index), frequencies);
        }

        /// <summary>
        /// Defines a set of single frequency targets to change for the tool to use a plans.
        /// This method is used when a programmer wants to define custom targets vs. 
        /// setting the Plan_Files property, i.e. the FOTF tool setup does not use ClockBuilder
        /// plan files that are created automatically by ClockBuilder Pro, but creates those
        /// plan files internally using edits defined using this method.
        /// </summary>
        public void Define_Single_Frequency_Edits(string output_name,
            EditTargetID target_id, IEnumerable<string> frequencies) {

            // Any plans already defined for this target are replaced. Plan numbers start at 1, in
            // the order the frequencies are given. An empty sequence leaves the target with an
            // empty list.
            var tg_plans = All_Plans[target_id] = new List<AltPlan>();
            foreach (var freq in frequencies) {

                var tg = new EditTarget(target_id);
                // Each frequency becomes its own single-edit plan, all on the same target ID.
                var plan = new AltPlan(tg_plans.Count + 1, tg);

                var clck = new Si538xClockEdit {
                    Clock_Name = output_name,
                    Freq_Expression = freq,
                    Mode = ClockConfigMode.NormalMode
                };

                plan.Output_Clock_Edits.Add(clck);

                tg_plans.Add(plan);
            }
        }
        #endregion

        #region Implementation (Private) Members

        //Folder and prefix used for all generated files
        private string Run_Folder_Prefix;

        //Options used when exporting reports
        private DesignTextReportOpts Design_Text_Report_Options_Used;

        //Solver used if N dividers are to be optimized, re-used to save memory and calcs.
        private Si538xMultiNFreqPlanSolver Solver;
        
        //Base design from which all plans are derived.
        private Si538xDesign Base_Design;

        private List<SettingChange> Get_Fixed_Settings(Si538xDesign design, EditTarget target,
            IEnumerable<DesignComparer.SettingInfo> settings) {
            // Only N divider targets have fixed settings. All other targets return an empty list.
            if (target.Type == EditTargetType.NDivider)
                return Get_Fixed_N_Divider_Settings(design, target.Index, settings);
            return new List<SettingChange>();
        }

        private List<SettingChange> Get_Variable_Settings(Si538xDesign design, EditTarget target,
            IEnumerable<DesignComparer.SettingInfo> settings) {
            // Every target that is not an N divider is handled as a PLL target, using
            // target.Index.
            if (target.Type == EditTargetType.NDivider)
                return Get_Variable_N_Divider_Settings(design, target.Index, settings);
            return Get_Variable_PLL_Settings(design, target.Index, settings);
        }

        //Creates an offline device holding the baseline and base design settings as defaults
        private Si538xEasyDUT Create_Base_DUT() {
            var dut = new Si538xEasyDUT(Base_Design);
            // Defaults are layered with baseline registers first, then the base design's settings
            // export on top. This lets design settings take precedence where both define a
            // register.
            dut.Define_Register_Defaults(Base_Design.Baseline());
            var export = Base_Design.Export_Registers_And_Settings(new ExportSettingsOptions() {
                Include_Config_Load_Writes = false, Mode = ExportRegistersModeID.Settings_Only });
            dut.Define_Register_Defaults(export.Settings);
            return dut;
        }
        #endregion
    }
}
