using System;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    /// <summary>
    /// The shared baseline utility for Si55xx (Si55xxPartFamilyService.Create_Baseline_Util). The
    /// family's baseline source and destination folders are not in this source, so asking for them
    /// refuses.
    /// </summary>
    public class Si55xxDUTBaselineUtil : DUTBaselineUtil
    {
        public Si55xxDUTBaselineUtil()
            : base(PartFamilyID.Si55xx)
        {
        }

        public override string Baseline_Source_Folder { get { throw new NotSupportedException("The Si55xx baseline source folder is not in this build."); } }

        public override string Baseline_Dest_Folder { get { throw new NotSupportedException("The Si55xx baseline destination folder is not in this build."); } }

        public override FormatID Source_Format { get { return FormatID.WorkingFolder; } }
    }
}
