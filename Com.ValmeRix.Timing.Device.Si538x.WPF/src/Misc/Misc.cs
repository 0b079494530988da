using System.Diagnostics;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Misc
{
    /// <summary>
    /// The Si538x windows' file helpers (Misc.Misc from the Windows namespace).
    /// </summary>
    public static class Misc
    {
        /// <summary>Opens the file with the program the system gives its kind.</summary>
        public static void FileVia(string path)
        {
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
