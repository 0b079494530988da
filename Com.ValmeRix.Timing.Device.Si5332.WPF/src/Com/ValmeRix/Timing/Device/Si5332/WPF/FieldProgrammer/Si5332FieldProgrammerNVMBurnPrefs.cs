/*
 * Serializable preferences for a field programmer NVM burn, holding a single project file setting
 * stored through the base class's keyed Get and Set_Setting.
 */
using Com.ValmeRix.Timing.Misc;
using System;


namespace Com.ValmeRix.Timing.Device.Si5332.WPF.FieldProgrammer
{

    [Serializable()]
    public class Si5332FieldProgrammerNVMBurnPrefs
        : NotifyPropertyChanged
    {

        public Si5332FieldProgrammerNVMBurnPrefs()
        {

        }



        /// <summary>
        /// The setting key is the property's own name, "Project_File".
        /// </summary>
        public static readonly string PROJECT_FILE                                                  = nameof(Project_File);
        public string Project_File
        {
            get { return this.Get<String>(            PROJECT_FILE); }
            set { this.Set_Setting(  PROJECT_FILE, value); }
        }






    }



}
