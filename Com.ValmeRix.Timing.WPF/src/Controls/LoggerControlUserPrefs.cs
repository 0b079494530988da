/*
 * Holds the logger control's auto-scroll preference in the key-based store it inherits, and sets
 * that preference to true on construction.
 */
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    public class LoggerControlUserPrefs : NotifyPropertyChanged
    {
        public LoggerControlUserPrefs()
        {
            Auto_Scroll_On_Add = true;
        }

        public static readonly string Auto_Scroll_On_Add_Key = "Auto_Scroll_On_Add";

        public bool Auto_Scroll_On_Add
        {
            get => Get<bool>(Auto_Scroll_On_Add_Key);
            set => Set(Auto_Scroll_On_Add_Key, value);
        }
    }
}
