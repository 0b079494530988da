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

namespace Com.ValmeRix.Timing.Device.Si538x
{
    /// <summary>The features that only engineering builds offer (the MCU configurations' engineering values).</summary>
    public enum Feature
    {
        Engineering,
    }

    /// <summary>The engineering features' check, through the design library's feature locks (A.ZRL): factory features, in force.</summary>
    public static class Features
    {
        public static bool Is_Enabled(Feature feature)
        {
            return global::A.ZRL.CZ(global::A.WXK.Unlocked);
        }
    }

    /// <summary>How far a special feature is switched on.</summary>
    public enum SFRLevel
    {
        Off,
        On,
    }

    /// <summary>
    /// The special features the design meta shows only when they are unlocked (hex views, the
    /// advanced wireless option), through the design library's feature locks (A.ZRL): factory
    /// features, in force.
    /// </summary>
    public static class SFR
    {
        public enum Flag
        {
            Show_Hex,
            Advanced_Wireless,
        }

        public static bool Is_Set(Flag flag, SFRLevel level)
        {
            return level == SFRLevel.On && global::A.ZRL.CZ(global::A.WXK.Unlocked);
        }
    }
}
