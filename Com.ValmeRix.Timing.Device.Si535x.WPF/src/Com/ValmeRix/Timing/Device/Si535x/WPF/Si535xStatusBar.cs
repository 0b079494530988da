/*
 * Builds a status-bar line showing the board form factor after an "S/N (FF):" label.
 */
using System.Windows;

using Com.ValmeRix.Timing.Device.Si535x.Misc;


namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
    public static class Si535xStatusBar
    {
        public static string Board_Info(Si535xAPI api)
        {
            return "S/N (FF):" + api.Board_Form_Factor;
        }

    }
}
