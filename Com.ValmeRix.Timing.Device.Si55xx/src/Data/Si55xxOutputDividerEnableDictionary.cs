/*
 * Holds per-output-divider enable flags and pairs of a PLL with an output divider. Default returns
 * a dictionary with every divider ID set to false, and a pair prints as the two abbreviated IDs
 * joined by " : ".
 */
using Com.ValmeRix.Timing.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
	public class Si55xxOutputDividerEnableDictionary : SerializableDictionary<Si55xxOutputDividerID, bool>
	{
		public Si55xxOutputDividerEnableDictionary() { }
		public static Si55xxOutputDividerEnableDictionary Default()
		{
			var result = new Si55xxOutputDividerEnableDictionary();
			foreach (var id in Utils.Enum_Values<Si55xxOutputDividerID>())
				result[id] = false;
			return result;
		}
	}

	public class Si55xxPLLOutputDividerCombination
	{
		public Si55xxPLLID PLL_ID;
		public Si55xxOutputDividerID Divider_ID;
		public Si55xxPLLOutputDividerCombination( Si55xxPLLID pll_id, Si55xxOutputDividerID divider_id )
		{
			PLL_ID = pll_id;
			Divider_ID = divider_id;
		}
		public override string ToString() => PLL_ID.ToAbbrvString() + " : " + Divider_ID.ToAbbrvString();
	}
}
