using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
	/// <summary>
	/// Si512x-specific specialization of Part.
	/// </summary>
	public class Si512xPart : Part
	{
		public Si512xPart()
		{
			Family_ID = PartFamilyID.Si512xx;
		}

		/// <summary>Whether the part can spread its output spectrum.</summary>
		public bool Perform_SSC { get; set; }

		internal Si512xPart CloneSi512xPart()
		{
			var copy = (Si512xPart)Base_Clone();
			copy.Perform_SSC = Perform_SSC;
			return copy;
		}
	}
}
