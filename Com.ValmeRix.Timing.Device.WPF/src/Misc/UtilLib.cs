using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>
    /// The part wizard's name for the window-title helper: the code states nothing of a time estimate
    /// in the title, so the title is the application's form title for the design's name.
    /// </summary>
    public static class UtilLib
    {
        public static string File_Title_With_Friendly_Time_Estimate(string title)
        {
            return SiApp.Engine.Form_Title(title);
        }
    }
}
