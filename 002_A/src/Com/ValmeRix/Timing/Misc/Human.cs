namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Numbers as a person reads them.
    /// </summary>
    public static class Human
    {
        /// <summary>
        /// A fraction (1 is 100%) in the first of ppm, ppb, ppt in which it is at least 1, for example "50ppm".
        /// </summary>
        public static string Rationalfraction_To_Formatted_Percent(RationalFraction value)
        {
            string[] units = { "ppm", "ppb", "ppt" };
            RationalFraction scaled = value;
            for (int i = 0; i < units.Length; i++)
            {
                scaled = scaled * 1000;
                if (i == 0) scaled = scaled * 1000;
                if (scaled >= 1 || scaled == 0 || i == units.Length - 1)
                    return scaled.Format(6) + units[i];
            }
            return value.ToString();
        }
    }
}
