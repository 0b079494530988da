/*
 * Checks whether a name is in a fixed list of strings. The first IsKnown call lazily builds a
 * lookup, and every later call reuses that same table. Duplicate entries in Names simply overwrite
 * the same key. A name added to Names is only picked up if it is added before the first IsKnown
 * call, because the lookup is never rebuilt.
 */
using Com.ValmeRix.Timing.Misc;
namespace A
{
	public static class KnownNames
	{
		public static string[] Names = new string[]{
			LN.H(8541),
			LN.H(8558),
			LN.H(8569),
			LN.H(8576),
			LN.H(8589),
			LN.H(8594),
			LN.H(8611),
			LN.H(8620),
			LN.H(8633),
			LN.H(8642),
			LN.H(8655),
			LN.H(8668),
			LN.H(8677),
			LN.H(8686),
			LN.H(8697),
			LN.H(8714),
			LN.H(8725),
			LN.H(8736),
			LN.H(8751),
			LN.H(8758),
			LN.H(8767),
			LN.H(8776),
			LN.H(8787),
			LN.H(8804),
			LN.H(1688),
			LN.H(8811),
			LN.H(8822),
			LN.H(8835),
			LN.H(8848),
			LN.H(8859),
			LN.H(8866),
			LN.H(8881),
			LN.H(8890),
			LN.H(8899),
			LN.H(8914),
			LN.H(8933),
			LN.H(8944),
			LN.H(8959),
			LN.H(8968),
			LN.H(8981),
			LN.H(9000),
			LN.H(9011),
			LN.H(9016),
			LN.H(9033),
			LN.H(9046),
			LN.H(9057),
			LN.H(9074),
			LN.H(9081),
			LN.H(9094),
			LN.H(9111),
			LN.H(9116),
			LN.H(9129),
			LN.H(9140),
			LN.H(9155),
			LN.H(9162),
			LN.H(9173),
			LN.H(9188),
			LN.H(9203),
			LN.H(9222),
			LN.H(9235),
			LN.H(9252),
			LN.H(9269),
			LN.H(9286),
			LN.H(9297),
			LN.H(9306),
			LN.H(9311),
			LN.H(9316),
			LN.H(9329),
			LN.H(9340),
			LN.H(9353),
			LN.H(9362),
			LN.H(2025),
			LN.H(9383),
			LN.H(9392),
			LN.H(9405),
			LN.H(9414),
			LN.H(9433)
		};

		private static FO<string, bool> lookup;

		public static bool IsKnown(string name)
		{
			if (lookup == null)
			{
				lookup = new FO<string, bool>();
				foreach (string e in Names) {
					lookup[e] = true;
				}
			}
			return lookup.ContainsKey(name);
		}
	}
}
