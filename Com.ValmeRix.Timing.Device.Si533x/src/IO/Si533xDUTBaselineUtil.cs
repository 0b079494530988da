/*
 * Adapts the shared baseline-processing base class to the Si533x family. It supplies the source
 * and destination baseline folders, both under the repository top directory, declares the source
 * files as 8-bit hex, and sets 1 as the lowest baseline ID to handle.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Numerics;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
    using T = Si533xDUTBaselineUtil;

    public class Si533xDUTBaselineUtil : DUTBaselineUtil
    {
        public Si533xDUTBaselineUtil()
            : base(PartFamilyID.Si533x, null)
        {
        }

        public override string Baseline_Source_Folder
        {
            // Path.Combine appends this Windows-style relative path to the repository top
            // directory, so both folders move if that root changes.
            get { return Path.Combine(RepoPaths.Repo_Top_Dir, @"si5332\mcu_code1\Release\Baselines1"); }
        }

        public override string Baseline_Dest_Folder
        {
            get { return Path.Combine(RepoPaths.Repo_Top_Dir, @"Data\Common\Baseline1"); }
        }

        protected override int Min_Baseline_ID_To_Process
        {
            get
            {
                return 1;
            }
        }

        public override FormatID Source_Format
        {
            get { return FormatID.HEX8; }
        }
    }
}
