using System.Globalization;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>Texts formatted in the invariant culture (StringFormat under its other name).</summary>
    public static class Format
    {
        public static string Invariant(string format, params object[] args) { return StringFormat.Invariant(format, args); }
        public static string Word_Wrap(string text, int width) { return StringUtils.Word_Wrap(text, width); }
        public static string Repeat(string text, int count) { return StringUtils.Repeat(text, count); }

        /// <summary>A frequency in Hz, kHz, MHz or GHz, the largest unit that keeps it at 1 or more.</summary>
        public static string Frequency(double hz)
        {
            string[] units = { "Hz", "kHz", "MHz", "GHz" };
            int u = 0;
            while (u < units.Length - 1 && System.Math.Abs(hz) >= 1000)
            {
                hz /= 1000;
                u++;
            }
            return hz.ToString("0.######", CultureInfo.InvariantCulture) + " " + units[u];
        }
    }

    /// <summary>The string helpers under their short name.</summary>
    public static class StrEx
    {
        public static string Format(string format, params object[] args) { return StringHelper.Format(format, args); }

        /// <summary>The items as one cell: comma separated, but with spaces in a text table.</summary>
        public static string A_To_S(LineOutputFormat format, System.Collections.IEnumerable items)
        {
            var texts = new System.Collections.Generic.List<string>();
            foreach (var item in items) texts.Add(System.Convert.ToString(item, CultureInfo.InvariantCulture));
            return string.Join(format == LineOutputFormat.CSV ? " " : ", ", texts);
        }
    }
}
