/*
 * Turns measured doubles into display text with an SI prefix and a unit abbreviation, and rounds
 * values at the scale of their prefix. Two static tables built when the type initializes, Unit
 * (UnitID to IKL) and Prefix (PrefixID to SKL), are the read state shared by every method. The
 * per-unit helpers such as GetVolt all lead into GetUnitValue. GetUnitValue uses the private
 * CanFormat to choose between a prefixed form, with the prefix picked by JKL.GetPrefix and the
 * pattern built by FormatPrecision, and the plain GetntValue text. GetSciValue and GetntPercent
 * take a separate path through GetntSciName, which scales small ratios to %, to no suffix, to n or
 * to p.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Misc;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Misc
{
    public partial class Units
    {
        /// <summary>
        /// Keys of the Prefix table. JKL's constructor gives each key its factor, from 1e-15 for
        /// Femto to 1e12 for Tera, with None as 1.
        /// </summary>
        public enum PrefixID
        {
            Femto,
            Pico,
            Nano,
            Micro,
            Milli,
            None,
            Kilo,
            Mega,
            Giga,
            Tera
        }

        /// <summary>
        /// Keys of the Unit table. Only the IDs that TKL's constructor adds have an entry:
        /// PPxPerSecond, Auto and MHz have none, so indexing Unit with any of them throws
        /// KeyNotFoundException.
        /// </summary>
        public enum UnitID
        {
            None,
            bps,
            Amp,
            Celcius,
            Charge,
            Farad,
            Henry,
            Hertz,
            Millivolt,
            VppDiffVolt,
            VppDiffMilliVolt,
            Millimeter,
            MillimeterSquared,
            Ohm,
            PPM,
            Percent,
            Seconds,
            Volt,
            Watt,
            SecondsPerSecond,
            VoltsPerNanosecond,
            PPMPerMicroSecond,
	        PPxPerSecond,
            // The frequency views' name (As_String): a unit picked from the value.
            Auto,
            // The frequency list popup's unit (RationalFraction.BF): the value in Hz over 1e6.
            MHz,
        }

        /// <summary>
        /// Filled once when the static fields initialize. Every formatting method reads these two
        /// tables.
        /// </summary>
        public static TKL Unit = new TKL();
        public static JKL Prefix = new JKL();

        /// <summary>
        /// A single space, returned for a missing value by the overloads that take no empty text,
        /// so a missing value prints as a space rather than as nothing.
        /// </summary>
        public static string NoValue = " ";

        /// <summary>
        /// Describes one unit: the text appended after a value, the precision used when the caller
        /// gives none, and the UsesPrefix test that CanFormat runs on the value before it allows an
        /// SI prefix.
        /// </summary>
        public class IKL
        {
            public UnitID ID;
            /// <summary>
            /// The default allows a prefix for every value. TKL's Add always replaces it with the
            /// rule passed there.
            /// </summary>
            public Func<double,bool> UsesPrefix = (x) => { return true; };
            /// <summary>
            /// -1 selects FormatPrecision's open pattern of up to nine decimals.
            /// </summary>
            public int DefaultPrecision;
            public string Abbreviation;
            public string Name;
        }

        /// <summary>
        /// Result of GetPrefix. Value is the input divided by the factor of Prefix, so Value times
        /// Prefix.Factor gives back the input.
        /// </summary>
        public class DKL
        {
            public double Value;
            public SKL Prefix;
        }

        public static DKL GetPrefix(double value)
        {
            return Prefix.GetPrefix(value);
        }


        public class TKL : Dictionary<UnitID, IKL>
        {
            /// <summary>
            /// Registers each unit with its default precision, abbreviation, name and prefix rule.
            /// Units in the first group never take a prefix, and those in the second group always
            /// do. Seconds and SecondsPerSecond take one only below 1000, so 0.0025 s/s prints as
            /// 2.5 ms/s and 5000 s/s stays unscaled. Any negative value also passes the x &lt; 1000
            /// test.
            /// </summary>
            public TKL()
            {
                IKL None = Add(UnitID.None, 3, "", "", false);
                IKL Millimeter = Add(UnitID.Millimeter, 3, "mm", "Millimeters", false);
                Add(UnitID.Percent, 3, "%", "Percent", false);
                Add(UnitID.Celcius, 1, "°C", "Degree Celcius", false);
                Add(UnitID.VppDiffVolt, 1, "Vppd", "Distributed Vpp", false);
                Add(UnitID.VppDiffMilliVolt, 1, "Vppd+-", "Distributed Vpp", false);
                Add(UnitID.PPM, -1, "PPM", "Parts Per Million", false);
                IKL Millivolt = Add(UnitID.Millivolt, 3, "mV", "Millivolts", false);
                IKL VoltsNs = Add(UnitID.VoltsPerNanosecond, 1, "V/ns", "Volts Per Nanosecond", false);
                IKL PPMusec = Add(UnitID.PPMPerMicroSecond, 1, "PPM/μs", "Parts Per Million Per Microsecond", false);

                IKL Amp = Add(UnitID.Amp, -1, "A", "Amps", true);
                Add(UnitID.Farad, -1, "F", "Farads", true);
                IKL Henry = Add(UnitID.Henry, -1, "H", "Henrys", true);
                Add(UnitID.Hertz, -1, "Hz", "Hertzs", true);
                Add(UnitID.Ohm, -1, "Ω", "Ohms", true);
                Add(UnitID.Volt, -1, "V", "Volts", true);
                Add(UnitID.Watt, -1, "W", "Watts", true);
                Add(UnitID.MillimeterSquared, -1, "mm²", "Millimeters Squared", true);
                IKL Charge = Add(UnitID.Charge, -1, "C", "Coulombs", true);
                Add(UnitID.bps, -1, "bps", "bps", true);
                IKL Seconds = Add(UnitID.Seconds, -1, "", "Seconds Per Second", (x) => x < 1000);
                Add(UnitID.SecondsPerSecond, -1, "s/s", "Seconds Per Second", (x)=>x<1000);
            }

            /// <summary>
            /// Uses the indexer rather than Dictionary.Add, so registering an ID a second time
            /// replaces the earlier entry instead of throwing.
            /// </summary>
            private IKL Add(UnitID unit, int precision, string abbreviation, string name, Func<double,bool> UsesPrefix)
            {
                IKL ret = new IKL();
                ret.ID = unit; ret.UsesPrefix = UsesPrefix; ret.DefaultPrecision = precision; ret.Abbreviation = abbreviation; ret.Name = name;

                this[unit] = ret;
                return ret;
            }

            /// <summary>
            /// Wraps the fixed flag in a lambda that ignores the value, so CanFormat calls both
            /// kinds of rule the same way.
            /// </summary>
            private IKL Add(UnitID unit, int precision, string abbreviation, string name, bool UsesPrefix)
            {
                return Add(unit, precision, abbreviation, name, (x) => UsesPrefix);
            }

            /// <summary>
            /// Linear search by exact, case-sensitive abbreviation, returning null when nothing
            /// matches. None and Seconds both have an empty abbreviation, so an empty string
            /// matches whichever of them the dictionary enumerates first.
            /// </summary>
            public IKL FindUnit(string unit)
            {
                foreach(IKL item in this.Values)
                {
                    if (unit == item.Abbreviation) return item;
                }

                return null;
            }
        }

        public partial class SKL
        {
            public PrefixID ID;
            /// <summary>
            /// The prefix multiplier: a value in base units equals the shown number times Factor.
            /// </summary>
            public double Factor;
            /// <summary>
            /// The text GetUnitValue prints between the number and the unit abbreviation.
            /// </summary>
            public string Name;
            /// <summary>
            /// The power of ten written with HTML sup tags, for example 10&lt;sup&gt;-3&lt;/sup&gt;
            /// for Milli. It is empty for None.
            /// </summary>
            public string Exponent;
            /// <summary>
            /// Alternate text that FindPrefix matches, and the suffix GetntSciName uses. It differs
            /// from Name only for Micro, which uses u instead of μ.
            /// </summary>
            public string Abbreviation;
        }


        public partial class JKL : Dictionary<PrefixID, SKL> 
        {
            /// <summary>
            /// Kept so that GetPrefix can return the None prefix for zero without searching.
            /// </summary>
            public SKL NonePrefix;
            /// <summary>
            /// GetPrefix searches this collection rather than the dictionary. Each Add hands its
            /// object to this collection, so the constructor's call order is the order in which
            /// entries arrive here.
            /// </summary>
            public PelsaRel<SKL> PrefixesToSearch = new PelsaRel<SKL>();


            /// <summary>
            /// Adds the prefixes from Tera down to Femto. This order decides which prefix GetPrefix
            /// reaches first.
            /// </summary>
            public JKL()
            {
                Add(PrefixID.Tera, 1e12, "T", "T", "10<sup>12</sup>");
                Add(PrefixID.Giga, 1e9, "G", "G", "10<sup>9</sup>");
                Add(PrefixID.Mega, 1e6, "M", "M", "10<sup>6</sup>");
                Add(PrefixID.Kilo, 1e3, "k", "k", "10<sup>3</sup>");
                NonePrefix = Add(PrefixID.None, 1, "", "", "");
                Add(PrefixID.Milli, 1e-3, "m", "m", "10<sup>-3</sup>");
                Add(PrefixID.Micro, 1e-6, "μ", "u", "10<sup>-6</sup>");
                Add(PrefixID.Nano, 1e-9, "n", "n", "10<sup>-9</sup>");
                Add(PrefixID.Pico, 1e-12, "p", "p", "10<sup>-12</sup>");
                Add(PrefixID.Femto, 1e-15, "f", "f", "10<sup>-15</sup>");
            }

            /// <summary>
            /// Calling Add again with an existing id replaces the dictionary entry but still hands
            /// the new object to PrefixesToSearch.Add.
            /// </summary>
            public SKL Add(PrefixID id, double factor, string name, string abrv, string exponent)
            {
                SKL ret = new SKL();
                ret.ID = id; ret.Factor = factor; ret.Name = name; ret.Abbreviation = abrv; ret.Exponent = exponent;

                this[id] = ret;

                PrefixesToSearch.Add(ret);

                return ret;
            }

            /// <summary>
            /// Zero gets the None prefix directly, because no factor would scale it to a magnitude
            /// of 1. Otherwise the loop stops at the first prefix whose scaled value has a
            /// magnitude of at least 1. If no prefix qualifies, the last one visited is kept along
            /// with its value. Taking prefixes in the order they were added, 4700 gives Kilo and
            /// 4.7, -0.002 gives Milli and -2, and 3e-18 ends at Femto with 0.003.
            /// </summary>
            public DKL GetPrefix(double value)
            {
                double matchValue = 0;
                SKL prefix = null;
                if (value == 0)
                {
                    prefix = NonePrefix;
                }
                else foreach (SKL p in PrefixesToSearch)
                    {
                        prefix = p;
                        matchValue = value / p.Factor;
                        // Each sign is tested separately, so a negative value also needs a
                        // magnitude of at least 1. NaN fails both tests and runs the loop to its
                        // end.
                        if (matchValue > 0 && matchValue >= 1) break;
                        if (matchValue < 0 && matchValue <= -1) break;
                    }

                return new DKL() { Prefix = prefix, Value = matchValue };
            }

            /// <summary>
            /// Matches either Name or Abbreviation exactly, so μ and u both find Micro and an empty
            /// string finds None. Returns null when nothing matches.
            /// </summary>
            public SKL FindPrefix(string prefix)
            {
                foreach(SKL p in Values)
                {
                    if (p.Name == prefix) return p;
                    if (p.Abbreviation == prefix) return p;
                }

                return null;
            }
        }

        /// <summary>
        /// Callers pass their Precision as baseValue and their minPrecision as precision. Every
        /// call therefore needs 0 ≤ Precision ≤ minPrecision, or it throws before the value is
        /// looked at.
        /// </summary>
        public static string FormatPrecision(int baseValue, int precision, double value)
        {
            if (baseValue < 0)
            {
                throw new Exception("Base Value cannot be less than 0.");
            }
            else if (precision < baseValue)
            {
                throw new Exception("Precision cannot be less than Base Value");
            }
            else
            {
                // Zero prints as a bare 0, whatever the precision.
                if (value == 0)
                {
                    return "0";
                }
                else
                {
                    return "0" + String3.Repeat(".", baseValue) + String3.Repeat("#", precision - baseValue);
                }
            }
        }


        /// <summary>
        /// A negative precision gives an open pattern of up to nine decimals with trailing zeros
        /// dropped, so 4.7 prints as 4.7 and 1/3 prints as 0.333333333.
        /// </summary>
        public static string FormatPrecision(int precision, double value)
        {
            if (precision < 0)
            {
                if (value != 0)
                {
                    return "0.#########";
                }
                else
                {
                    return "0";
                }
            }
            else
            {
                // A zero or positive precision is appended as a number to "0.", so 3 gives the
                // pattern "0.3".
                return "0." + precision.ToString();
            }
        }

        /// <summary>
        /// Builds a pattern with up to precision optional decimals, so 3 gives "0.###". Zero or a
        /// negative precision gives "0".
        /// </summary>
        public static string GenerateFormat(int precision)
        {
            string fmt = "0";
            if (precision > 0)
            {
                fmt += "." + String3.Repeat("#",precision);
            }

            return fmt;
        }

        /// <summary>
        /// Counts the zeros directly after the first point that is followed by a zero, so "0.00#"
        /// gives 2 and "1.05" gives 1. Text with no such point gives 0, and null input makes
        /// Regex.Match throw.
        /// </summary>
        public static int PrecisionMinimum(string inString)
        {
            Match m = Regex.Match(inString, @"\.(0{1,})");
            if (m.Success)
            {
                return m.Result("$1").Length;
            }

            return 0;
        }

        /// <summary>
        /// Null or empty format text becomes NoValue, so the caller gets at least a space.
        /// </summary>
        public static string GenericFormat(string format)
        {
            if (string.IsNullOrEmpty(format)) return NoValue;
            else return format;
        }

        /// <summary>
        /// The third argument is the text returned for NaN, so NaN prints as "ppm" while a missing
        /// value prints as "Not a Value".
        /// </summary>
        public static string GetntValue(double? value)
        {
            if (!value.HasValue) return "Not a Value";
            return GetntValue(value, -1, "ppm");
        }

        public static string GetntValue(double? value, int Precision)
        {
            return GetntValue(value, Precision, NoValue);
        }

        /// <summary>
        /// The abbreviation is appended even when the value is missing, which gives NoValue, a
        /// space and then the unit.
        /// </summary>
        public static string GetntValue(double? value, int Precision, UnitID unit)
        {
            return GetntValue(value, Precision) + " " + Unit[unit].Abbreviation;
        }

        public static string GetntValue(double? value, UnitID unit)
        {
            return GetntValue(value, -1, unit);
        }

        public static string GetntValue(double? value, int Precision, int minPrecision)
        {
            return GetntValue(value, Precision, minPrecision, NoValue);
        }

        /// <summary>
        /// Null and NaN return the caller's empty text, and infinities return the ∞ sign, so only
        /// finite numbers reach FormatPrecision.
        /// </summary>
        public static string GetntValue(double? value, int Precision, string empty)
        {
            if (!value.HasValue) return empty;

            double testValue = value.Value;
            
            if (double.IsNaN(testValue))
            {
                return empty;
            }
            else if (double.IsPositiveInfinity(testValue))
            {
                return "∞";
            }
            else if (double.IsNegativeInfinity(testValue))
            {
                return "-∞";
            }

            // ToString with a pattern uses the current culture's decimal separator.
            return value.Value.ToString(FormatPrecision(Precision, value.Value));
        }

        /// <summary>
        /// Has the same guards as the overload above, but the pattern comes from the three-argument
        /// FormatPrecision, so a finite value needs 0 ≤ Precision ≤ minPrecision.
        /// </summary>
        public static string GetntValue(double? value, int Precision, int minPrecision, string empty)
        {
            if (!value.HasValue) return empty;

            double testValue = value.Value;

            if (double.IsNaN(testValue))
            {
                return empty;
            }
            else if (double.IsPositiveInfinity(testValue))
            {
                return "∞";
            }
            else if (double.IsNegativeInfinity(testValue))
            {
                return "-∞";
            }

            double tmp2 = value.Value;

            return tmp2.ToString(FormatPrecision(Precision, minPrecision, value.Value));
        }

        public static string GetntValue(double? value, int Precision, string empty, string endString)
        {
            string ret = GetntValue(value, Precision, empty);
            // The suffix is skipped whenever the result equals the empty text, which happens for a
            // missing or NaN value or for a number that formats to that same text. Infinities keep
            // the suffix.
            if (ret != empty) ret += endString;
            return ret;
        }

        /// <summary>
        /// Uses the default form: ten places, with the decimal points and trailing zeros trimmed.
        /// </summary>
        public static string FormatTrimmedValue(double value)
        {
            return FormatTrimmedValue(value, -1);
        }

        /// <summary>
        /// -1 is the only value below 1 accepted here, and it turns on trimming with 10 places. An
        /// explicit precision of 1 or more leaves trimEnd0 false.
        /// </summary>
        public static string FormatTrimmedValue(double value, int precision)
        {
            bool isDefaultPrecision = (precision == -1);

            if (!isDefaultPrecision)
            {
                if (precision < 1)
                {
                    throw new Exception("Minimum Precision is 1.");
                }
            }
            
            if (isDefaultPrecision)
                precision = 10;


            return FormatTrimmedValue(value, precision, isDefaultPrecision);
        }

        public static string FormatTrimmedValue(double value, int precision, bool trimEnd0)
        {
            if (precision < 1)
            {
                throw new Exception("Minimum Precision is 1.");
            }

            // The pattern is "0." followed by the precision as a number, for example "0.10" for
            // 10. Any comma that stands between two digits is then removed.
            string ret = Regex.Replace(value.ToString("0." + precision.ToString()), @"(\d),(\d)", "$1$2");

            // The {0} quantifier makes the minus group match nothing, so this deletes the run of
            // '0' characters at the end of the text.
            ret = Regex.Replace(ret, @"(\-){0}[0]+$", "");

            if (trimEnd0)
            {
                // Every run of digits followed by a point loses that point, so "12.5" becomes
                // "125". The next line removes a point left at the very end.
                ret = Regex.Replace(ret, @"(\d+)(\.)", "$1");
                ret = Regex.Replace(ret, @"(\.)$", "");
            }

            return ret;
        }

        /// <summary>
        /// Writes an optional day count, then the span's hour, minute and second components, then a
        /// fraction of a second with PlacesOfMicroSecond digits. For example, 2 days 3:04:05.25
        /// with 2 places gives "2 day03:04:05.25" in a culture that uses a point.
        /// </summary>
        public static string GetntTimeSpan(TimeSpan RunTime, int PlacesOfMicroSecond)
        {
            StringBuilder sb = new StringBuilder();
            if (RunTime.Milliseconds > 0)
            {
                // When the milliseconds round to a whole second at the requested places, the span
                // moves up to the next second and its milliseconds become zero.
                if (Math2.Round((RunTime.Milliseconds / 1000.0), PlacesOfMicroSecond) == 1.0)
                {
                    RunTime += new TimeSpan(0, 0, 0, 1) - new TimeSpan(0, 0, 0, 0, RunTime.Milliseconds);
                }
            }
            if (RunTime.Days > 0)
            {
                sb.AppendFormat("{0} day", RunTime.Days);
            }
            sb.AppendFormat("{0:00}:{1:00}:{2:00}", RunTime.Hours, RunTime.Minutes, RunTime.Seconds);
            if (PlacesOfMicroSecond > 0)
            {
                // The "n" format gives text such as "0.25". Removing the first character leaves
                // only the point and the digits.
                string tmp = (RunTime.Milliseconds / 1000.0).ToString("n" + PlacesOfMicroSecond.ToString());
                sb.Append(tmp.Remove(0, 1));
            }
            return sb.ToString();
        }

        /// <summary>
        /// True only for a present, finite number. This overload ignores any unit rule.
        /// </summary>
        public static bool CanFormat(double? val)
        {
            if (val.HasValue)
            {
                if (!double.IsNaN(val.Value) && !double.IsInfinity(val.Value)) return true;
            }

            return false;
        }

        /// <summary>
        /// The prefixed path. For example, 4700 with Precision -1 and "Ω" gets the open pattern,
        /// and GetPrefix returns Kilo and 4.7, so it prints "4.7 kΩ". Missing or non-finite values
        /// print through GetntValue, followed by the unit.
        /// </summary>
        public static string GetUnitValue(double? value, int Precision, string DefaultUnit)
        {
            if (CanFormat(value))
            {
                string format = FormatPrecision(Precision, value.Value);
                DKL retVal = Prefix.GetPrefix(value.Value);
                return String.Format("{0:" + format + "} {1}{2}", retVal.Value, retVal.Prefix.Name, DefaultUnit);
            }
            else return GetntValue(value, Precision) + " " + DefaultUnit;
        }

        /// <summary>
        /// Also applies the unit's UsesPrefix rule, so a unit registered without prefixes prints
        /// its raw value: 12.5 as Percent with Precision -1 prints "12.5 %".
        /// </summary>
        public static string GetUnitValue(double? value, int Precision, UnitID unit)
        { 
            if (CanFormat(value, unit))
            {
                return GetUnitValue(value, Precision, Unit[unit].Abbreviation);
            }
            else return GetntValue(value, Precision) + " " + Unit[unit].Abbreviation;
        }

        /// <summary>
        /// Same as the string form with two precisions, but it uses the three-argument
        /// FormatPrecision, so prefixed output needs 0 ≤ Precision ≤ minPrecision.
        /// </summary>
        public static string GetUnitValue(double? value, int Precision, int minPrecision, string DefaultUnit)
        {
            if (CanFormat(value))
            {
                string format = FormatPrecision(Precision, minPrecision, value.Value);
                DKL retVal = Prefix.GetPrefix(value.Value);
                return String.Format("{0:" + format + "} {1}{2}", retVal.Value, retVal.Prefix.Name, DefaultUnit);
            }
            else return GetntValue(value, Precision, minPrecision) + " " + DefaultUnit;
        }

        /// <summary>
        /// For a finite value of a unit without prefixes, the fallback also builds the
        /// three-argument pattern, so the same precision limits apply.
        /// </summary>
        public static string GetUnitValue(double? value, int Precision, int minPrecision, UnitID unit)
        {
            if (CanFormat(value, unit))
            {
                return GetUnitValue(value, Precision, minPrecision, Unit[unit].Abbreviation);
            }
            else return GetntValue(value, Precision, minPrecision) + " " + Unit[unit].Abbreviation;
        }

        /// <summary>
        /// Passes Precision as both limits, which meets the three-argument pattern's limits for any
        /// Precision of 0 or more.
        /// </summary>
        public static string GetUnitValue(double? value, int Precision, PrefixID prefix, UnitID unit)
        {
            return GetUnitValue(value, Precision, Precision, prefix, unit);
        }

        /// <summary>
        /// Forces the given prefix instead of searching for one: 2500 W with Kilo divides to 2.5
        /// and appends "kW". Values that CanFormat or the unit's rule rejects go to the searched
        /// form, so a fixed prefix has no effect on units without prefixes. The unit is looked up
        /// first, so an ID missing from Unit throws here.
        /// </summary>
        public static string GetUnitValue(double? value, int Precision, int minPrecision, PrefixID prefix, UnitID unit)
        {
            IKL unitObj = Unit[unit];
            if (!CanFormat(value, unit)) return GetUnitValue(value, Precision, minPrecision, unit);

            SKL prefixObj = Prefix[prefix];
            double? adjustedValue = value / prefixObj.Factor;
            return GetntValue(adjustedValue, Precision, minPrecision, Units.NoValue) + " " + prefixObj.Name + unitObj.Abbreviation;
        }

        /// <summary>
        /// Uses the unit's DefaultPrecision, which is 1 for Celcius and -1 for the units that take
        /// a prefix.
        /// </summary>
        public static string GetUnitValue(double? value, UnitID unit)
        {
            return GetUnitValue(value, Unit[unit].DefaultPrecision, unit);
        }

        /// <summary>
        /// Rounds at the prefix scale for units whose rule allows a prefix, and otherwise rounds
        /// the plain value through Math2.Round.
        /// </summary>
        public static double GetValue(double value, int Precision, UnitID unit)
        {
            if (Precision < -1) throw new ArgumentException("Precision must be -1 or above");
            if (CanFormat(value, unit))
            {
                return GetValue(value, Precision);
            }
            else
            {
                return Math2.Round(value, Precision);
            }
        }

        public static double GetValue(double value, int Precision)
        {
            if (Precision < -1) throw new ArgumentException("Precision must be -1 or above");
            // Takes the prefix that GetPrefix picks, which is the scale GetUnitValue prints with.
            PrefixID prefixID = Prefix.GetPrefix(value).Prefix.ID;

            return GetValue(value, Precision, prefixID);
        }

        public static double GetValue(double value, int Precision, PrefixID prefixID)
        {
            if (Precision < -1) throw new ArgumentException("Precision must be -1 or above");
            double divisor = Prefix[prefixID].Factor;
            // Divides by the prefix factor, rounds there and multiplies back, so 4712 with Kilo
            // and Precision 1 becomes 4.712, then 4.7, then 4700. -1 skips the rounding.
            return ((Precision == -1) ? value / divisor : Math2.Round(value / divisor, Precision)) * divisor;
        }

        public static double GetValue(double value, UnitID unit)
        {
            return GetValue(value, Unit[unit].DefaultPrecision, unit);
        }

        /// <summary>
        /// Each unit from GetVolt to GetPercent has a group of wrappers bound to one UnitID. The
        /// forms with precision arguments go to GetUnitValue, and the bare form uses that unit's
        /// DefaultPrecision.
        /// </summary>
        public static string GetVolt(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.Volt);
        }

        public static string GetVolt(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.Volt);
        }

        public static string GetVolt(double? value)
        {
            return GetUnitValue(value, UnitID.Volt);
        }

        public static string GetAmp(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.Amp);
        }

        public static string GetAmp(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.Amp);
        }

        public static string GetAmp(double? value)
        {
            return GetUnitValue(value, UnitID.Amp);
        }

        /// <summary>
        /// Celcius is registered without prefixes, so these wrappers print the plain number
        /// followed by °C.
        /// </summary>
        public static string GetCelcius(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.Celcius);
        }

        public static string GetCelcius(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.Celcius);
        }

        public static string GetCelcius(double? value)
        {
            return GetUnitValue(value, UnitID.Celcius);
        }

        public static string GetFarad(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.Farad);
        }

        public static string GetFarad(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.Farad);
        }

        public static string GetFarad(double? value)
        {
            return GetUnitValue(value, UnitID.Farad);
        }

        public static string GetHenry(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.Henry);
        }

        public static string GetHenry(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.Henry);
        }

        public static string GetHenry(double? value)
        {
            return GetUnitValue(value, UnitID.Henry);
        }

        public static string GetHertz(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.Hertz);
        }

        public static string GetHertz(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.Hertz);
        }

        public static string GetHertz(double? value)
        {
            return GetUnitValue(value, UnitID.Hertz);
        }

        public static string GetMultiplyHertz(IEnumerable<double> value, string seperatorString = "/")
        {
            // Divides each frequency in Hz by 1e6, formats it with the open pattern and joins the
            // results with the separator, so 156.25e6 and 10e6 give "156.25/10 MHz".
            return value.Select(s => Units.GetntValue(s / 1e6)).Join(seperatorString) + " MHz";
        }

        public static string GetMultiplyHertz(IEnumerable<RationalFraction> value, string seperatorString = "/")
        {
            // Divides each fraction by 1e6 as a RationalFraction before it is turned into text
            // with ToNString(6, false).
            return value.Select(s => RationalFraction.DivideBy(s, RationalFraction.Create(1e6)).ToNString(6, false)).Join(seperatorString) + " MHz";
        }

        public static string GetBps(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.bps);
        }

        public static string GetBps(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.bps);
        }

        public static string GetBps(double? value)
        {
            return GetUnitValue(value,UnitID.bps);
        }

        public static string GetOhm(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.Ohm);
        }

        public static string GetOhm(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.Ohm);
        }

        public static string GetOhm(double? value)
        {
            return GetUnitValue(value, UnitID.Ohm);
        }

        public static string GetWatt(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.Watt);
        }

        /// <summary>
        /// The only wrapper with a fixed prefix. It goes to the five-argument GetUnitValue with
        /// Precision as both limits.
        /// </summary>
        public static string GetWatt(double? value, int Precision, PrefixID prefix)
        {
            return GetUnitValue(value, Precision, prefix, UnitID.Watt);
        }

        public static string GetWatt(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.Watt);
        }

        public static string GetWatt(double? value)
        {
            return GetUnitValue(value, UnitID.Watt);
        }

        public static string GetMillimeterSquared(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.MillimeterSquared);
        }

        public static string GetMillimeterSquared(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.MillimeterSquared);
        }

        public static string GetMillimeterSquared(double? value)
        {
            return GetUnitValue(value, UnitID.MillimeterSquared);
        }

        public static string GetMillimeter(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.Millimeter);
        }

        public static string GetMillimeter(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.Millimeter);
        }

        public static string GetMillimeter(double? value)
        {
            return GetUnitValue(value, UnitID.Millimeter);
        }

        public static string GetVppDiffVolt(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.VppDiffVolt);
        }

        public static string GetVppDiffVolt(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.VppDiffVolt);
        }

        public static string GetVppDiffVolt(double? value)
        {
            return GetUnitValue(value, UnitID.VppDiffVolt);
        }

        public static string GetVppDiffMilliVolt(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.VppDiffMilliVolt);
        }

        public static string GetVppDiffMilliVolt(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.VppDiffMilliVolt);
        }

        public static string GetVppDiffMilliVolt(double? value)
        {
            return GetUnitValue(value, UnitID.VppDiffMilliVolt);
        }

        /// <summary>
        /// Percent takes no prefix, so these wrappers print the number as given followed by %.
        /// GetntPercent is the form that scales a ratio.
        /// </summary>
        public static string GetPercent(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.Percent);
        }

        public static string GetPercent(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.Percent);
        }

        public static string GetPercent(double? value)
        {
            return GetUnitValue(value, UnitID.Percent);
        }

        /// <summary>
        /// The pair returned by GetntSciName: the value already scaled by the chosen factor, and
        /// the suffix printed after it.
        /// </summary>
        public class EKL
        {
            public RationalFraction Factor;
            public string Name;

            public EKL(RationalFraction factor, string name)
            {
                this.Factor = factor;
                this.Name = name;
            }
        }

        public static string GetSciValue(RationalFraction value)
        {
            return GetSciValue(value, 3);
        }

        public static string GetSciValue(RationalFraction value, int precision)
        {
            // Returns an empty string when RationalFraction.Equals reports the value equal to
            // null. Otherwise the fraction is converted to double and the double form is used.
            if (RationalFraction.Equals(value, null)) return "";
            return GetSciValue((double)RationalFraction.GetValue(value), precision);
        }

        public static string GetSciValue(RationalFraction value, int precision, int minPrecision)
        {
            if (RationalFraction.Equals(value, null)) return "";
            return GetSciValue((double)RationalFraction.GetValue(value), precision, minPrecision);
        }

        public static string GetSciValue(double? value)
        {
            return GetSciValue(value, 3);
        }

        public static string GetSciValue(double? value, int precision)
        {
            // -1 becomes the limits 0 and 10. Any other precision is used as both limits.
            if (precision == -1) return GetSciValue(value, 0, 10);
            return GetSciValue(value, precision, precision);
        }

        public static string GetSciValue(double? value, int precision, int minPrecision)
        {
            if (!value.HasValue) return "";
            // GetntSciName picks the scale, using minPrecision as its rounding places. The scaled
            // number is then formatted and followed by a space and the suffix, so zero ends in a
            // trailing space.
            EKL sci = GetntSciName(RationalFraction.Create(value.Value), minPrecision);
            return GetntValue((double)RationalFraction.GetValue(sci.Factor), precision, minPrecision, "") + " " + sci.Name;
        }

        public static string GetntPercent(double? value)
        {
            return GetntPercent(value, 3);
        }

        public static string GetntPercent(double? value, int precision)
        {
            if (precision == -1) return GetntPercent(value, 0, 10);
            return GetntPercent(value, precision, precision);
        }

        public static string GetntPercent(double? value, int precision, int minPrecision)
        {
            if (!value.HasValue) return "";
            // NaN is answered here, before it reaches RationalFraction.Create. The % sign is
            // appended after GetSciValue's text, which already ends with GetntSciName's suffix.
            if (double.IsNaN(value.Value)) return "Not a Value";
            return GetSciValue(value, precision, minPrecision) + "%";
        }

        public static string GetCharge(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.Charge);
        }

        public static string GetCharge(double? value, int Precision, int minPrecision)
        {
            return GetUnitValue(value, Precision, minPrecision, UnitID.Charge);
        }

        public static string GetCharge(double? value)
        {
            return GetUnitValue(value, UnitID.Charge);
        }

        /// <summary>
        /// Seconds has an empty abbreviation, so 0.0025 prints as "2.5 m", and values from 1000 up
        /// get no prefix.
        /// </summary>
        public static string GetsValue(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.Seconds);
        }

        public static string GetsValue(double? value, int Precision, int PrecisionMinimum)
        {
            return GetUnitValue(value, Precision, PrecisionMinimum, UnitID.Seconds);
        }

        public static string GetsValue(double? value)
        {
            return GetUnitValue(value, UnitID.Seconds);
        }

        public static string GetsPerS(double? value, int Precision)
        {
            return GetUnitValue(value, Precision, UnitID.SecondsPerSecond);
        }

        public static string GetsPerS(double? value, int Precision, int PrecisionMinimum)
        {
            return GetUnitValue(value, Precision, PrecisionMinimum, UnitID.SecondsPerSecond);
        }

        public static string GetsPerS(double? value)
        {
            return GetUnitValue(value, UnitID.SecondsPerSecond);
        }

        /// <summary>
        /// Scales seconds to nanoseconds and formats the result with Precision as both limits, so a
        /// finite value needs Precision ≥ 0. A missing value gives a space followed by s.
        /// </summary>
        public static string GetnSValue(double? value, int Precision)
        {
            if (!value.HasValue) return NoValue + "s";

            return GetntValue(value * 1e9, Precision, Precision) + "s";
        }

        /// <summary>
        /// Tries the scales in this order: ×100 with %, ×1e6 with no suffix, ×1e9 with the Nano
        /// abbreviation, and finally ×1e12 with Pico, which is taken in every case. A scale is
        /// chosen once its magnitude, rounded to precision places (at most 15), reaches 0.1. For
        /// example, 0.0125 gives 1.25 and %, 2e-6 gives 2 and no suffix, and 5e-11 gives 50 and p.
        /// </summary>
        public static EKL GetntSciName(RationalFraction value, int precisionIn)
        {
            if (RationalFraction.Equals(value, RationalFraction.Create(0))) return new EKL(RationalFraction.Create(0), "");

            int precision = Math.Min(15, precisionIn);

            // Scaling works on the absolute value and the sign is multiplied back into the
            // returned factor, so a negative value picks the same scale as its magnitude.
            int sign = RationalFraction.IsNegative(value, 0) ? -1 : 1;

            RationalFraction valueAbs = RationalFraction.Abs(RationalFraction.Multiply(value, RationalFraction.Create(100)));

            // Rounding before the comparison lets a value just under 0.1 count: 0.000996 scales to
            // 0.0996, which rounds to 0.1 at 2 places and takes the % scale.
            if (Math2.Round((double)RationalFraction.GetValue(valueAbs), precision) >= 0.1)
            {
                return new EKL(RationalFraction.Multiply(RationalFraction.Create(sign), valueAbs), "%");
            }

            valueAbs = RationalFraction.Abs(RationalFraction.Multiply(value, RationalFraction.Create(1e6)));

            if (Math2.Round((double)RationalFraction.GetValue(valueAbs), precision) >= 0.1) { return new EKL(RationalFraction.Multiply(RationalFraction.Create(sign), valueAbs), ""); }

            valueAbs = RationalFraction.Abs(RationalFraction.Multiply(value, RationalFraction.Create(1e9)));

            if (Math2.Round((double)RationalFraction.GetValue(valueAbs), precision) >= 0.1) { return new EKL(RationalFraction.Multiply(RationalFraction.Create(sign), valueAbs), Units.Prefix[PrefixID.Nano].Abbreviation); }

            valueAbs = RationalFraction.Abs(RationalFraction.Multiply(value, RationalFraction.Create(1e12)));

            return new EKL(RationalFraction.Multiply(RationalFraction.Create(sign), valueAbs), Units.Prefix[PrefixID.Pico].Abbreviation);
        }

        /// <summary>
        /// Adds the unit's UsesPrefix rule to the finite check. An ID missing from Unit throws
        /// KeyNotFoundException here, but only for finite values.
        /// </summary>
        private static bool CanFormat(double? v, UnitID unit)
        {
            if (v.HasValue)
            {
                if (!double.IsNaN(v.Value) && !double.IsInfinity(v.Value))
                    return Unit[unit].UsesPrefix(v.Value);
            }

            return false;    
        }

        // The unit the Si538x DCO settings format their percentages with (RationalFraction.To).
        public const UnitID Percent = UnitID.Percent;
    }
}
