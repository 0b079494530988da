using System.Linq;
using System.IO;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.IO.I2C;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Device.Exceptions;
using Com.ValmeRix.Timing.Device.Fields;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
    /// <summary>
    /// SiMock1 DUT baseline utilities. 
    /// </summary>
    public class SiMock1DUTBaselineUtil : DUTBaselineUtil
    {
        /// <summary>
        /// Creates a new utility class.
        /// </summary>
        public SiMock1DUTBaselineUtil()
            : base(PartFamilyID.SiMock1, null)
        {
        }

        /// <summary>
        /// Gets the directory containing the app-specific baselines to read.
        /// </summary>
        public override string Baseline_Source_Folder
        {
            get
            {
                // Source baselines sit in a fixed subfolder under the repository top directory;
                // the relative path uses forward slashes, which Path.Combine keeps as given.
                return Path.Combine(A.GeneralUtils.Repo_Top_Dir, "Script_Generated_DUT_Baselines-New/Sources/cex/cex");
            }
        }

        /// <summary>
        /// Gets the directory containing the device-specific baselines that result from converting the application-specific baselines.
        /// </summary>
        public override string Baseline_Dest_Folder
        {
            get
            {
                // Converted baselines go to a family-named folder separate from the source folder,
                // so conversion output never lands among its inputs.
                return
                    Path.Combine(A.GeneralUtils.Repo_Top_Dir, "Script_Generated_DUT_Baselines-New/Sources/rom_baseline/SiMock1");
            }
        }

        /// <summary>
        /// Gets the first baseline ID (i.e., filename number) to process.
        /// </summary>
        protected override int Min_Baseline_ID_To_Process { get { return 1; } }

        /// <summary>
        /// Gets the format of the source baseline.
        /// </summary>
        public override FormatID Source_Format { get { return FormatID.DUT_Baseline_3; } }
    }
}
