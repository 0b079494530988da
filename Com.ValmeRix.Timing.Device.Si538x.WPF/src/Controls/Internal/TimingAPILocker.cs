namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// The locked feature the internal XA/XB view asks about (TimingAPI.UnlockedFeatures): showing every grade for
    /// the SI driver tests is a factory feature, locked unless a known build is selected.
    /// </summary>
    internal static class TimingAPILocker
    {
        public const global::A.FeatureLocker.LocalFeatures TestSIDriver = global::A.FeatureLocker.LocalFeatures.FEATURE_FACTORY_ONLY;
    }
}
