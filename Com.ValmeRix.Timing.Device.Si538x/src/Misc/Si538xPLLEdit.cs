/*
 * Holds one parsed edit to a single PLL setting of an Si538x design. The constructor validates an
 * item keyword and value against the design, then stores the value in the one matching nullable
 * field, and ID reports which field that was. Item_Keywords lists the five items the constructor
 * accepts. Is_Supported_Item lets callers test a keyword before constructing an edit, which throws
 * ArgumentException on any rejected item or value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	public class Si538xPLLEdit : IPLLEdit, IDesignEdit
	{
		public int Index;
		/// <summary>
		/// After a successful construction exactly one of these five values is non-null; the rest
		/// stay null.
		/// </summary>
		public double? Bandwidth;
		public double? Fastlock_Bandwidth;
		public double? Holdover_Bandwidth;
		public double? Set_Threshold;
		public double? Clear_Threshold;
		
		public Si538xPLLEdit(Si538xDesign design, int pll_i, string item, string value)
		{
			this.Index = pll_i;
			var pll = design.Config.PLLs[pll_i];
			// Upper-casing lets mixed-case keywords match the upper-case literals compared below.
			item = item.ToUpper();
			if (item == "FASTLOCK_LOL_SET_THRESHOLD" || item == "FASTLOCK_LOL_CLEAR_THRESHOLD")
			{
				// Manual thresholds are refused while this PLL's loss-of-lock monitor has
				// Auto_Set_Thresholds on.
				if (design.Config.Monitor.LOL[pll.Index].Auto_Set_Thresholds)
				{
					throw new ArgumentException("Auto-Set Thresholds setting is [True] for " + pll.Name + ", skipping");
				}
				double? ppm = C1UtilsBase.Ppm_Value(value);
				// Ppm_Value signals an unparseable value by returning null, which is turned into
				// an exception here.
				if (ppm == null)
				{
					throw new ArgumentException($"Cannot parse {item} value {value}");
				}
				else 
				{
					switch (item)
					{
						case "FASTLOCK_LOL_SET_THRESHOLD":
							this.Set_Threshold = ppm;
							break;
						case "FASTLOCK_LOL_CLEAR_THRESHOLD":
							this.Clear_Threshold = ppm;
							break;
					}
				}
			}
			else
			{
				if (item == "BANDWIDTH" || item == "FASTLOCK_BANDWIDTH" || item == "HOLDOVER_BANDWIDTH") 
				{
					// All three bandwidth items need the Bandwidth feature; holdover bandwidth
					// also needs HoldoverBandwidth, checked below.
					if (!design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.Bandwidth, pll_i))
					{
						throw new ArgumentException($"{item} cannot be set for Si538x {pll.User_Name}");
					}
					else
					{
						double parsed;
						try
						{
							var fraction = Com.ValmeRix.Timing.Device.Misc.TimingUtils.Parse_Fraction_Expression(value, false);
							parsed = (double)RationalFraction.GA(fraction);
						}
						catch
						{
							throw new ArgumentException($"Cannot parse {item} value {value}");
						}
						switch (item)
						{
							case "BANDWIDTH":
								this.Bandwidth = parsed;
								break;
							case "FASTLOCK_BANDWIDTH":
								this.Fastlock_Bandwidth = parsed;
								break;
							case "HOLDOVER_BANDWIDTH":
								if (!design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.HoldoverBandwidth, pll.Index))
								{
									throw new ArgumentException($"{item} cannot be set for Si538x {pll.User_Name}");
								}
								else
								{
									this.Holdover_Bandwidth = parsed;
								}
								break;
						}
					}
				}
				else
				{
					throw new ArgumentException($"Item {item} not supported for PLLEdit");
				}
			}
		}
		
		public static bool Is_Supported_Item(string item)
		{
			return Item_Keywords().Any<string>(new Func<string, bool>((x) =>
			{
				// Uses an invariant-culture, case-insensitive comparison, so "bandwidth" is
				// accepted as BANDWIDTH.
				return x.Equals(item, StringComparison.InvariantCultureIgnoreCase);
			}));
		}
		
		public static IEnumerable<string> Item_Keywords()
		{
			yield return "BANDWIDTH";
			yield return "FASTLOCK_BANDWIDTH";
			yield return "HOLDOVER_BANDWIDTH";
			yield return "FASTLOCK_LOL_SET_THRESHOLD";
			yield return "FASTLOCK_LOL_CLEAR_THRESHOLD";
		}

		/// <summary>
		/// The item the edit sets.
		/// </summary>
		public Si538xPLLEditID ID
		{
			get
			{
				// The constructor sets exactly one field, so these checks just find it. An edit
				// with none of the first four set is reported as FASTLOCK_LOL_CLEAR_THRESHOLD
				// without Clear_Threshold being tested.
				if (Bandwidth.HasValue) return Si538xPLLEditID.BANDWIDTH;
				if (Fastlock_Bandwidth.HasValue) return Si538xPLLEditID.FASTLOCK_BANDWIDTH;
				if (Holdover_Bandwidth.HasValue) return Si538xPLLEditID.HOLDOVER_BANDWIDTH;
				if (Set_Threshold.HasValue) return Si538xPLLEditID.FASTLOCK_LOL_SET_THRESHOLD;
				return Si538xPLLEditID.FASTLOCK_LOL_CLEAR_THRESHOLD;
			}
		}
	}
}

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	/// <summary>
	/// The items a PLL edit sets (Item_Keywords), and the divider items the plan files' checks
	/// name (NPR, NPRNUM, DEN, DENNUM), which no edit sets.
	/// </summary>
	public enum Si538xPLLEditID
	{
		BANDWIDTH,
		FASTLOCK_BANDWIDTH,
		HOLDOVER_BANDWIDTH,
		FASTLOCK_LOL_SET_THRESHOLD,
		FASTLOCK_LOL_CLEAR_THRESHOLD,
		NPR,
		NPRNUM,
		DEN,
		DENNUM,
	}
}
