using System.Diagnostics;
using System.IO;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// Starts the helper programs installed with the app.
    /// </summary>
    public static class ExternalProgram
    {
        /// <summary>
        /// True when the app runs from a build folder of the source tree rather than an install.
        /// </summary>
        public static bool Is_Running_From_Repo
        {
            get { return A.GeneralUtils.Is_Running_From_Repo; }
        }

        /// <summary>
        /// Starts the program without a console window; a missing file throws.
        /// </summary>
        public static Process Start_Hidden_Program(string exe_file, string arguments = "")
        {
            if (!File.Exists(exe_file))
                throw new FileNotFoundException("Program not found.", exe_file);
            var info = new ProcessStartInfo(exe_file, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                WorkingDirectory = Path.GetDirectoryName(exe_file),
            };
            return Process.Start(info);
        }
    }
}
