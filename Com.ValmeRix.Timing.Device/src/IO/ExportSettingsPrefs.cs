/*
 * Preferences for exporting a timing configuration, stored in the NotifyPropertyChanged key store
 * under static keys. The constructor sets these defaults: header on, mode
 * AllNonSpecialUserRegisters and the pre-production baseline patch off. Project_File has no
 * default set here.
 */
using A;
using System;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// The preferences for exporting a timing configuration as a CSV.
    /// </summary>
    [Serializable]
    public class ExportSettingsPrefs : NotifyPropertyChanged, IExportDeviceTargetPrefs
    {
        public ExportSettingsPrefs()
            : base()
        {
            Include_Header = true;
            Mode = ExportRegistersModeID.AllNonSpecialUserRegisters;
            Include_Pre_Production_Baseline_Patch = false;
        }


        public static readonly string Include_Header_Key = LN.ZZ(17821);

        public bool Include_Header
        {
            get { return SLZ<bool>(Include_Header_Key); }
            set { bool ignore = this.TLZ(Include_Header_Key, value); }
        }

        public static readonly string Mode_Key = LN.ZZ(17741);

        public ExportRegistersModeID Mode
        {
            get { return SLZ<ExportRegistersModeID>(Mode_Key); }
            // Unlike Include_Header's setter, the result of TLZ is dropped without assigning it;
            // the stored value is the same either way.
            set { this.TLZ(Mode_Key, value); }
        }

        public static readonly string Project_File_Key = LN.ZZ(16995);
        public string Project_File
        {
            get { return SLZ<string>(Project_File_Key); }
            set { bool ignore = this.TLZ(Project_File_Key, value); }
        }

        public static readonly string Include_Pre_Production_Baseline_Patch_Key = LN.ZZ(17903);

        public bool Include_Pre_Production_Baseline_Patch
        {
            get { return SLZ<bool>(Include_Pre_Production_Baseline_Patch_Key); }
            set { this.TLZ(Include_Pre_Production_Baseline_Patch_Key, value); }
        }
    } 
}
