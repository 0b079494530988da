using Com.ValmeRix.Timing.Device.Si5332.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    /// <summary>
    /// The Si5332 tools' name for the family's UI service (Si5332UI.Service), which holds the
    /// family's preferences.
    /// </summary>
    public static class Si5332GUIApp
    {
        public static Si5332UIService API
        {
            get { return Si5332UI.Service; }
        }
    }
}
