/*
 * Presents the unit and prefix tables of the Units base class as enums and small wrapper objects.
 * Unit and PrefixKind mirror UnitID and PrefixID value for value, and the Units and Prefixes
 * indexers cast them back to look up the base tables. Scale picks a prefix for a number through
 * GetPrefix. Names builds a regular-expression alternation of every prefix spelling, for use in
 * parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// The units and metric prefixes of Units under the names that RationalFraction uses: Unit and
    /// PrefixKind are UnitID and PrefixID, and the tables are read from Units.Unit and Units.Prefix.
    /// </summary>
    public class MetricPrefixes : Units
    {
        /// <summary>
        /// Each member has the same numeric value as its UnitID, so casts between the two enums
        /// keep the unit. "new" hides the base member named Unit, which is why the table is reached
        /// as Misc.Units.Unit.
        /// </summary>
        public new enum Unit
        {
            None = UnitID.None,
            bps = UnitID.bps,
            Amp = UnitID.Amp,
            Celcius = UnitID.Celcius,
            Charge = UnitID.Charge,
            Farad = UnitID.Farad,
            Henry = UnitID.Henry,
            Hertz = UnitID.Hertz,
            Millivolt = UnitID.Millivolt,
            VppDiffVolt = UnitID.VppDiffVolt,
            VppDiffMilliVolt = UnitID.VppDiffMilliVolt,
            Millimeter = UnitID.Millimeter,
            MillimeterSquared = UnitID.MillimeterSquared,
            Ohm = UnitID.Ohm,
            PPM = UnitID.PPM,
            Percent = UnitID.Percent,
            Seconds = UnitID.Seconds,
            Volt = UnitID.Volt,
            Watt = UnitID.Watt,
            SecondsPerSecond = UnitID.SecondsPerSecond,
            VoltsPerNanosecond = UnitID.VoltsPerNanosecond,
            PPMPerMicroSecond = UnitID.PPMPerMicroSecond,
            PPxPerSecond = UnitID.PPxPerSecond,
        }

        public enum PrefixKind
        {
            Femto = PrefixID.Femto,
            Pico = PrefixID.Pico,
            Nano = PrefixID.Nano,
            Micro = PrefixID.Micro,
            Milli = PrefixID.Milli,
            None = PrefixID.None,
            Kilo = PrefixID.Kilo,
            Mega = PrefixID.Mega,
            Giga = PrefixID.Giga,
            Tera = PrefixID.Tera,
        }

        /// <summary>
        /// Info is null when the unit has no table entry; Symbol is then empty.
        /// </summary>
        public class UnitInfo
        {
            public readonly IKL Info;
            public UnitInfo(IKL info) { Info = info; }
            public string Symbol { get { return Info == null ? "" : Info.Abbreviation; } }
        }

        public class PrefixInfo
        {
            public readonly SKL Info;
            public PrefixInfo(SKL info) { Info = info; }
            /// <summary>
            /// Factor and Symbol read Info directly, so a PrefixInfo is only built around a prefix
            /// that was found; Find returns null rather than wrapping one it did not find.
            /// </summary>
            public double Factor { get { return Info.Factor; } }
            public string Symbol { get { return Info.Name; } }
        }

        public class PrefixTable
        {
            /// <summary>
            /// Each read creates a new wrapper, so two reads of the same prefix give different
            /// objects.
            /// </summary>
            public PrefixInfo this[PrefixKind kind] { get { return new PrefixInfo(Misc.Units.Prefix[(PrefixID)kind]); } }

            /// <summary>The prefix written as its symbol or its plain abbreviation, or null.</summary>
            public PrefixInfo Find(string prefix)
            {
                SKL p = Misc.Units.Prefix.FindPrefix(prefix);
                return p == null ? null : new PrefixInfo(p);
            }
        }

        public class UnitTable
        {
            public UnitInfo this[Unit unit]
            {
                get
                {
                    IKL info;
                    // A unit missing from the table leaves info null instead of throwing.
                    Misc.Units.Unit.TryGetValue((UnitID)unit, out info);
                    return new UnitInfo(info);
                }
            }
        }

        public class ScaledValue
        {
            public PrefixInfo Prefix;
            public double Value;
        }

        public static readonly PrefixTable Prefixes = new PrefixTable();
        /// <summary>
        /// This field hides the name of the Units class inside MetricPrefixes, so the base tables
        /// are reached through Misc.Units.
        /// </summary>
        public static readonly UnitTable Units = new UnitTable();

        /// <summary>The prefix symbols as a regular-expression alternation (the empty prefix left out).</summary>
        public static string Names
        {
            get
            {
                // Both the name and the abbreviation of each prefix are offered. Empty spellings
                // are dropped, repeats are kept once, and each spelling is escaped so that it
                // matches literally. For example, spellings "k" and "M" give "k|M".
                return string.Join("|", Misc.Units.Prefix.Values
                    .SelectMany(p => new[] { p.Name, p.Abbreviation })
                    .Where(n => !string.IsNullOrEmpty(n))
                    .Distinct()
                    .Select(Regex.Escape));
            }
        }

        /// <summary>The largest prefix that leaves a magnitude of at least one (Units.GetPrefix).</summary>
        public static ScaledValue Scale(double value)
        {
            DKL d = GetPrefix(value);
            // Zero always scales to 0, whatever GetPrefix returns for its value.
            return new ScaledValue { Prefix = new PrefixInfo(d.Prefix), Value = value == 0 ? 0 : d.Value };
        }
    }
}
