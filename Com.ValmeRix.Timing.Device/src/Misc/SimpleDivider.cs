/*
 * Holds a divider as a numerator/denominator pair of big integers and converts it to and from text
 * such as "54/34" and to and from RationalFraction. Left_Shift scales both parts by the same power
 * of two, so the ratio stays the same. XML serialization stores the pair as element text in that
 * same N/D form.
 */
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Globalization;
using System.Numerics;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Misc
{
    [Serializable ()]
    public class SimpleDivider : IXmlSerializable
    {
        public BigInteger N;
        public BigInteger D;

        /// <summary>
        /// The default value is 0/1.
        /// </summary>
        public SimpleDivider ()
        {
            N = new BigInteger(0);
            D = new BigInteger(1);
        }

        public SimpleDivider (string f)
        {
            // Accepts only unsigned digit runs around a single slash, with optional whitespace, so
            // "54 / 34" parses but "-1/2" or "1.5/2" throws.
            Match ff = Regex.Match(f, "^\\s*(?<n>\\d+)\\s*/\\s*(?<d>\\d+)\\s*$");
            if (!ff.Success)
            {
                throw new ArgumentException("Invalid divider string " + f + "; Ex: 54/34");
            }
            N = BigInteger.Parse(ff.Result("${n}"), CultureInfo.InvariantCulture);
            D = BigInteger.Parse(ff.Result("${d}"), CultureInfo.InvariantCulture);
        }

        public SimpleDivider (BigInteger n, BigInteger d)
        {
            N = n;
            D = d;
        }

        public SimpleDivider (RationalFraction frac)
        {
            N = frac.N;
            D = frac.D;
        }

        // Shifts up until overflow
        public static SimpleDivider Left_Shift (SimpleDivider orig, FractionalDividerLimits limits)
        {
            // Works on a copy, so orig is left unchanged.
            var ss = new SimpleDivider()
            {
                N = orig.N,
                D = orig.D
            };

            // Each pass doubles N and D together and stops once either doubled value would pass
            // its limit. Example: 3/5 with Max_N 20 and Max_D 40 becomes 6/10 and then 12/20, and
            // 24/40 is refused because 24 > 20.
            while (true)
            {
                var n2 = ss.N << 1;
                var d2 = ss.D << 1;

                if (n2 > limits.Max_N)
                {
                    break;
                }

                if (d2 > limits.Max_D)
                {
                    break;
                }

                ss.N = n2;
                ss.D = d2;
            }

            return ss;
        }

        public static SimpleDivider Left_Shift (SimpleDivider orig, int num_num_bits, int num_den_bits)
        {
            // Builds limits from the numerator and denominator bit widths, then delegates to the
            // overload that takes limits.
            var limits = new FractionalDividerLimits(num_num_bits, num_den_bits);
            return Left_Shift(orig, limits);
        }

        public RationalFraction To_Rational ()
        {
            return new RationalFraction(N, D);
        }


        public override string ToString ()
        {
            return N.ToString() + "/" + D.ToString();
        }

        #region IXmlSerializable Members

        XmlSchema IXmlSerializable.GetSchema ()
        {
            return null;
        }

        void IXmlSerializable.ReadXml (XmlReader reader)
        {
            // An empty element holds no divider, so the reader steps past it and the fields keep
            // their values.
            if (reader.IsEmptyElement)
            {
                if (reader.NodeType != XmlNodeType.EndElement)
                {
                    var ff = reader.Read();
                    return;
                }
            }

            reader.ReadStartElement();

            if (!reader.IsEmptyElement)
            {
                if (reader.NodeType != XmlNodeType.EndElement)
                {
                    var ss = reader.ReadString();

                    try
                    {
                        // Text is parsed through the string constructor, and empty text resets the
                        // value to 0/1.
                        if (!string.IsNullOrEmpty(ss))
                        {
                            var me = new SimpleDivider(ss);
                            N = me.N;
                            D = me.D;
                        }
                        else
                        {
                            N = new BigInteger(0);
                            D = new BigInteger(1);
                        }
                    }
                    catch
                    {
                        // A parse failure is rethrown as A.AGL with the offending text, and the
                        // finally block still consumes the end element.
                        throw new A.AGL("Unable to create SimpleDivider from String " + "{0}", ss);
                    }
                    finally
                    {
                        reader.ReadEndElement();
                    }
                }
            }
        }

        void IXmlSerializable.WriteXml (XmlWriter writer)
        {
            // Writes the same N/D text that ToString gives and ReadXml parses.
            writer.WriteString(N.ToString() + "/" + D.ToString());
        }
        #endregion
    }
}
