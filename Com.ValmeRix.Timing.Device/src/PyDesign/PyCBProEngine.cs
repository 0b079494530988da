using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Misc;
using Newtonsoft.Json.Linq;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    /// <summary>
    /// Static configuration shared process-wide. Changes to these dictionaries affect every design
    /// that reads them.
    /// </summary>
    public static class PyCBProEngine
    {
        /// <summary>
        /// Single device designs: Determines if variables containing register writes and other variables used when calculating these register values are
        /// captured from a run of c:PyCalcPlanSettingsInSyncCalculator.
        /// item:CalcPlanInputs
        /// item:CalcPlanSettings
        /// </summary>
        public static bool Enable_Capture_In_Debug_Mode = true;

        /// <summary>
        /// The Python source folder to use if the default source folder is not to be used.
        /// Each key will be one of the values in the c:PartFamilyID enum
        /// </summary>
        public static Dictionary<PartFamilyID, String> Custom_Source_Dir = new Dictionary<PartFamilyID, String>();

        /// <summary>
        /// Used with c:PyCBProEngine.Custom_Source_Dir
        /// </summary>
        public static Dictionary<PartFamilyID, bool> Custom_Source_Is_CBPro_Copy = new Dictionary<PartFamilyID, Boolean>();

        /// <summary>
        /// Sets the source folder for all of the families.
        /// By default, each family will have a different source folder set. 
        /// </summary>
        public static void Set_Source_Folder_For_All_Families(string folder)
        {
            // Overwrites any per-family folder set earlier, and marks every family's folder as not
            // a CBPro copy.
            foreach (var f in A.IBL.WF<PartFamilyID>())
            {
                Custom_Source_Dir[f] = folder;
                Custom_Source_Is_CBPro_Copy[f] = false;
            }
        }

        public interface IDefineConfig
        {
            /// <summary>
            /// Writes the defines and these are to be used by c:PyPlanSettingsCalculator*.
            /// </summary>
            void Write(PyCBProDictionary vars);
        }

        /// <summary>
        /// Options to use when exporting inputs from a c:ISingleDeviceDesignWithPlan
        /// opt:CalcPlan:ci:PyCBProEngine.ExportType.CSV
        /// </summary>
        public class ExportOptions
        {
            /// <summary>
            /// opt:CalcPlan:vl:PyCBProEngine.ExportType.TextFormatted
            /// </summary>
            public Com.ValmeRix.Timing.Device.IO.DeviceTarget Target;

            public ExportType Type;
        }

        /// <summary>
        /// Determines the format to export inputs when exporting inputs to send to cb python using c:Com.ValmeRix.Timing.Device.PyDesign.ISinglePartExportDesignWithPlan
        /// item:CalcPlanInputs
        /// </summary>
        public enum ExportType
        {
            /// <summary>
            /// Exports to the state used by the callback python currently set up to make use of the python's emulate_write_design and show_settings calls by calling either
            /// c:PyCBProEngine.SinglePartValidateCommand or p:Com.ValmeRix.Timing.Device.Si55xx.PyDesign.ObjectModel.PyCalcPlanSettingsInSyncCalculator.em:Export_Variable_State .  For register changes to new manual designs, this is preferred.
            /// </summary>
            TextFormatted,

            /// <summary>
            /// For non-manual designs that use the distributor to modify register settings, this works better than text formatted.
            /// </summary>
            CSV,

            /// <summary>
            /// Every user variable with its state (classification, design entry, last used value) as an
            /// HTML table, as the Python debug window shows the design's inputs.
            /// </summary>
            All_Variables,
        }

        /// <summary>
        /// Expected shapes of a JSON value when a value read from Python output is interpreted.
        /// </summary>
        public enum ExpectedJSONType
        {
            String,
            Numeric,
            Fraction,
            Hash,
            Boolean
        }
    }
}
