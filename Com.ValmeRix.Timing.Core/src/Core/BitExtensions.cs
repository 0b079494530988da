using System.Linq;

namespace Com.ValmeRix.Timing.Core
{
    /// <summary>
    /// Numbers and the bytes that hold them, as the register editors keep them: little endian (byte 0
    /// the least significant), bit n of an array being bit n % 8 of byte n / 8.
    /// </summary>
    public static class BitExtensions
    {
        /// <summary>The unsigned number that the bytes hold.</summary>
        public static double ToDouble(this byte[] bytes)
        {
            double value = 0;
            for (int i = bytes.Length - 1; i >= 0; i--)
                value = value * 256 + bytes[i];
            return value;
        }

        /// <summary>The two's complement number in bits msb down to lsb, msb being the sign bit.</summary>
        public static double ToDouble(this byte[] bytes, int msb, int lsb)
        {
            long value = 0;
            for (int bit = msb; bit >= lsb; bit--)
                value = (value << 1) | (long)((bytes[bit / 8] >> (bit % 8)) & 1);
            int width = msb - lsb + 1;
            if (width < 64 && ((value >> (width - 1)) & 1) != 0)
                value -= 1L << width;
            return value;
        }

        /// <summary>Writes the value, two's complement, into bits msb down to lsb of the bytes.</summary>
        public static void To_Bytes(this long value, byte[] bytes, int msb, int lsb)
        {
            for (int bit = lsb; bit <= msb; bit++)
            {
                int shift = bit - lsb;
                bool set = shift < 64 ? ((value >> shift) & 1) != 0 : value < 0;
                if (set)
                    bytes[bit / 8] |= (byte)(1 << (bit % 8));
                else
                    bytes[bit / 8] &= (byte)~(1 << (bit % 8));
            }
        }

        /// <summary>The value in num_bytes bytes.</summary>
        public static byte[] To_Bytes(this ulong value, int num_bytes)
        {
            var bytes = new byte[num_bytes];
            for (int i = 0; i < num_bytes && i < 8; i++)
                bytes[i] = (byte)(value >> (8 * i));
            return bytes;
        }

        /// <summary>The largest unsigned number of num_bits bits.</summary>
        public static ulong Bits_Max_Unsigned(this int num_bits) { return num_bits >= 64 ? ulong.MaxValue : (1UL << num_bits) - 1; }

        /// <summary>The smallest two's complement number of num_bits bits.</summary>
        public static long Bits_Min_Signed(this int num_bits) { return num_bits >= 64 ? long.MinValue : -(1L << (num_bits - 1)); }

        /// <summary>The largest two's complement number of num_bits bits.</summary>
        public static long Bits_Max_Signed(this int num_bits) { return num_bits >= 64 ? long.MaxValue : (1L << (num_bits - 1)) - 1; }

        /// <summary>How many bytes hold the value (at least one).</summary>
        public static int Bytes_Count(this ulong value)
        {
            int count = 1;
            while (count < 8 && (value >> (8 * count)) != 0)
                count++;
            return count;
        }

        /// <summary>How many bytes hold the value in two's complement (at least one).</summary>
        public static int Bytes_Count(this long value)
        {
            int count = 1;
            while (count < 8 && (value < (8 * count).Bits_Min_Signed() || value > (8 * count).Bits_Max_Signed()))
                count++;
            return count;
        }

        /// <summary>Whether both arrays hold the same bytes (two nulls count as equal).</summary>
        public static bool EqualBits(this byte[] first, byte[] second)
        {
            if (first == null || second == null)
                return first == second;
            return first.SequenceEqual(second);
        }
    }
}
