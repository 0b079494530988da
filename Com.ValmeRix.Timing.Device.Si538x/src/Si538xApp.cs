namespace Com.ValmeRix.Timing.Device.Si538x
{
    /// <summary>
    /// The texts the divider limits put before a value they refuse. The code does not hold them,
    /// so each is blank.
    /// </summary>
    public static class Si538xApp
    {
        public static readonly string NotIntegerPrefix = string.Empty;
        public static readonly string FracNLessThanMinimumPrefix = string.Empty;
        public static readonly string FracNGreater7_5 = string.Empty;
    }
}
