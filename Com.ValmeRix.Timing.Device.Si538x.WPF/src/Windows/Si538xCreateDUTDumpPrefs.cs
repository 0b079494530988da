/*
 * Serializable preferences for creating a DUT dump, holding the non-volatile read mode under a
 * string key through the change-notifying Get/Set of the base class.
 */
using System;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.IO;
using Com.ValmeRix.Timing.Device.Si538x.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
    [Serializable]
    public class Si538xCreateDUTDumpPrefs : NotifyPropertyChanged
    {
        public Si538xCreateDUTDumpPrefs ()
            : base()
        {
            // New instances start out reading all NVM banks.
            this.NVM_Mode = Si538xDUTDump.NonVolatileReadMode.AllBanks;
        }

        public static readonly string NVM_Mode_Key = "NVM_MODE";
        public Si538xDUTDump.NonVolatileReadMode NVM_Mode
        {
            get
            {
                return Get<Si538xDUTDump.NonVolatileReadMode>( NVM_Mode_Key );
            }
            set
            {
                Set( NVM_Mode_Key, value );
            }
        }
    }
}
