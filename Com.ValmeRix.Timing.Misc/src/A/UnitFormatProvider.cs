/*
 * Formats a value as text with a unit, working as both the format provider and the formatter. It
 * is configured either by a Scale (divisor, decimals, unit) or by a JB (decimals, OJ.AJ kind).
 * Format turns the argument into a double and uses whichever one is set, checking Scale first. If
 * the argument cannot be converted, only a fixed prefix and the unit are returned.
 */
using System;

namespace A
{
    public class UnitFormatProvider : IFormatProvider, ICustomFormatter
    {
        private Scale scale;

        private JB quantity;

        public UnitFormatProvider(double divisor, int decimals, string unit)
        {
            this.scale = new Scale
            {
                Divisor = divisor,
                Decimals = decimals,
                Unit = unit
            };
        }

        public UnitFormatProvider(int decimals, OJ.AJ kind)
        {
            this.quantity = new JB
            {
                E = decimals,
                H = kind
            };
        }

        public UnitFormatProvider(OJ.AJ kind)
        {
            quantity = new JB
            {
                H = kind
            };
        }

        /// <summary>
        /// Returns itself for any requested type, so string formatting always ends up calling
        /// Format below.
        /// </summary>
        public object GetFormat(Type type)
        {
            return this;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            double value = 0d;
            bool flag = false;
            try
            {
                value = BU.Q<double>(arg);
            }
            catch
            {
                flag = true;
            }
            if (scale != null)
            {
                if (flag)
                {
                    return LN.H(40632) + scale.Unit;
                }
                // Divides before formatting, so 1500 with divisor 1000 becomes 1.5. Decimals is
                // inserted into the numeric format string, and a separator and the unit are
                // appended.
                return TextFunctions.Format(LN.H(40641) + scale.Decimals.ToString() + LN.H(16796), new object[] { value / scale.Divisor }) + LN.H(4733) + scale.Unit;
            }
            if (quantity != null)
            {
                if (flag)
                {
                    return LN.H(40632) + OJ.E[quantity.H].Q;
                }
                return OJ.I(value, quantity.E, quantity.H);
            }
            // Reached when neither Scale nor JB has been set.
            throw new Exception(LN.H(40648));
        }

        class Scale
        {
            public double Divisor;
            public int Decimals;
            public string Unit;
        }

        public class JB
        {
            public OJ.AJ H;
            /// <summary>
            /// Used when the constructor is given only a kind.
            /// </summary>
            public int E = 3;
        }
    }
}
