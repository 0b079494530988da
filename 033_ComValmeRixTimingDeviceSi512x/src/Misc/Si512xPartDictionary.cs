using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
	/// <summary>
	/// The Si512x parts that the family's pin lists, planners and power estimates name.
	/// </summary>
	public class Si512xPartDictionary : PartDictionary<Si512xPart>
	{
		internal Si512xPartDictionary()
		{
			Add(PartID.Si5120, "Si5120", false);
			Add(PartID.Si5121, "Si5121", false);
			Add(PartID.Si5122, "Si5122", false);
			Add(PartID.Si5123, "Si5123", false);
			Add(PartID.Si5124, "Si5124", true);
			Add(PartID.Si5125, "Si5125", true);
			Add(PartID.Si5126, "Si5126", true);
			Add(PartID.Si5128, "Si5128", true);
			Add(PartID.Si5129, "Si5129", true);
			Add(PartID.Si51210, "Si51210", false);
			Add(PartID.Si51211, "Si51211", false);
			Add(PartID.Si51214, "Si51214", false);
			Add(PartID.Si51218, "Si51218", false);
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
