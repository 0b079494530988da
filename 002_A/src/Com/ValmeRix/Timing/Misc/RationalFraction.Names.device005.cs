namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// The names under which the device controls (005) format a value: Format_QMN an integration
    /// bandwidth, Format a plain number with up to max_decimal_places decimals.
    /// </summary>
    public partial class RationalFraction
    {
        public string Format_QMN() { return Format_Frequency(); }

        public string Format(int max_decimal_places) { return ToFormattedString(FormatMode.Normal, HKL.UnitID.None, JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, max_decimal_places); }
    }
}
