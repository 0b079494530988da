/*
 * Holds one serializable preference, the Dump_File path, stored through the NotifyPropertyChanged
 * base's Get/Set under Dump_File_Key, so subscribers to PropertyChanged hear each change.
 */
using System;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer;
using Com.ValmeRix.Timing.Device.IO;
using static Com.ValmeRix.Timing.Device.IO.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Logging;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Misc;
using WpfPageTransitions;
using NotifyPropertyChanged = Com.ValmeRix.Timing.Misc.NotifyPropertyChanged;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
    [Serializable]
    public class Si538xCreateDUTDumpReportPrefs : NotifyPropertyChanged
    {
        #region Constructors
        /// <summary>
        /// Sets no default, so Dump_File starts as whatever Get returns for a key that has never
        /// been set.
        /// </summary>
        public Si538xCreateDUTDumpReportPrefs()
        {
        }
        #endregion

        #region Properties
        public String Dump_File { get {return Get<String>(Dump_File_Key);} set { Set(Dump_File_Key, value); } }
        #endregion

        #region Data
        /// <summary>
        /// The string Dump_File passes to Get and Set; it must stay paired with that property.
        /// </summary>
        public static String Dump_File_Key = F.N(()=>default(Si538xCreateDUTDumpReportPrefs).Dump_File);
        #endregion
    }
}
