using System;

namespace Com.ValmeRix.Timing.Device.Si5332
{
    /// <summary>
    /// Flag tests of the Si5332 pin controls.
    /// </summary>
    public static class Enum_Methods
    {
        /// <summary>True when every bit of flag is set in value (never for an empty flag).</summary>
        public static bool Is_Flag_Set<T>(T value, T flag) where T : struct, Enum
        {
            long f = Convert.ToInt64(flag);
            return f != 0 && (Convert.ToInt64(value) & f) == f;
        }
    }
}
