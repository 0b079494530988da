namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc
{
    /// <summary>
    /// Which scripts the export window offers. The factory-only script and planner-compare tabs are a factory
    /// feature: shown only while the factory features are unlocked (FeatureLocker); the check stays in force.
    /// </summary>
    internal static class ExportScriptOptions
    {
        public static bool ShowFactoryOnlyScript
        {
            get { return A.ZRL.CZ(A.WXK.Unlocked); }
        }
    }
}
