/*
 * Serializable preference for a custom Python source, made up of an enable flag and a folder. Both
 * are read and written through the base class's config getters and setters under fixed literal
 * keys.
 */
namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
    using System;
    using Com.ValmeRix.Timing.Misc;

    [Serializable]
    public class PythonCustomSourcePref : NotifyPropertyChanged
    {
        public static string Enable_Key;

        public static string Folder_Key;

        public bool Enable
        {
            get { return Get_Config<bool>("Py_Src_Enable"); }
            set { Set_Config("Py_Src_Enable", value); }
        }

        public string Folder
        {
            get { return Get_Config<string>("Py_Src_Folder"); }
            set { Set_Config("Py_Src_Folder", value); }
        }

        /// <summary>The folder (Folder) under the name the app's preference control binds.</summary>
        public string Path
        {
            get { return Folder; }
            set { Folder = value; }
        }

        public override string ToString()
        {
            // Reports only the enable state, never the folder.
            if (Enable == false) return "Disabled";

            return "Enabled";
        }
    }
}
