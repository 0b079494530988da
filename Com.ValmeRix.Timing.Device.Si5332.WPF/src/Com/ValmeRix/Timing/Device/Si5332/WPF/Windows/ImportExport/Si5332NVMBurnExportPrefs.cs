using Com.ValmeRix.Timing.Misc;
using System;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Windows.ImportExport
{
    /// <summary>
    /// Saved settings of the export window's NVM burn tab (Si5332UIPrefs.NVM_Export_Window): the
    /// file the tab last wrote.
    /// </summary>
    [Serializable()]
    public class Si5332NVMBurnExportPrefs
        : NotifyPropertyChanged
    {
        public Si5332NVMBurnExportPrefs()
        {
        }

        public static readonly string OUTPUT_FILE = nameof(Output_File);
        public string Output_File
        {
            get { return this.Get<String>(OUTPUT_FILE); }
            set { this.Set_Setting(OUTPUT_FILE, value); }
        }
    }
}
