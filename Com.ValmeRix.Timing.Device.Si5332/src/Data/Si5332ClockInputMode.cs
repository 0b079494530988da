using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// The input modes under the name the output input selection compares an input's mode with:
    /// an input's mode is its ClockConfigMode.
    /// </summary>
    public static class Si5332ClockInputMode
    {
        public const ClockConfigMode Disabled = ClockConfigMode.Disabled;
    }
}
