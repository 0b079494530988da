namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>Where a password-protected feature is offered (the design meta's internal features).</summary>
    public enum PasswordScope
    {
        Internal,
    }

    /// <summary>
    /// The Si538x design meta's password-protected features, checked through the design library's
    /// feature locks (A.ZRL): each is a factory feature, and the check stays in force.
    /// </summary>
    public static class PasswordFeatures
    {
        public enum Feature
        {
            DSPLLB_DCO_MB_Mode,
            Si539x_Unlock_Everything,
            Si539x_Unlock_Inputs_And_Domain3,
        }

        public static bool Is_Unlocked(Feature feature, PasswordScope scope)
        {
            return global::A.ZRL.CZ(global::A.WXK.Unlocked);
        }
    }

    /// <summary>The grade list's unlock keys (Si538xDeviceGradeInfo: advanced-customer and engineering grades).</summary>
    public enum SemiKeyFlags
    {
        SemigeekLabs,
        Engineering,
    }

    /// <summary>The grade list's unlock check, through the design library's feature locks (A.ZRL): factory features, in force.</summary>
    public static class SemiUtils
    {
        public static bool Is_Unlocked(SemiKeyFlags key)
        {
            return global::A.ZRL.CZ(global::A.WXK.Unlocked);
        }
    }
}
