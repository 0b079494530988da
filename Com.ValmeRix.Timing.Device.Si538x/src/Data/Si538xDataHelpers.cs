using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>Errors the design and firmware settings catch and carry on from: written to the log.</summary>
    internal static class ErrorLog
    {
        public static void Log_Exception(Exception ex, string message) { Com.ValmeRix.Timing.Misc.Log.Error(ex, "{0}", message); }

        public static void Log(Exception ex, string message) { Log_Exception(ex, message); }
    }

    /// <summary>The range of a signed field of a number of bits (the phase delay's limits).</summary>
    internal static class BitRange
    {
        public static long Max_Signed(int bits) { return (1L << (bits - 1)) - 1; }

        public static long Min_Signed(int bits) { return -(1L << (bits - 1)); }
    }
}
