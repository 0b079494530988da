using System.Diagnostics;
using System.IO;

namespace Com.ValmeRix.Timing.Misc
{
    public static class ValidateFilesystem
    {
        /// <summary>Throws when the path has a character the file system does not allow.</summary>
        public static void FilenameValid(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                throw new IOException("The path is empty.");
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || Path.GetFileName(path).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new IOException("The path '" + path + "' is not a valid file name.");
        }
    }

    public static class ProcessHelpers
    {
        /// <summary>Shows the folder in the Windows Explorer.</summary>
        public static void Open_Explorer(string folder)
        {
            Process.Start("explorer.exe", "\"" + folder + "\"");
        }
    }
}
