namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// The placeholders of the Si5341 inputs view's ZDB texts (not stated in the code: worded from their names).
    /// </summary>
    internal static class Si538xStringRepository
    {
        public const string kHelpTooltip_Add_To_ZDB_Tooltip = "ADD_TO_ZDB";
    }

    /// <summary>
    /// Help texts of the Si538x views (not stated in the code: blank).
    /// </summary>
    internal static class AboutString
    {
        public const string Install_Assistant_ZDB = "";
    }
}
