using System;
using System.IO;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>Where the program runs, and its way out after a fatal error.</summary>
    public static class AppEnvironment
    {
        /// <summary>True when the program runs from a build inside a source checkout (a .git above it).</summary>
        public static bool Is_Running_From_Repo
        {
            get
            {
                for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, ".git")) || File.Exists(Path.Combine(dir.FullName, ".git")))
                        return true;
                return false;
            }
        }

        /// <summary>Ends the process at once, with a failure exit code.</summary>
        public static void Exit()
        {
            Environment.Exit(1);
        }
    }
}
