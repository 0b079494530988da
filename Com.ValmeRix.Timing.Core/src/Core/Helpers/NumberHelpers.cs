using System;

namespace Com.ValmeRix.Timing.Core.Helpers
{
    public static class DoubleHelpers
    {
        /// <summary>The value rounded to the given number of decimal places.</summary>
        public static double AsRounded(this double value, int decimal_places)
        {
            return Utilities.Round(value, decimal_places);
        }
    }

    public static class ExceptionHelpers
    {
        /// <summary>The messages of the exception and its inner exceptions.</summary>
        public static string Get_ExMsg(this Exception ex)
        {
            return ex.Full_Message();
        }
    }

    /// <summary>The program's log (Com.ValmeRix.Timing.Misc.Log) under the UI's event names.</summary>
    public class Logs : Com.ValmeRix.Timing.Misc.Log
    {
        public static void Log_Info_Event(string format, params object[] args) { Info(format, args); }
    }
}
