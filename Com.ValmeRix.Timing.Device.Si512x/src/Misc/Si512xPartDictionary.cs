using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
	/// <summary>
	/// The Si512x parts.
	/// </summary>
	public class Si512xPartDictionary : PartDictionary<Si512xPart>
	{
		internal Si512xPartDictionary()
		{
			// The parts whose N-divider count Si512xDesignMeta.Max_Num_N_Dividers knows; it throws for
			// any other part.
			Add(PartID.Si51210, "Si51210", true);
			Add(PartID.Si51211, "Si51211", true);
			Add(PartID.Si51214, "Si51214", true);
			Add(PartID.Si51218, "Si51218", true);
		}

		private void Add(PartID id, string name, bool perform_ssc)
		{
			this[id] = new Si512xPart()
			{
				ID = id,
				Name = name,
				Perform_SSC = perform_ssc,
				Supported_By_Wizard = true,
				Show_In_Wizard = true,
			};
		}
	}
}
