using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.Data
{
	/// <summary>
	/// The DSPLLs an input is assigned to, as the design's PLL IDs, as their indexes, and as the
	/// text of a clock list ("A B", "A,B" or "DSPLL A; DSPLL B").
	/// </summary>
	public static class DSPLLList
	{
		public static int[] To_DSPLL_Indexes<TPLLID>(this TPLLID[] plls) where TPLLID : struct
		{
			return (plls ?? new TPLLID[0]).Select(p => Convert.ToInt32(p)).ToArray();
		}

		/// <summary>
		/// Every word that names a PLL ID (case ignored, "DSPLL" left out); a word that names none
		/// throws, so the caller can list the line as an error.
		/// </summary>
		public static TPLLID[] Parse_DSPLL_List<TPLLID>(this string text) where TPLLID : struct
		{
			var result = new List<TPLLID>();
			foreach (string word in Regex.Split(text ?? "", @"[^A-Za-z0-9_]+"))
			{
				if (word.Length == 0 || string.Equals(word, "DSPLL", StringComparison.OrdinalIgnoreCase))
					continue;
				TPLLID id;
				if (!Enum.TryParse(word, true, out id) || !Enum.IsDefined(typeof(TPLLID), id))
					throw new FormatException(string.Format("'{0}' names no DSPLL", word));
				if (!result.Contains(id))
					result.Add(id);
			}
			return result.ToArray();
		}
	}
}
