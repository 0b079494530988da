namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>
    /// The DCO settings' messages in the part's localized string resources, which are not
    /// shipped: every entry reads as empty.
    /// </summary>
    internal static class LOC
    {
        internal static string SCH_NOT_IMPL { get { return string.Empty; } }
        internal static string FUNC_DCO_DIS { get { return string.Empty; } }
    }
}
