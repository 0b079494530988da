namespace Com.ValmeRix.Timing.Misc
{
    public partial class RationalFraction
    {
        /// <summary>The Si55xx DCO settings' name for the decimals mode (HOL) they write with.</summary>
        public static class HalfOpenBound
        {
            public const HOL CEIL = HOL.Limit_To_Max_Decimal_Places;
        }

        /// <summary>The Si55xx PLL checks' name for the decimals mode (HOL) they write with.</summary>
        public static class UnitFormat
        {
            public const HOL ShowExtraUnit_NoBrace = HOL.Limit_To_Max_Decimal_Places;
        }
    }
}
