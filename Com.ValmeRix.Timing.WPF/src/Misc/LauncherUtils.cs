namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Opening links from the views: the export pages' name for UIUtils.Launch_URL.
    /// </summary>
    public static class LauncherUtils
    {
        /// <summary>Opens the link with its program; a failure shows the error dialog and gives false.</summary>
        public static bool Open_URL(string url)
        {
            return UIUtils.Launch_URL(url);
        }
    }
}
