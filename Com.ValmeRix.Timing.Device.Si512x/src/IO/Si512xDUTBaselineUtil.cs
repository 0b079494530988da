using System.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.IO
{
	/// <summary>
	/// Baseline folders for Si512x parts, under the repository top directory.
	/// </summary>
	public class Si512xDUTBaselineUtil : DUTBaselineUtil
	{
		public Si512xDUTBaselineUtil() : base(PartFamilyID.Si512xx, null) { }

		public override string Baseline_Source_Folder
		{
			get { return Path.Combine("Si512x", "baselines", "source"); }
		}

		public override string Baseline_Dest_Folder
		{
			get { return Path.Combine("Si512x", "baselines"); }
		}

		public override FormatID Source_Format
		{
			get { return FormatID.PSNV; }
		}
	}
}
