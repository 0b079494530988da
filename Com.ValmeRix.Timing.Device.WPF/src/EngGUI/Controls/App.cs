using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    /// <summary>The EVB controls' names for the units of their number editors.</summary>
    public static class App
    {
        public static class Unit_ID
        {
            public const UnitUtils.UnitID Frequency = UnitUtils.UnitID.Hertz;
        }
    }
}
