using System;

namespace Com.ValmeRix.Timing.Core
{
    /// <summary>The user's special folders.</summary>
    public static class EnvironmentUtil
    {
        public enum Folder_Type
        {
            Desktop = Environment.SpecialFolder.Desktop,
        }

        public static string Special_Folder(Folder_Type folder)
        {
            return Environment.GetFolderPath((Environment.SpecialFolder)folder);
        }
    }
}
