using System;
using System.Globalization;

namespace Com.ValmeRix.Timing
{
    /// <summary>Hex texts of register files: "0x1A", "1Ah" or "1A".</summary>
    public static class Hex
    {
        static string Digits(string text)
        {
            string s = text.Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                s = s.Substring(2);
            if (s.EndsWith("h", StringComparison.OrdinalIgnoreCase))
                s = s.Substring(0, s.Length - 1);
            return s;
        }

        public static long Parse_Int(string text) { return long.Parse(Digits(text), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture); }

        public static byte To_Byte(string text) { return byte.Parse(Digits(text), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture); }

        /// <summary>
        /// The bytes of a hex number, most significant first (or least significant first);
        /// an odd digit count reads as if a leading zero stood before it.
        /// </summary>
        public static byte[] To_Bytes(string text, bool least_significant_first, bool trim_leading_zero_bytes)
        {
            string s = Digits(text);
            if (s.Length % 2 == 1)
                s = "0" + s;
            byte[] bytes = new byte[s.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = byte.Parse(s.Substring(2 * i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            int skip = 0;
            while (trim_leading_zero_bytes && skip < bytes.Length - 1 && bytes[skip] == 0)
                skip++;
            byte[] result = new byte[bytes.Length - skip];
            Array.Copy(bytes, skip, result, 0, result.Length);
            if (least_significant_first)
                Array.Reverse(result);
            return result;
        }

        /// <summary>The value of bytes given most significant first.</summary>
        public static uint To_UInt(byte[] bytes)
        {
            uint value = 0;
            foreach (byte b in bytes)
                value = (value << 8) | b;
            return value;
        }

        /// <summary>The value in upper-case hex, two digits a byte.</summary>
        public static string To_String(int num_bytes, uint value) { return value.ToString("X" + (num_bytes * 2), CultureInfo.InvariantCulture); }
    }
}
