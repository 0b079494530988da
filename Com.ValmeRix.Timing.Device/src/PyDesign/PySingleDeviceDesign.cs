/*
 * Declares a single-device design backed by the Py engine. It holds the variable map and
 * overrides, flags when the variables are stale, and recomputes the plan on request. It exports
 * variables, hashes, debug folders or ZIPs, boot, burn and RAM programming files, and spreadsheet
 * summaries. A static class holds two settings shared by the process.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Reflection.Emit;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    /// <summary>
    /// These fields are static, so each value is shared process-wide rather than held per design.
    /// </summary>
    public static class PySingleDeviceDesignWithPlan
    {
        public static string Py_Overrides_Key;
        public static bool Disable_Compute_Freq_Plan_If_Py_Vars_Out_Of_Date;
    }

    public interface IPySingleDeviceDesignWithPlan
        : ISingleDeviceDesignWithPlan, ISingleDeviceDesign
    {
        IPyCBProEngine Py { get; }
        
        /// <summary>
        /// This is the definitive list (no pun intended) of all active variables, including initial values.
        /// </summary>        
        PyVariableMap Py_Var_Map { get; }
        PyOverrideList Py_Overrides { get; set; }
        /// <summary>
        /// Hides the base Plan with the Py-specific plan type, so callers reach Py results without
        /// casting.
        /// </summary>
        new IPyFreqPlan Plan { get; }
        void Write_User(PyCBProDictionary variables);        
        string Export_Variables_Dump(PyCBProEngine.ExportOptions opts);
        PyCBProDictionary Export_Variables();
        /// <summary>
        /// This is a settable flag, paired with Compute_Freq_Plan_If_Py_Vars_Out_Of_Date below.
        /// </summary>
        bool Py_Vars_Out_Of_Date { get; set; }
        void Compute_Freq_Plan_If_Py_Vars_Out_Of_Date();
        PyCBProDictionary Create_Design_Hash(PyBank type);

        /// <summary>
        /// This is a JsonObject, and suitable for export as JSON as it contains both settings, limits, and info as FractionHash forms.
        /// </summary>
        PyCBProDictionary Create_Part_Metadata_Hash();
        /// <summary>
        /// Both debug exports share the same defaults: force_plan_calc is true and
        /// WriteOnlyFactoryRecords is false.
        /// </summary>
        A.MultiLineText Export_Debug_To_Folder(string folder_path, bool force_plan_calc = true, bool WriteOnlyFactoryRecords = false);
        A.MultiLineText Export_Debug_To_ZIP(string zip_pathname, bool force_plan_calc = true, bool WriteOnlyFactoryRecords = false);
        /// <summary>
        /// Boot and burn exports return IPyProgrammingData, which callers then write to disk
        /// through Save_All.
        /// </summary>
        IPyProgrammingData Export_Bootfiles(bool include_factory_only);
        IPyProgrammingData Export_Burnfiles(bool include_factory_only);
        void Export_RAM_Files(PyRAMFileType file_type, string out_folder, string firmware_hex_filename = "");
        IEnumerable<PyRAMFileInfo> Supported_RAM_Files();
        void Export_XLS_Plan_Summary(PyBank bank, string filename, string plan_name_for_spreadsheet = "");
        A.SiTable Export_Variable_State();
    }
}
