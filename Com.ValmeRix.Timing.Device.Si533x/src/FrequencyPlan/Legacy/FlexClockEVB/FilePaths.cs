using System.IO;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// The legacy planner's files shipped inside the library (resources of this assembly).
    /// </summary>
    internal static class FilePaths
    {
        internal static Stream GetEmbeddedFileStream(string fileName)
        {
            return A.IBL.NL(fileName);
        }
    }
}
