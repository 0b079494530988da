using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>
    /// The export window's name for opening a written file or folder with the shell.
    /// </summary>
    public static class OS
    {
        public static void Shell_Open(string path)
        {
            ProcessUtilities.Start_Process(path);
        }
    }
}
