namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    /// <summary>
    /// Names of the frequency-plan profiles: the profile strings of indexes 0 to 2.
    /// </summary>
    public static class Si533xConstants
    {
        public static readonly string Freq_Plan_Profile_Name = Si533xUtils.Get_Profile_String_From_Index(0);
        public static readonly string Freq_Plan_Profile_Name2 = Si533xUtils.Get_Profile_String_From_Index(1);
        public static readonly string Freq_Plan_Profile_Name3 = Si533xUtils.Get_Profile_String_From_Index(2);
    }
}
