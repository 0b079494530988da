namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>The conversion the Si5332 free-running output control calls.</summary>
    public partial class RationalFraction
    {
        public static RationalFraction ValueOf( double value ) { return new RationalFraction( value ); }
    }
}
