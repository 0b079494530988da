/*
 * Configures the shared baseline utility for the Si5332 family. The base constructor receives the
 * family ID, and fixed property overrides supply the source and destination folders under
 * Util.Repo_Top_Dir, the lowest baseline ID and the source format.
 */
using System.IO;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;


namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    public class Si5332DUTBaselineUtil : DUTBaselineUtil
    {

        public Si5332DUTBaselineUtil()
            : base(PartFamilyID.Si5332)
        {
        }

        // source overrides

        public override string Baseline_Source_Folder
        {
            get
            {
                // Path.Combine appends the relative part to the repository root. The backslashes
                // inside the literal are kept as written, so the result is a Windows-style path.
                return Path.Combine(Util.Repo_Top_Dir, @"Revision\24\b1924");
            }
        }

        public override string Baseline_Dest_Folder
        {
            get
            {
                return Path.Combine(Util.Repo_Top_Dir, @"Si5332\CS7946\Baselines\Current");
            }
        }

        protected override int  Min_Baseline_ID_To_Process
        {
            get
            {
                return 1;
            }
        }

        public override FormatID Source_Format
        {
            get
            {
                return FormatID.WorkingFolder;
            }
        }

    }

}
