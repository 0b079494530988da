/*
 * Static helpers for field programmer windows: two set a status TextBlock's text and colour, and
 * one warns that a socketed board is wired to the programmer. The status helpers write the label
 * and a black or red brush straight onto the given TextBlock. The dialog helper blocks until the
 * user chooses, then returns that choice as a bool.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer
{
    public static class FieldProgrammerUIUtils
    {
        /// <summary>The text a status shows when there is nothing to show (the Si538x burn tool's name).</summary>
        public const string NotAvailable = "N/A";

        /// <summary>
        /// Red marks a failed status. Each call creates a new brush instead of sharing one.
        /// </summary>
        public static void Set_Status_Text (TextBlock tb, string label, bool ok)
        {
            tb.Text = label;
            // "N/A" is never shown in red, even when ok is false.
            tb.Foreground =  ok || label == "N/A" ? new SolidColorBrush(Colors.Black) : new SolidColorBrush(Colors.Red);
        }

        public static void Clear_Status_Text (TextBlock tb)
        {
            // Resets to the neutral placeholder, which is what Set_Status_Text shows for "N/A"
            // whatever the ok value.
            tb.Text = "N/A";
            tb.Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <returns>True when the user chose Continue, false on Cancel.</returns>
        public static bool Show_Socket_Connected_In_Wire_Mode_Message ()
        {
            var result = MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OKCancel, DialogPictureID.Warning,
                                                      "The socketed board is connected to this field programmer via a wire." 
                                                      + System.Environment.NewLine
                                                      + System.Environment.NewLine
                                                      + "This mode is intended to be used to communicate with a single board using a wire, not, with a socketed board."
                                                      + System.Environment.NewLine
                                                      + System.Environment.NewLine
                                                      + "It is best to disconnect the wire from the socketed board. Continue?",
                                                      "Continue"
                                                      );
            // Any result other than OK counts as Cancel and returns false.
            return result == MessageWindow.ResultID.OK;
        }

    }
}
