namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    /// <summary>
    /// Profile names of the clocks. A clock's profile is set only in a multi-profile design (and
    /// on Si5338/Si5339 inputs); every other clock has none, and it is the default profile.
    /// </summary>
    public static class ProfileName
    {
        public const string DEFAULT = null;
    }
}
