/*
 * Exposes a Python-side design engine through a cross-process singleton. Each public method wraps
 * one call on the dynamically typed PyAPI object in a lambda that logs what it is doing. It then
 * hands that lambda, with a label, to the inherited DRun. A derived class must assign PyAPI before
 * any of these methods run, since every call binds against it at runtime.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.PyDesign {
    public abstract class PyCBProEngineCrossProcessSingleton<TChild> : CrossProcessSingleton<TChild> where TChild : MarshalByRefObject, new() {
        public PyCBProEngineCrossProcessSingleton() : base() { }

        /// <summary>
        /// Held as dynamic, so member names such as set_design are resolved only when called; a
        /// misspelled name or a wrong argument count surfaces as a runtime binder exception, not a
        /// compile error.
        /// </summary>
        private dynamic PyAPI_;
        public dynamic PyAPI {
            get { return PyAPI_; }
            protected set { PyAPI_ = value; }
        }

        public void Set_Design(string plan_type, string json, bool sim) {
            DRun("Set_Design",
                () => {
                    Logger.Info(string.Format("Setting design to {0} - simulate {1}",plan_type,sim));
                    PyAPI.set_design(plan_type, json, sim);
                }
            );
        }
        public string Check(string json) {
            // The dynamic result is converted to string when returned; if the Python call yields
            // something not convertible to string, that conversion throws at runtime.
            dynamic ret = DRun("Check", ()=>{ Logger.Info("Validating"); return PyAPI.check(json); });
            return ret;
        }
        public string Calc_Plan(string plan_type) {
            dynamic ret = DRun("Calc_Plan", ()=>{ Logger.Info(string.Format("Running plan:{0}",plan_type)); return PyAPI.calc_plan(plan_type); });
            return ret;
        }
        public void Clear_Plan(string plan_type) {
            DRun("Clear_Plan",
                () => {
                    Logger.Info(string.Format("Clearing Plan: {0}",plan_type));
                    PyAPI.clear_plan(plan_type);
                }
            );
        }
        public void Set_Part_Metadata(string json){
            DRun("Set_Part_Metadata",
                () => {
                    Logger.Info("Set_Part_Metadata");
                    PyAPI.set_part_metadata(json);
                }
            );
        }
        public void Create_EVB_Boot_File(string plan_type,string filename) {
            // Unlike the earlier methods, the DRun label includes the plan type, so plan type A
            // gives the label "Create_EVB_Boot_File: A", while the logged text stays fixed.
            DRun(string.Format("Create_EVB_Boot_File: {0}",plan_type),
                () => {
                    Logger.Info("Create_EVB_Boot_File");
                    PyAPI.create_evb_boot_file(plan_type,filename);
                }
            );
        }
        public void Create_PTE_Burn_File(string plan_type,string filename) {
            DRun(string.Format("Create_PTE_Burn_File: {0}",plan_type),
                () => {
                    Logger.Info("Create_PTE_Burn_File");
                    PyAPI.create_pte_burn_file(plan_type,filename);
                }
            );
        }
        public string Get_Input_Vars(){
            dynamic ret = DRun("Get_Input_Vars",
                () => {
                    Logger.Info("Get_Input_Vars");
                    // ret1 stays dynamic, so the lambda passes back whatever the Python side
                    // produced; conversion to string happens only at this method's return.
                    dynamic ret1 = PyAPI.get_input_vars();
                    return ret1;
                }
            );
            return ret;
        }
        public void Create_RAM_File(string file_type,string out_folder) {
            DRun(string.Format("Create_RAM_File: {0}",file_type),
                () => {
                    Logger.Info("Create_RAM_File");
                    PyAPI.create_ram_file(file_type,out_folder);
                }
            );
        }
        public void Create_XLS_Summary(string plan_name, string plan_type,string filename) {
            // plan_name reaches the Python call but not the DRun label, which carries only
            // plan_type.
            DRun(string.Format("Create_XLS_Summary: {0}",plan_type),
                () => {
                    Logger.Info("Create_XLS_Summary");
                    PyAPI.create_xls_summary(plan_name, plan_type, filename);
                }
            );
        }

    }
}
