using System.IO;
using System.Linq;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// Where a family's firmware baselines stand under the repository top: the reference tree (REF),
    /// the assembled baselines (ASM) and the installed ones (INSTALL). The folders are not in the
    /// code and are left blank.
    /// </summary>
    public class BaselineInfo
    {
        public static readonly BaselineInfo REF = new BaselineInfo("");
        public static readonly BaselineInfo ASM = new BaselineInfo("");
        public static readonly BaselineInfo INSTALL = new BaselineInfo("");

        public string Path { get; private set; }

        public BaselineInfo(string path) { Path = path; }

        /// <summary>The path under this tree, with the part's own folder taken out of it.</summary>
        public string Remove_PartID_From_Path(string path, PartID part_id)
        {
            var parts = (path ?? "").Split('\\', '/').Where(p => p != part_id.ToString());
            return System.IO.Path.Combine(new[] { Path }.Concat(parts).ToArray());
        }
    }
}
