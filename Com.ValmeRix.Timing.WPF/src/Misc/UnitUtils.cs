namespace Com.ValmeRix.Timing.WPF.Misc
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Numbers with units for the numeric labels: plain formatting, and scaling by an SI prefix chosen
    /// from the value's size (auto) or fixed by the caller.
    /// </summary>
    public static class UnitUtils
    {
        public enum UnitID { None, Hertz, Volt, Amp, Watt, Ohm, Farad, Henry, Seconds }

        /// <summary>U is unity (no prefix).</summary>
        public enum PrefixID { Femto, Pico, Nano, Micro, Milli, U, Kilo, Mega, Giga, Tera }

        public class UnitInfo
        {
            public UnitInfo(string abbrev) { Abbrev = abbrev; }

            public string Abbrev { get; }
        }

        public static readonly Dictionary<UnitID, UnitInfo> Lookup_Dictionary = new Dictionary<UnitID, UnitInfo>
        {
            { UnitID.None, new UnitInfo("") },
            { UnitID.Hertz, new UnitInfo("Hz") },
            { UnitID.Volt, new UnitInfo("V") },
            { UnitID.Amp, new UnitInfo("A") },
            { UnitID.Watt, new UnitInfo("W") },
            { UnitID.Ohm, new UnitInfo("Ohm") },
            { UnitID.Farad, new UnitInfo("F") },
            { UnitID.Henry, new UnitInfo("H") },
            { UnitID.Seconds, new UnitInfo("s") },
        };

        static readonly Dictionary<PrefixID, Tuple<string, int>> Prefixes = new Dictionary<PrefixID, Tuple<string, int>>
        {
            { PrefixID.Femto, Tuple.Create("f", -15) },
            { PrefixID.Pico, Tuple.Create("p", -12) },
            { PrefixID.Nano, Tuple.Create("n", -9) },
            { PrefixID.Micro, Tuple.Create("u", -6) },
            { PrefixID.Milli, Tuple.Create("m", -3) },
            { PrefixID.U, Tuple.Create("", 0) },
            { PrefixID.Kilo, Tuple.Create("k", 3) },
            { PrefixID.Mega, Tuple.Create("M", 6) },
            { PrefixID.Giga, Tuple.Create("G", 9) },
            { PrefixID.Tera, Tuple.Create("T", 12) },
        };

        /// <summary>The number with the given decimal places (all significant digits when negative); null gives null_text.</summary>
        public static string Format_Number(double? value, int decimal_places, string null_text)
        {
            if (value == null) return null_text;
            return decimal_places < 0 ? value.Value.ToString("G", CultureInfo.CurrentCulture) : value.Value.ToString("F" + decimal_places, CultureInfo.CurrentCulture);
        }

        /// <summary>The value scaled by a fixed prefix, e.g. 1234 Hz with Kilo gives "1.234 kHz".</summary>
        public static string Scale(double? value, int decimal_places, PrefixID prefix, UnitID unit)
        {
            if (value == null) return "";
            var p = Prefixes[prefix];
            string number = Format_Number(value.Value / Math.Pow(10, p.Item2), decimal_places, "");
            string abbrev = p.Item1 + Lookup_Dictionary[unit].Abbrev;
            return abbrev.Length == 0 ? number : number + " " + abbrev;
        }

        /// <summary>The value scaled by the largest prefix that keeps at least one whole digit.</summary>
        public static string Auto_Scale(double? value, int decimal_places, UnitID unit)
        {
            if (value == null) return "";
            PrefixID best = PrefixID.U;
            double magnitude = Math.Abs(value.Value);
            if (magnitude > 0)
            {
                best = PrefixID.Femto;
                foreach (var kv in Prefixes)
                    if (magnitude >= Math.Pow(10, kv.Value.Item2)) best = kv.Key;
            }
            return Scale(value, decimal_places, best, unit);
        }
    }
}
