using System;

namespace Com.ValmeRix.Timing.Device.Firmware
{
    /// <summary>
    /// Where the program runs from: the standard firmware images ship in a Firmware folder beside it.
    /// </summary>
    internal static class Application
    {
        /// <summary>
        /// The program's folder, ending in a directory separator so that a subfolder name can follow it.
        /// </summary>
        internal static string Current_Directory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }
    }
}
