using System;
using Com.ValmeRix.Timing.Core;

namespace BSL.Tools
{
    /// <summary>Bit helpers of the bit editor: its value is a ushort, held in bytes little endian.</summary>
    public static class BitMath
    {
        /// <summary>2 to the power n, as T.</summary>
        public static T A_Power_N<T>(int n)
        {
            return (T)Convert.ChangeType(1UL << n, typeof(T));
        }

        public static bool BitIsSet(uint value, int n)
        {
            return ((value >> n) & 1) != 0;
        }

        public static byte[] A_To_Bytes(ushort value)
        {
            return ((ulong)value).To_Bytes(2);
        }

        public static ushort A_From_Bytes(byte[] bytes)
        {
            return checked((ushort)bytes.ToDouble());
        }
    }
}
