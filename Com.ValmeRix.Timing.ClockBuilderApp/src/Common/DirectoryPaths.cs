using System.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// Folders the app reads from: the helper programs beside it and its embedded resources.
    /// </summary>
    public static class DirectoryPaths
    {
        /// <summary>
        /// Folder of the helper programs installed with the app (the flash utility, ...).
        /// </summary>
        public static string Apps_Dir
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(DirectoryPaths).Assembly.Location), "Apps"); }
        }

        /// <summary>
        /// Resource path of a file of the app's Resources folder, in the form UIUtils reads.
        /// </summary>
        public static string Make_Embedded_Resource_Path(string folder, string file)
        {
            return "Resources/" + folder + "/" + file;
        }
    }
}
