/*
 * Picks the popup mode: transparent when Utils.Is_In_Visual_Stuido_IDE is false, opaque otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Core.Misc;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Popup Manager 
    /// </summary>
    public static class PopupManager
    {
        /// <summary>
        /// Opaque or Transparent Mode
        /// </summary>
        static public PopupMode Mode
        {
            get
            {
                // Computed again on every read, so the mode always follows the flag's current
                // value instead of a stored one.
                if ( Utils.Is_In_Visual_Stuido_IDE == false )
                    return PopupMode.TransparentPopup ;
                else
                    return PopupMode.OpaquePopup ;
            }
        }
    }
}
