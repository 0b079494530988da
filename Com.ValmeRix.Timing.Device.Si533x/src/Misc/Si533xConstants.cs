namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    /// <summary>
    /// Names of the frequency-plan profiles, as the Si5335 plan's configs carry them.
    /// </summary>
    public static class Si533xConstants
    {
        public static readonly string Freq_Plan_Profile_Name = Data.Si533xProfile.NVM;
        public static readonly string Freq_Plan_Profile_Name2 = Data.Si533xProfile.Profile_1;
        public static readonly string Freq_Plan_Profile_Name3 = Data.Si533xProfile.Profile_2;
    }
}
