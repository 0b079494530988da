/*
 * Holds one persisted flag that suppresses the profile project import warning, stored through the
 * base class's GetValue and SetValue under the property's own name.
 */
using Com.ValmeRix.Timing.Misc.Pref;
using System;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
    [Serializable]    
    public class CBProMiscPrefs : Com.ValmeRix.Timing.Misc.NotifyPropertyChanged
    {
        public static string Dont_Show_Profile_Project_Import_Warning_Key;

        public CBProMiscPrefs()
        {
        }

        public bool Dont_Show_Profile_Project_Import_Warning {
            get { return GetValue<bool>(nameof(Dont_Show_Profile_Project_Import_Warning)); }
            set { SetValue(nameof(Dont_Show_Profile_Project_Import_Warning), value); }
        }

        /// <summary>
        /// Sets the flag to false through the property setter, so it is stored like any other
        /// assignment and the warning is no longer suppressed.
        /// </summary>
        public void Enable_Standard_Warnings()
        {
            this.Dont_Show_Profile_Project_Import_Warning = false;
        }
    }
}
