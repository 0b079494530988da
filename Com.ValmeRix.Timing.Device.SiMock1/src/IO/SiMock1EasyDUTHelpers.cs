using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
    /// <summary>
    /// The largest value a field of so many bits holds (SiMock1EasyDUT's divider scaling).
    /// </summary>
    internal static class BitHelper
    {
        public static ulong Max_Value(int num_bits)
        {
            return num_bits >= 64 ? ulong.MaxValue : (1UL << num_bits) - 1;
        }
    }

    /// <summary>
    /// SiMock1EasyDUT's errors: a formatted message.
    /// </summary>
    internal static class ErrorHelper
    {
        public static void Throw(string format, params object[] args)
        {
            throw new FormattedException(format, args);
        }
    }
}
