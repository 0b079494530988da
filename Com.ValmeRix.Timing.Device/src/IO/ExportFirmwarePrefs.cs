/*
 * Holds the firmware-export choices: project file, image format, export type and flash contents.
 * Each property reads its value through SLZ and writes it through TLZ under a string key from
 * LN.ZZ, and the constructor sets every property except Project_File.
 */
using A;
using System;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.IO
{
    [Serializable]
    public class ExportFirmwarePrefs : NotifyPropertyChanged
    {
        /// <summary>
        /// Defaults: both flash contents, boot-record type, Intel HEX format.
        /// </summary>
        public ExportFirmwarePrefs()
            : base()
        {
            Contents = FlashContents.Both;
            Type = FirmwareExportType.BootRecord;
            Format = FirmwareImage.Format.Nuvoton_Intel_HEX;
        }

        /// <summary>
        /// Built from the same LN.ZZ entry as the Project_File keys in ExportRegistersPrefs and
        /// ExportSettingsPrefs, so all three classes use one key name for the project file.
        /// </summary>
        public static readonly string Project_File_Key = LN.ZZ(16995);
        public string Project_File
        {
            get { return SLZ<string>(Project_File_Key); }
            set { bool ignore = this.TLZ(Project_File_Key, value); }
        }

        /// <summary>
        /// These static key fields are never assigned. The properties use their keys directly.
        /// </summary>
        public static string Format_Key;
        public FirmwareImage.Format Format
        {
            get { return SLZ<FirmwareImage.Format>(LN.ZZ(17978)); }
            set { TLZ(LN.ZZ(17978), value); }
        }

        public static string Type_Key;
        public FirmwareExportType Type
        {
            get { return SLZ<FirmwareExportType>(LN.ZZ(4242)); }
            set { this.TLZ(LN.ZZ(4242), value); }
        }

        public static string Contents_Key;

        public FlashContents Contents
        {
            get { return SLZ<FlashContents>(LN.ZZ(17991)); }
            set { bool ignore = this.TLZ(LN.ZZ(17991), value); }
        }
     }
}
