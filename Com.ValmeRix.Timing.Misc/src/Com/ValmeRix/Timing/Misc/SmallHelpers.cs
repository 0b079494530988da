using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>Array helpers under their readable names (A.YV).</summary>
    public static class ArrayUtils
    {
        public static string Join(IEnumerable items, string separator) { return A.YV.J(items, separator); }

        /// <summary>The index of the item, or -1.</summary>
        public static int IndexOf<T>(T[] items, T item) { return A.YV.U(items, item); }
    }

    /// <summary>Single bits of a port byte.</summary>
    public static class Bits
    {
        /// <summary>The byte with only bit bit_index set: 2 gives 0x04.</summary>
        public static byte Mask(int bit_index) { return (byte)(1 << bit_index); }

        /// <summary>The value with bit bit_index set (High) or cleared (Low).</summary>
        public static byte Set(byte bit_index, byte value, SignalState state)
        {
            return state == SignalState.Logic1 ? (byte)(value | Mask(bit_index)) : (byte)(value & ~Mask(bit_index));
        }

        public static bool Test(byte value, byte bit_index) { return (value & Mask(bit_index)) != 0; }
    }

    /// <summary>A yes/no flag as text (GeneralUtils.FormatYesNo).</summary>
    public static class BoolText
    {
        public static string Get(bool value) { return A.GeneralUtils.FormatYesNo(value); }
    }

    /// <summary>The texts of the power estimate's values.</summary>
    public static partial class CMisc
    {
        /// <summary>Shown in place of a value that is missing: an em dash.</summary>
        public const string EM_String = "\u2014";

        public static string Dbl_Str(double value) { return value.ToString("0.###", CultureInfo.InvariantCulture); }
        public static string Volt_Str(double volt) { return Dbl_Str(volt) + " V"; }
        public static string Amp_Str(double amp) { return Dbl_Str(amp) + " A"; }
    }

    /// <summary>The number formats the reports write values with.</summary>
    public static class Culture
    {
        public static class InvariantCulture
        {
            public static class Formats
            {
                /// <summary>One decimal: 41.25 gives "41.3".</summary>
                public const string SingleDec_1 = "0.0";
            }
        }
    }

    /// <summary>Headings of the build tools' debug output, written to the program's log.</summary>
    public static class DLog
    {
        public static void Header(string format, params object[] args)
        {
            Log.Info("===== " + (args == null || args.Length == 0 ? format : string.Format(format, args)) + " =====");
        }
    }

    /// <summary>Debug output, written to the program's log.</summary>
    public static class DebugUtils
    {
        public static void Print(string text) { Log.Debug("{0}", text); }
    }

    /// <summary>Enum values and resources of the base library, under the names of the power-estimate code.</summary>
    public static class GlobalsCore
    {
        public static List<T> Enum_Values<T>() where T : struct { return Utils.Enum_Values<T>(); }

        /// <summary>The assembly's resource of that name (GeneralUtils.GetResourceStream: with the assembly's name as prefix).</summary>
        public static Stream Reflection_Assembly_Open_Resource(Assembly assembly, string name)
        {
            return A.GeneralUtils.GetResourceStream(assembly, name);
        }
    }

    /// <summary>Times as people read them.</summary>
    public static class HumanReadable
    {
        /// <summary>
        /// A time in seconds with the metric prefix that leaves a number of at least 1, and
        /// decimals digits: 1.234e-13 with 1 gives "123.4 fs".
        /// </summary>
        public static string To_String_N(double seconds, int decimals)
        {
            var scaled = Units.GetPrefix(seconds);
            return scaled.Value.ToString("F" + decimals, CultureInfo.InvariantCulture) + " " + scaled.Prefix.Name + "s";
        }
    }

    public static class KeyValuePairExtensions
    {
        /// <summary>The pair's key and value into the two variables.</summary>
        public static void Unpack<TKey, TValue>(KeyValuePair<TKey, TValue> pair, ref TKey key, ref TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }

    /// <summary>The text helpers that lay out the command-line tools' help.</summary>
    public static partial class TextUtils
    {
        /// <summary>The text padded with spaces on the right to width characters.</summary>
        public static string Pad(string text, int width) { return (text ?? "").PadRight(width); }

        /// <summary>The text broken between words into lines of at most width characters.</summary>
        public static string IndentPrefix(string text, int width) { return Com.ValmeRix.Timing.StringUtils.Word_Wrap(text, width); }

        /// <summary>The lines of text, the first after prefix and each other one after as many spaces.</summary>
        public static string Combine(string text, string prefix)
        {
            string[] lines = Com.ValmeRix.Timing.StringUtils.Split_Lines(text);
            string indent = new string(' ', prefix.Length);
            for (int i = 0; i < lines.Length; i++)
                lines[i] = (i == 0 ? prefix : indent) + lines[i];
            return string.Join(Environment.NewLine, lines);
        }
    }

    /// <summary>A value given as text, read as a number.</summary>
    public static class Value
    {
        /// <summary>Decimal, 0x hex or 0b binary (NumberUtils.Parse_Number).</summary>
        public static ulong To_UInt64(string text) { return NumberUtils.Parse_Number(text); }
    }
}
