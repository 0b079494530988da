using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x.IO;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
	/// <summary>
	/// The shared Si512x tables: parts, register map, supply voltages and the input clock name.
	/// </summary>
	public static class Si512xGlobals
	{
		/// <summary>Name of the device's input clock.</summary>
		public static readonly string Device_In = "CKIN1";

		public static readonly Si512xPartDictionary Parts = new Si512xPartDictionary();

		/// <summary>The register map resource that every Si512x part shares.</summary>
		public const string Regmap_Resource_Filename = "Si512x_regmap.xml";

		private static Si512xRegisterMap reg_map;

		/// <summary>
		/// The register map of a part, loaded on first use and shared after that.
		/// </summary>
		public static Si512xRegisterMap Reg_Map(PartID part_id)
		{
			if (reg_map == null)
				reg_map = new Si512xRegisterMap(Regmap_Resource_Filename);
			return reg_map;
		}

		/// <summary>
		/// The VDD choices of each part, in volts; the last is the default.
		/// </summary>
		public static readonly Dictionary<PartID, double[]> VDD_Supply_Voltages = Each_Part(new double[] { 2.5, 3.3 });

		/// <summary>
		/// The VDDO choices of each part, in volts; the last is the default.
		/// </summary>
		public static readonly Dictionary<PartID, double[]> VDDO_Supply_Voltages = Each_Part(new double[] { 2.5, 3.3 });

		/// <summary>
		/// Every part and revision has one production baseline so far.
		/// </summary>
		public static int Latest_Production_Baseline_ID(PartID part_id, Si512xDeviceRevision revision)
		{
			return 1;
		}

		private static Dictionary<PartID, double[]> Each_Part(double[] voltages)
		{
			var ret = new Dictionary<PartID, double[]>();
			foreach (PartID id in Parts.Keys)
				ret[id] = voltages;
			return ret;
		}
	}
}
