namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// The VCO calculator's messages in the part's string resources (SI538X.Resources and
    /// MIS.Resources), which are not shipped: every entry reads as empty.
    /// </summary>
    internal static class SI538X
    {
        internal static class Resources
        {
            internal static string Misc_Si538xCalculateVCOAndAnalyzeFrequencies_InvalidFreq { get { return string.Empty; } }
            internal static string Misc_Si538xCalculateVCOAndAnalyzeFrequencies_InvalidFreqWithException { get { return string.Empty; } }
            internal static string Misc_Si538xCalculateVCOAndAnalyzeFrequencies_NoOutputFreqError { get { return string.Empty; } }
        }
    }

    internal static class MIS
    {
        internal static class Resources
        {
            internal static string Si538xCalculateVCOAndAnalyzeFrequencies_UnassignedOutputsError { get { return string.Empty; } }
        }
    }
}
