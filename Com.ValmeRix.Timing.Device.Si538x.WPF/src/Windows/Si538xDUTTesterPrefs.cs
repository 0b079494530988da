/*
 * Holds the DUT tester window's settings as bindable properties. Each property is read and written
 * through the inherited GetProperty/SetProperty helpers rather than its own backing field. The
 * class is marked serializable and carries XML serialization attributes, and the dump-file path is
 * excluded from XML output, so it is not saved with the other settings.
 */
using Com.ValmeRix.Timing.Misc;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
    [Serializable]
    public class Si538xDUTTesterPrefs : NotifyPropertyChanged
    {
        public static string Source_Key;
        public static string DUT_Dump_File_Key;
        public static string Compare_To_NVM_File_Key;
        public static string NVM_File_Key;
        public static string Dest_Directory_Key;

        /// <summary>
        /// Gives a fresh instance defaults of comparison off and a non-null, empty NVM path; the
        /// other properties start with whatever the base class returns for values never set.
        /// </summary>
        public Si538xDUTTesterPrefs()
            : base()
        {
            this.Compare_To_NVM_File = false;
            this.NVM_File = string.Empty;
        }

        public Device.Si538x.Misc.Si538xDUTAnalyzer.DUTSourceMode Source_Mode
        {
            get
            {
                return GetProperty<Device.Si538x.Misc.Si538xDUTAnalyzer.DUTSourceMode>( "" );
            }

            set
            {
                SetProperty( "", value );
            }
        }

        /// <summary>
        /// Skipped by XmlSerializer, so an instance read back from XML does not get this path
        /// restored.
        /// </summary>
        [XmlIgnore]
        public string DUT_Dump_File
        {
            get
            {
                return GetProperty<string>( "" );
            }

            set
            {
                SetProperty( "", value );
            }
        }

        public bool Compare_To_NVM_File
        {
            get
            {
                return GetProperty<bool>( "" );
            }

            set
            {
                SetProperty( "", value );
            }
        }

        public string NVM_File
        {
            get
            {
                return GetProperty<string>( "" );
            }

            set
            {
                bool changed = SetProperty( "", value );
            }
        }

        public string Dest_Directory
        {
            get
            {
                return GetProperty<string>( "" );
            }

            set
            {
                bool changed = SetProperty( "", value );
            }
        }
    }
}
