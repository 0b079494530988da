using System;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>The general helpers the device windows call as GeneralUtils: an exception's text, opening a file.</summary>
    public static class GeneralUtils
    {
        public static string Exception_Text(Exception ex) { return XUtils.Exception_Text(ex); }

        public static void Open_File(string path) { MiscUtils.Open_File(path); }
    }
}
