using System.Collections;
using Com.ValmeRix.Timing.Misc;

namespace A
{
    /// <summary>
    /// The PTP device's names for the file and text helpers of the device library.
    /// </summary>
    internal static class FileIOShim
    {
        public static void Delete(string path, bool should_quarantine) { FileUtils.Delete_File(path, should_quarantine); }
    }

    internal static class PTPExtensions
    {
        public static string ToStringEnum(this IEnumerable items, string separator) { return items.JoinText(separator); }
    }
}
