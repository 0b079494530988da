/*
 * Holds the register-map export choices: export mode, header, config-load writes, pre-production
 * baseline patch and project file. Each property reads through SLZ and writes through TLZ with a
 * key built from LN.ZZ. Filename_Extension is not stored and is worked out from Mode on each read.
 * The constructor sets the three flags but leaves Mode and Project_File unset, so Mode holds
 * whatever SLZ returns for a key that was never written.
 */
using A;
using System;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// The preferences for exportin a registermap as CSV or C Code.
    /// </summary>
    [Serializable]
    public class ExportRegistersPrefs : NotifyPropertyChanged, IExportDeviceTargetPrefs
    {
        public ExportRegistersPrefs()
            : base()
        {
            Include_Header = true;
            Include_Config_Load_Writes = true;
            Include_Pre_Production_Baseline_Patch = false;
        }


        /// <summary>
        /// Uses the same LN.ZZ entry as ExportSettingsPrefs.Mode_Key, but there the stored value is
        /// typed as ExportRegistersModeID instead of ExportRegistersMode.
        /// </summary>
        public ExportRegistersMode Mode
        {
            get { return SLZ<ExportRegistersMode>(LN.ZZ(17741)); }
            set { this.TLZ(LN.ZZ(17741), value); }
        }

        /// <summary>
        /// NVM_Export shares the CSV extension. Any other mode throws.
        /// </summary>
        public string Filename_Extension
        {
            get 
            {
                switch (Mode)
                {
                    case ExportRegistersMode.CCode:
                        return LN.ZZ(17750);
                    case ExportRegistersMode.CSV:
                    case ExportRegistersMode.NVM_Export:
                        return LN.ZZ(17753);
                    default:
                        throw new Exception(LN.ZZ(17760));
                }
            }
        }

        /// <summary>
        /// Built from the same LN.ZZ entry as ExportSettingsPrefs.Include_Header_Key, so both
        /// classes store the header flag under one key name.
        /// </summary>
        public static readonly string Include_Header_Key = LN.ZZ(17821);

        public bool Include_Header
        {
            get { return SLZ<bool>(Include_Header_Key); }
            set { this.TLZ(Include_Header_Key, value); }
        }

        public static readonly string Include_Config_Load_Writes_Key = LN.ZZ(17850);
       
        public bool Include_Config_Load_Writes
        {
            get { return SLZ<bool>(Include_Config_Load_Writes_Key); }
            set { bool ignore = this.TLZ(Include_Config_Load_Writes_Key, value); }
        }

        public static readonly string Project_File_Key = LN.ZZ(16995);
        public string Project_File
        {
            get { return SLZ<string>(Project_File_Key); }
            set { bool ignore = this.TLZ(Project_File_Key, value); }
        }

        /// <summary>
        /// Built from the same LN.ZZ entry as the pre-production patch key in ExportSettingsPrefs.
        /// </summary>
        public static readonly string Include_Pre_Production_Baseline_Patch_Key = LN.ZZ(17903);

        /// <summary>
        /// Never assigned, so it stays null. The Mode property uses its key directly.
        /// </summary>
        public static string Mode_Key;

        public bool Include_Pre_Production_Baseline_Patch
        {
            get { return SLZ<bool>(Include_Pre_Production_Baseline_Patch_Key); }
            set { this.TLZ(Include_Pre_Production_Baseline_Patch_Key, value); }
        }

    }
}
