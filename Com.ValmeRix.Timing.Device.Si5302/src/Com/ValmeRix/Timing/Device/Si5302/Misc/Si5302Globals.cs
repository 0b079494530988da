using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5302.IO;

namespace Com.ValmeRix.Timing.Device.Si5302.Misc
{
	public class Si5302Part : Part
	{
		public Si5302Part()
		{
			this.Family_ID = PartFamilyID.Si5302;
		}
	}

	/// <summary>
	/// The parts the Si5302 design meta knows. Their clock pins are data the code does not state, so
	/// their input and output lists are empty until it is supplied.
	/// </summary>
	public class Si5302PartDictionary : PartDictionary<Si5302Part>
	{
		internal Si5302PartDictionary()
		{
			Add(PartID.SI5302C, "Si5302C");
			Add(PartID.SI5303C, "Si5303C");
		}

		private void Add(PartID id, string name)
		{
			Add(id, new Si5302Part()
			{
				ID = id,
				Name = name,
				Inputs = new ClockInputList(new string[0]),
				Outputs = new ClockOutputList(new object[0]),
			});
		}
	}

	public static class Si5302Globals
	{
		public static readonly Si5302PartDictionary Parts = new Si5302PartDictionary();

		private static Si5302RegisterMap reg_map;

		/// <summary>
		/// Built on first use.
		/// </summary>
		public static Si5302RegisterMap Reg_Map
		{
			get { return reg_map ?? (reg_map = new Si5302RegisterMap()); }
		}

		public static readonly BundledProjectList Bundled_Projects = new BundledProjectList();
	}
}
