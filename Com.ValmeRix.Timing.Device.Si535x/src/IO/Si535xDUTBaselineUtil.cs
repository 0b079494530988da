/*
 * Gives the generic baseline utility its Si535x settings: source and destination folders under the
 * repository top directory, named by string-table entries, and PSNV as source format.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using NativeInterop;
using System.IO;

namespace Com.ValmeRix.Timing.Device.Si535x.IO {
	public class Si535xDUTBaselineUtil : DUTBaselineUtil {

		public Si535xDUTBaselineUtil() : base(PartFamilyID.Si535x, null) {}

		public override string Baseline_Source_Folder {
			get {
				// The path is rebuilt on each read, so it follows the current repository top
				// directory.
				return Path.Combine(AppHelpers.Repo_Top_Dir, StringTable.GetString(6404));
			}
		}

		public override string Baseline_Dest_Folder {
			get {
				return Path.Combine(AppHelpers.Repo_Top_Dir, StringTable.GetString(6546));
			}
		}

		public override FormatID Source_Format {
			get {
				return FormatID.PSNV;
			}
		}

	} // class
} // namespace
