using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// Exact evaluation of a frequency expression: numbers with decimals, + - * / ^ and
    /// parentheses, and references &lt;NAME&gt; to values set beforehand. The arithmetic is in
    /// rational numbers, so 100/3*3 gives exactly 100; an exponent must be whole.
    /// </summary>
    public class FrequencyExpressionEvaluator
    {
        private readonly Dictionary<string, RationalFraction> references = new Dictionary<string, RationalFraction>(StringComparer.OrdinalIgnoreCase);
        private string text;
        private int pos;

        public bool Case_Sensitive { get; private set; }
        public string Expression { get; set; }

        public FrequencyExpressionEvaluator(bool case_sensitive)
        {
            Case_Sensitive = case_sensitive;
        }

        public void Set_Reference_Value(string name, RationalFraction value)
        {
            references[name] = value;
        }

        public RationalFraction Calculate()
        {
            text = Expression ?? "";
            pos = 0;
            RationalFraction value = Sum();
            Skip_Space();
            if (pos != text.Length) { throw new FormatException("Unexpected '" + text.Substring(pos) + "' in expression '" + text + "'"); }
            return value;
        }

        private void Skip_Space() { while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++; }

        private bool Take(char c)
        {
            Skip_Space();
            if (pos < text.Length && text[pos] == c) { pos++; return true; }
            return false;
        }

        private RationalFraction Sum()
        {
            RationalFraction value = Product();
            while (true)
            {
                if (Take('+')) value = value + Product();
                else if (Take('-')) value = value - Product();
                else return value;
            }
        }

        private RationalFraction Product()
        {
            RationalFraction value = Power();
            while (true)
            {
                if (Take('*')) value = value * Power();
                else if (Take('/'))
                {
                    RationalFraction divisor = Power();
                    if (divisor == new RationalFraction(0L, 1L)) { throw new DivideByZeroException("Division by zero in expression '" + text + "'"); }
                    value = value / divisor;
                }
                else return value;
            }
        }

        private RationalFraction Power()
        {
            RationalFraction value = Unary();
            if (Take('^'))
            {
                RationalFraction exponent = Power();
                if (!exponent.F()) { throw new FormatException("Exponent must be whole in expression '" + text + "'"); }
                int n = (int)exponent.N;
                RationalFraction result = new RationalFraction(1L, 1L);
                for (int i = 0; i < Math.Abs(n); i++) result = result * value;
                value = n < 0 ? new RationalFraction(1L, 1L) / result : result;
            }
            return value;
        }

        private RationalFraction Unary()
        {
            if (Take('-')) return -Unary();
            if (Take('+')) return Unary();
            return Atom();
        }

        private RationalFraction Atom()
        {
            Skip_Space();
            if (Take('('))
            {
                RationalFraction value = Sum();
                if (!Take(')')) { throw new FormatException("Missing ')' in expression '" + text + "'"); }
                return value;
            }
            if (Take('<'))
            {
                int end = text.IndexOf('>', pos);
                if (end < 0) { throw new FormatException("Missing '>' in expression '" + text + "'"); }
                string name = text.Substring(pos, end - pos);
                pos = end + 1;
                RationalFraction value;
                if (!references.TryGetValue(name, out value) || (Case_Sensitive && !references.ContainsKey(name))) { throw new KeyNotFoundException("Unknown reference '" + name + "' in expression '" + text + "'"); }
                return value;
            }
            int start = pos;
            while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.')) pos++;
            if (start == pos) { throw new FormatException("Number expected at '" + text.Substring(start) + "' in expression '" + text + "'"); }
            string number = text.Substring(start, pos - start);
            int dot = number.IndexOf('.');
            string digits = dot < 0 ? number : number.Remove(dot, 1);
            BigInteger numerator = BigInteger.Parse(digits.Length == 0 ? "0" : digits, CultureInfo.InvariantCulture);
            BigInteger denominator = dot < 0 ? BigInteger.One : BigInteger.Pow(10, number.Length - dot - 1);
            return new RationalFraction(numerator, denominator);
        }
    }

    /// <summary>
    /// A metric unit prefix read exactly as written (m is milli, M is mega) and its power of ten.
    /// </summary>
    public class UnitPrefix
    {
        public string Symbol { get; private set; }
        public double Factor { get; private set; }
        public int Exponent { get; private set; }

        public static UnitPrefix ExactParse(string prefix)
        {
            foreach (Units.SKL p in Units.Prefix.Values)
            {
                if (p.Name == prefix || p.Abbreviation == prefix)
                {
                    return new UnitPrefix { Symbol = prefix, Factor = p.Factor, Exponent = (int)Math.Round(Math.Log10(p.Factor)) };
                }
            }
            throw new FormatException("Unknown unit prefix '" + prefix + "'");
        }
    }

    /// <summary>The expression evaluator's log: L notes, E errors.</summary>
    internal static class ExpressionEvaluatorLog
    {
        internal static void L(string format, params object[] args) { Log.Debug(format, args); }
        internal static void E(string format, params object[] args) { Log.Error(format, args); }
    }
}
