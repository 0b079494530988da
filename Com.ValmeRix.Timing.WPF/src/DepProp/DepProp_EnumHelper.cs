namespace Com.ValmeRix.Timing.WPF.DepProp {
    /// <summary>
    /// The enum helpers that the enum combo boxes import statically (using static); they call none of
    /// their members, so the classes hold none.
    /// </summary>
    public static class DepProp_EnumHelper {
    }

    /// <summary>The enum helper for one enum type (see DepProp_EnumHelper).</summary>
    public static class DepProp_EnumHelper<TEnum> {
    }
}
