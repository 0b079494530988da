namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>The folder helpers the reports call as FilesystemUtils.</summary>
    public static class FilesystemUtils
    {
        /// <summary>Makes a new, randomly named folder under the user's temp folder and returns its path (A.VB.E); the caller removes it.</summary>
        public static string Get_Temporary_Directory() { return A.VB.E(); }
    }
}
