/*
 * Wraps a Python frequency planner, hosted by a cross-process singleton, behind the IPyCBProEngine
 * interface. A constructor picks the planner code folder and passes it to base.Initialize. That
 * folder is either a given path, a per-family custom folder, or one resolved by the part family
 * service. Each interface method turns its arguments into strings (banks through
 * PyDesignUtils.To_Planner_Arg, dictionaries as JSON) and hands base.Invoke_Py_Func two things: a
 * Python-style text of the call and a delegate that calls the singleton instance. Returned JSON
 * strings are deserialized into check issues, plan results or variable maps, and the
 * byte-returning file methods work through temporary files.
 */
using ApplicationConstants = A.Constants;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.IO;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.Device.PyDesign {

    /// <summary>
    /// The bank selects which variable set, User or ZalvoLix, the plan is computed for
    /// (Calc_Plan); Clear_Plan clears only the plan of the given bank.
    /// </summary>
    public partial interface IPyCBProEngine {
        void Set_Design(PyBank bank, PyCBProDictionary design_hash, bool sim=false);
        /// <summary>
        /// The returned result is built from the JSON list of issues the planner sends back.
        /// </summary>
        DesignCheckResult Check(bool ignore_incomplete_data_entry);
        PyCalcPlanResult Calc_Plan(PyVariableMap varmap, IDUTRegisterMap regmap, PyBank bank);
        void Clear_Plan(PyBank bank);
        void Set_Part_Metadata(PyCBProDictionary hash);
        void Create_EVB_Boot_File(PyBank bank, string filename);
        void Create_PTE_Burn_File(PyBank bank, string filename);
        /// <summary>
        /// These byte overloads call the filename overload of the same name on a temporary file,
        /// and throw if the result is empty.
        /// </summary>
        IList<byte> Create_EVB_Boot_File(PyBank bank_type);
        IList<byte> Create_PTE_Burn_File(PyBank bank_type);
        void Create_RAM_File(PyCBProDictionary args, string filename);
        /// <summary>
        /// Write design variable and output value summary to .xlsx file
        /// </summary>
        void Create_XLS_Summary(string plan_name_for_spreadsheet, PyBank bank, string filename);
    }

    /// <summary>
    /// T must be a PyCBProEngineCrossProcessSingleton of itself with a parameterless constructor;
    /// every planner call below goes to CrossProcessSingletonInstance.
    /// </summary>
    public class PyCBProEngine<TPyCBProEngineCrossProcessSingleton> : CrossProcessSingleton<TPyCBProEngineCrossProcessSingleton>, IPyCBProEngine where TPyCBProEngineCrossProcessSingleton : PyCBProEngineCrossProcessSingleton<TPyCBProEngineCrossProcessSingleton>, new()  {

        private PyFreqPlannerCodeSource m_source_type;
        /// <summary>
        /// Counts the capture files written. It is raised before each write, so the first file is
        /// numbered 001.
        /// </summary>
        private int m_json_index;
        private string m_source_dir;
        /// <summary>
        /// Random folder name fixed once per engine instance, so the capture files of different
        /// instances land in separate folders under SimulatedData.
        /// </summary>
        private readonly string m_capture_root = Path.GetRandomFileName();

        /// <param name="py_server_created_callback">Optional callback to perform post-server creation / pre-server initialization set up.</param>
        public PyCBProEngine(string python_code_pathname, string py_library_module_name, Action py_server_created_callback) {
            // The given path is used as is and always counts as a Custom source.
            this.Source_Type = PyFreqPlannerCodeSource.Custom;
            m_source_dir = python_code_pathname;
            base.Initialize(python_code_pathname, py_server_created_callback);
        }

        public PyCBProEngine(PartFamilyID family_id, Action py_server_created_callback) {
            var service = PartFamilyServices.Service(family_id);
            string python_code_dir;

            //is this a custom source?
            if(PyCBProEngine.Custom_Source_Dir.ContainsKey(family_id) && !String.IsNullOrEmpty(PyCBProEngine.Custom_Source_Dir[family_id])) {
                python_code_dir = PyCBProEngine.Custom_Source_Dir[family_id];
                bool is_cbpro_copy;
                // A true entry in Custom_Source_Is_CBPro_Copy marks the folder as CustomCBProCopy;
                // a missing or false entry gives Custom.
                this.Source_Type = PyCBProEngine.Custom_Source_Is_CBPro_Copy.TryGetValue(family_id, out is_cbpro_copy) && is_cbpro_copy ? PyFreqPlannerCodeSource.CustomCBProCopy : PyFreqPlannerCodeSource.Custom;
            } else {
                // Stays empty when running from the repo, so only an installation passes a top
                // folder to the service.
                string python_code_top_dir = "";
                if( Assembly_Extensions.Is_Running_From_Repo) {
                    // Running from the repo selects the repo source type and leaves the top folder
                    // empty.
                    this.Source_Type = PyFreqPlannerCodeSource.SourceObfuscated;
                } else { 
                    this.Source_Type = PyFreqPlannerCodeSource.Installation;
                    // The install subfolder constant is appended to the entry assembly folder by
                    // plain string concatenation, then normalized into a full path.
                    python_code_top_dir = Path.GetFullPath(Assembly_Extensions.Entry_Assembly_Dir + ApplicationConstants.INSTALL_SUBDIR_PY);
                }
                // The part family service maps the source type and top folder to the actual
                // planner code folder.
                python_code_dir = service.Py_Planner_Code_Top_Dir(this.Source_Type, python_code_top_dir);
            }

            m_source_dir = python_code_dir;
            base.Initialize(python_code_dir, py_server_created_callback);
        }

        public PyFreqPlannerCodeSource Source_Type {
            get {
                return m_source_type;
            }
            private set {
                m_source_type = value;
            }
        }

        /// <summary>
        /// Raw planner API object of the singleton; Unavailable_Reason treats null here as the
        /// planner not being loaded.
        /// </summary>
        public object API {
            get {
                return CrossProcessSingletonInstance.PyAPI;
            }
        }

        /// <summary>
        /// Only builds the path; Write_Capture_File creates the folder when it is missing.
        /// </summary>
        private string Create_Simulated_Data_Dir {
            get {
                return @"c:\ValmeRixCBProPy\SimulatedData\" + m_capture_root;
            }
        }

        #region IPyCBProEngine Interface

        public void Set_Design(PyBank bank, PyCBProDictionary design_hash, bool sim=false) {
            var str_bank = PyDesignUtils.To_Planner_Arg(bank);
            // The bank and design are turned into strings now, so the delegate sends the design as
            // it was when Set_Design was called.
            var str_hash = design_hash.JSON;

            // The text formats the enum name and the bool: bank User with sim false gives
            // planner.set_design(User, False). The singleton gets the planner-arg form of the bank
            // instead.
            string py_code = String.Format("planner.set_design({0}, {1})", bank, sim);
            //LOG BEGIN
            Action func_obj = () => {
                CrossProcessSingletonInstance.Set_Design(str_bank, str_hash, sim);
            };
            base.Invoke_Py_Func(py_code, func_obj);
            //LOG END
        }

        public Com.ValmeRix.Timing.Device.Data.DesignCheckResult Check(bool ignore_incomplete_data_entry) {
            //LOG BEGIN
            var arg_hash = new PyCBProDictionary();
            // The planner receives the key spelled ignore_incomplete_data_entries in the JSON.
            arg_hash.Set("ignore_incomplete_data_entries", ignore_incomplete_data_entry);
            Func<string> func_obj = () => {
                // Unlike in Set_Design, the dictionary is serialized inside the delegate, when it
                // runs.
                return CrossProcessSingletonInstance.Check(arg_hash.JSON);
            };
            string py_code = String.Format("planner.check({0})", ignore_incomplete_data_entry);
            // The delegate's result comes back as object and is cast; a non-string result would
            // throw here.
            string check_results_string = (string)base.Invoke_Py_Func(py_code, func_obj);
            //LOG END

            //remake the issues list, in case we are reading from the capture
            var issues = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DesignCheckIssue>>(check_results_string);
            // issues is null when the planner returns the JSON literal null, and DesignCheckResult
            // receives it as is.
            return new DesignCheckResult(issues);
        }

        public PyCalcPlanResult Calc_Plan(PyVariableMap varmap, IDUTRegisterMap regmap, PyBank bank) {
            var str_bank = PyDesignUtils.To_Planner_Arg(bank);
            //LOG BEGIN
            Func<string> func_obj = () => {
                return CrossProcessSingletonInstance.Calc_Plan(str_bank);
            };
            // For bank User the text reads User = planner.calc_plan(), naming the result after the
            // bank.
            string py_code = String.Format("{0} = planner.calc_plan()", bank);
            try {
                var plan_results_string = (string)base.Invoke_Py_Func(py_code, func_obj);
                //LOG END
                var plan = new PyCalcPlanResult(varmap, regmap, plan_results_string);
                return plan;
            } catch (Exception ex) {
                throw ex;
            }
        }

        public void Clear_Plan(PyBank bank) {
            var str_bank = PyDesignUtils.To_Planner_Arg(bank);
            //LOG BEGIN
            Action func_obj = () => {
                CrossProcessSingletonInstance.Clear_Plan(str_bank);
            };
            // Mirrors the Calc_Plan text: for User it reads User.clear_plan().
            string py_code = String.Format("{0}.clear_plan()", bank);
            base.Invoke_Py_Func(py_code, func_obj);
            //LOG END
        }

        public void Set_Part_Metadata(PyCBProDictionary hash) {
            var str_hash = hash.JSON;
            //LOG BEGIN
            Action func_obj = () => {
                CrossProcessSingletonInstance.Set_Part_Metadata(str_hash);
            };
            // The metadata JSON goes only to the delegate; the text carries no arguments.
            string py_code = String.Format("planner.set_part_metadata()");
            base.Invoke_Py_Func(py_code, func_obj);
            //LOG END
        }

        public void Create_EVB_Boot_File(PyBank bank, string filename) {
            var str_bank = PyDesignUtils.To_Planner_Arg(bank);
            //LOG BEGIN
            Action func_obj = () => {
                CrossProcessSingletonInstance.Create_EVB_Boot_File(str_bank, filename);
            };
            string py_code = string.Format("planner.create_evb_boot_file({0})", bank);
            base.Invoke_Py_Func(py_code, func_obj);
            //LOG END
        }

        public void Create_PTE_Burn_File(PyBank bank, string filename) {
            var str_bank = PyDesignUtils.To_Planner_Arg(bank);
            //LOG BEGIN
            Action func_obj = () => {
                CrossProcessSingletonInstance.Create_PTE_Burn_File(str_bank, filename);
            };
            string py_code = String.Format("planner.create_pte_burn_file({0})", bank);
            base.Invoke_Py_Func(py_code, func_obj);
            //LOG END
        }

        public IList<byte> Create_EVB_Boot_File(PyBank bank_type) { 
            // The TempFileManager is disposed at the end of the using block, after the file has
            // been written and read.
            using (var tfm = new TempFileManager(false, false)) {
                string str_file_path = tfm.New_Type_Unique_Filename();
                this.Create_EVB_Boot_File(bank_type, str_file_path);
                // Unlike the PTE overload, the boot file is parsed by
                // PyDesignUtils.Parse_Boot_File instead of being returned as raw bytes.
                var tuple_bytes = PyDesignUtils.Parse_Boot_File(str_file_path);
                // An empty parse result is treated as a planner failure.
                if(tuple_bytes.Length == 0) {
                    throw new Exception(String.Format("CBPro failed to create bootable output for bank {0}", bank_type));
                }
                return tuple_bytes;
            }
        }

        public IList<byte> Create_PTE_Burn_File(PyBank bank_type) { 
            using (var tfm = new TempFileManager(false, false)) {
                string str_file_path = tfm.New_Type_Unique_Filename();
                this.Create_PTE_Burn_File(bank_type, str_file_path);
                // The burn file is returned byte for byte; an empty file throws below.
                byte[] bytes = File.ReadAllBytes(str_file_path);
                if(bytes.Length == 0) {
                    throw new Exception(String.Format("CBPro failed to create bootable output for bank {0}", bank_type));
                }
                return bytes;
            }
        }

        public void Create_RAM_File(PyCBProDictionary args, string filename) {
            //LOG BEGIN
            Action func_obj = () => {
                // args is serialized when the delegate runs, not when Create_RAM_File is called.
                CrossProcessSingletonInstance.Create_RAM_File(args.JSON, filename);
            }; 
            string py_code = string.Format("planner.create_ram_file()");
            base.Invoke_Py_Func(py_code, func_obj);
            //LOG END
        }

        public void Create_XLS_Summary(string plan_name_for_spreadsheet, PyBank bank, string filename) {
            //LOG BEGIN
            Action func_obj = () => {
                // The bank is converted inside the delegate, unlike the other methods that convert
                // it beforehand.
                CrossProcessSingletonInstance.Create_XLS_Summary(plan_name_for_spreadsheet, PyDesignUtils.To_Planner_Arg(bank), filename);
            };
            string py_code = String.Format("planner.create_xls_summary({0})", bank);
            base.Invoke_Py_Func(py_code, func_obj);
            //LOG END
        }

        #endregion

        /// <summary>
        /// Conditional DEBUG removes every call to this method from non-DEBUG builds. Even in DEBUG
        /// builds it writes only when Enable_Capture_In_Debug_Mode is set.
        /// </summary>
        [Conditional("DEBUG")]
        private void Write_Capture_File(string context, string result, string filecookie) {
            if(!PyCBProEngine.Enable_Capture_In_Debug_Mode) { return; }

            //all capture data is in py injection
            m_json_index++;

            //write a capture file
            var sim_data_dir = Create_Simulated_Data_Dir;
            // The per-instance folder is created on the first capture.
            if(!Directory.Exists(sim_data_dir)) { Directory.CreateDirectory(sim_data_dir); }
            // The third capture with context Check and cookie x.json gives
            // Injection_003_Check_x.json. The 000 format pads to three digits, so index 1000 gets
            // four.
            var capture_path = Create_Simulated_Data_Dir + @"\Injection_" + m_json_index.ToString("000") + "_" + context + "_" + filecookie;
            System.IO.File.WriteAllText(capture_path, result);
        }

        private string Get_Input_Vars() {
            return CrossProcessSingletonInstance.Get_Input_Vars();
        }

        /// <summary>
        /// Explicit implementation that parses the singleton's JSON into a PyVariableMap; the
        /// private Get_Input_Vars above returns the raw string.
        /// </summary>
        PyVariableMap IPyCBProEngine.Get_Input_Vars() {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PyVariableMap>(Get_Input_Vars());
        }

        /// <summary>
        /// Returns the same folder as the public Source_Dir, through the A.IPlannerSourceDir
        /// interface.
        /// </summary>
        string A.IPlannerSourceDir.Source_Dir {
            get {
                return m_source_dir;
            }
        }

        /// <summary>
        /// A server without the planner loaded can't plan, check or program: designs say so in
        /// their check.
        /// </summary>
        public bool Is_Configuration_Unavailable {
            get {
                // True exactly when Unavailable_Reason returns a message, which happens when PyAPI
                // is null.
                return Unavailable_Reason != null;
            }
        }

        public string Unavailable_Reason {
            get {
                // The message names the folder the engine was set up with; null means the planner
                // API object is present.
                return CrossProcessSingletonInstance.PyAPI == null ? "the Python frequency planner is not loaded from " + m_source_dir : null;
            }
        }

        /// <summary>The planner code folder this engine runs from.</summary>
        public string Source_Dir {
            get {
                return m_source_dir;
            }
        }

    }

    public static class PyCBProEngineExtensionMethods {
    
        /// <summary>
        /// Each config writes into the same vars dictionary, in enumeration order; an empty
        /// sequence leaves vars untouched.
        /// </summary>
        public static void Write(this IEnumerable<PyCBProEngine.IDefineConfig> configs, PyCBProDictionary vars) {
            foreach(var cfg in configs) { cfg.Write(vars); }
        }

    }

}
