using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>The number format RationalFraction writes decimals in (the current culture's).</summary>
    public static class NumberFormat
    {
        public static string DecimalSeparator { get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; } }

        /// <summary>
        /// The value in engineering notation: scaled by a power of 1000 into 1..1000, with so many decimals and the
        /// metric prefix's symbol (3.9E-13 with 2 decimals gives "390.00f").
        /// </summary>
        public static string To_Engineering_String(double value, int decimals)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return value.ToString("F" + decimals);
            int power = (int)Math.Floor(Math.Log10(Math.Abs(value)) / 3);
            power = Math.Max(-8, Math.Min(8, power));
            return (value / Math.Pow(1000, power)).ToString("F" + decimals) + "yzafpn\u00b5m kMGTPEZY"[power + 8].ToString().Trim();
        }
    }

    public static class NumberParser
    {
        /// <summary>The number written in value (invariant culture), or null when it is none.</summary>
        public static double? GetDecimalValueFromString(string value)
        {
            double d;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            return null;
        }

        /// <summary>True for a whole number that a BigInteger holds exactly.</summary>
        public static bool ValueIsCanonicable(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value) && Math.Floor(value) == value;
        }
    }

    public static class ByteUtils
    {
        /// <summary>The bytes in hex, one numbered line each.</summary>
        public static string Hex_Dump(byte[] bytes) { return A.BasicTypeEx.ToHexString(HexFormat.MultiLine, bytes); }

        /// <summary>The value of two bytes, the least significant first.</summary>
        public static ushort To_UInt16(byte low, byte high) { return (ushort)(low | (high << 8)); }

        /// <summary>The value of four bytes, the least significant first.</summary>
        public static uint To_UInt32(byte[] bytes) { return BitConverter.ToUInt32(bytes, 0); }

        public static string ToHexString(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }
    }

    public static class Math2
    {
        public static double Round(double value, int digits) { return Math.Round(value, digits); }
    }

    public static class String3
    {
        public static string Repeat(string text, int count)
        {
            return count <= 0 ? "" : new StringBuilder(text.Length * count).Insert(0, text, count).ToString();
        }

        public static string Join(this IEnumerable<string> items, string separator)
        {
            return string.Join(separator, items);
        }

        /// <summary>Join under the name the Si55xx pages use.</summary>
        public static string To_Comma_Sep_String(this IEnumerable<string> items, string separator)
        {
            return string.Join(separator, items);
        }
    }
}
