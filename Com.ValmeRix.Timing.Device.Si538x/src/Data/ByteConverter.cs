using System;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>
    /// The bytes of a 16-bit flash address, low byte first ([0] low, [1] high), as the firmware
    /// helpers lay them out (Si5388 writes [1] then [0], Si5383 the other order).
    /// </summary>
    internal static class ByteConverter
    {
        public static byte[] To_Bytes(ushort value)
        {
            return new byte[] { (byte)(value & 0xFF), (byte)(value >> 8) };
        }
    }
}
