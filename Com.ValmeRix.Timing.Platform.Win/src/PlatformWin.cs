using System;

namespace Com.ValmeRix.Timing.Platform.Win
{
    /// <summary>The platform the program runs on, as the app's Python folder preference checks it.</summary>
    public static class PlatformWin
    {
        /// <summary>Whether the program runs on Windows (a Windows NT platform).</summary>
        public static bool Is_Platform_Windows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }
    }
}
