/*
 * Two list classes hold a design's per-pin clock settings: one for clock inputs and one for clock
 * outputs. The input list builds its items in the order of the design metadata's input pins,
 * reusing earlier configs by name and renumbering them. Its indexer sends one reserved clock name
 * to the design's reference clock. A frequency change on a non-ZDB input is re-raised on every ZDB
 * input. The output list filters by PLL, adds an LVCMOS warning to the base check, and carries
 * clock renames into JESD204 DCLK names. Both lists write each item's settings into a
 * PyCBProDictionary in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Device.Data;
using static Com.ValmeRix.Timing.Device.PyDesign.PyCBProEngine;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Misc;
using HowVersionedAttribute = Com.ValmeRix.Timing.Device.VersionTolerantAttribute;


namespace Com.ValmeRix.Timing.Device.Si55xx.Data {
	[Serializable]
	[HowVersioned]
	public class Si55xxDesignClockInputConfigList : DesignClockInputConfigList<Si55xxInputConfig, Si55xxDesign>, IDefineConfig {
		public Si55xxDesignClockInputConfigList() {
		}

		/// <summary>The list's own property changes (its count and items), open to the views that listen to them.</summary>
		public new event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
			add { base.PropertyChanged += value; }
			remove { base.PropertyChanged -= value; }
		}

		/// <summary>
		/// Starts from no prior configs, so every input pin gets a fresh default config through
		/// Reset.
		/// </summary>
		public Si55xxDesignClockInputConfigList(Si55xxDesign design)
				: base(design, Enumerable.Empty<string>()) {
			Reset(Enumerable.Empty<Si55xxInputConfig>());
		}

		/// <summary>
		/// Keeps each old input whose name still matches a metadata pin; old inputs with no
		/// matching pin are dropped.
		/// </summary>
		public Si55xxDesignClockInputConfigList(Si55xxDesign design, Si55xxDesignClockInputConfigList old_inputs)
				: base(design, Enumerable.Empty<string>()) {
			Reset(old_inputs);
		}

		/// <summary>
		/// Example: three inputs, two included in the plan, one of those ZDB, gives 1.
		/// </summary>
		public int Num_Non_ZDB_Included_In_Freq_Plan
			{ get { return Items.Count(a => a.Include_In_Freq_Plan && !a.Is_ZDB); } }

		public override Si55xxInputConfig this[string clock_name] {
			get {
				// This name never matches a list item; it resolves to the design's reference clock
				// instead of the base lookup.
				if (clock_name == Const.CLOCK_NAME_PON_PLLB)
					return Design.Config.Reference.Clock;
				return base[clock_name];
			}
		}

		public IEnumerable<Si55xxInputConfig> Find_By_PLL(Si55xxPLLID pll_id)
			{ return Items.Where(a => a.Is_Assigned_To_PLL(pll_id) && a.Mode != ClockConfigMode.Unused); }

		public void Write(PyCBProDictionary vars) {
			foreach (var config in Items)
				config.Write(vars);
		}

		protected override Si55xxInputConfig Default(int index, string name)
			{ return new Si55xxInputConfig(Design, index, name); }

		public override void Post_Deserialize(Si55xxDesign design) {
			base.Post_Deserialize(design);
		}

		/// <summary>
		/// Only non-ZDB frequency changes fan out; the changed item itself is excluded, and the
		/// base notification still runs afterwards for every property.
		/// </summary>
		protected override void OnItemPropertyChanged(object item, string property_name) {
			var config = item as Si55xxInputConfig;
			if (property_name == ClockFrequency.Frequency_Key && !config.Is_ZDB) {
				foreach (var a in Items.Where(a => a != item && a.Is_ZDB))
					a.OnPropertyChanged(property_name);
			}

			base.OnItemPropertyChanged(item, property_name);
		}

		/// <summary>
		/// Index is taken from Count just before each Add, so items are numbered in pin order.
		/// Example: pins X and Y with only Y among the old inputs gives a new X at 0 and the reused
		/// Y renumbered to 1.
		/// </summary>
		internal void Reset(IEnumerable<Si55xxInputConfig> old_inputs) {
			var old_ary  = old_inputs.ToArray();
			foreach (var si in Design.Meta.Inputs().Select(a => a.Pin_Name_Short)) {
				// If several old inputs share a name, the first one wins.
				var old = old_ary.FirstOrDefault(a => a.Name == si);
				if (old == null)
					old = new Si55xxInputConfig(Design, Count, si);
				else
					old.Index = Count;
				Add(old);
			}
		}
	} // Si55xxDesignClockInputConfigList


	//---- Output

	[Serializable]
	[HowVersioned]
	public class Si55xxDesignClockOutputConfigList
			: DesignClockOutputConfigList<Si55xxOutputConfig, Si55xxDesign>,
					IEnumerable<Si55xxOutputConfig>, System.Collections.IEnumerable, IDefineConfig {
		public Si55xxDesignClockOutputConfigList() {
		}

		public Si55xxDesignClockOutputConfigList(Si55xxDesign design)
				: base(design) {
		}

		/// <summary>
		/// The result is a deferred query. Unused outputs are always left out, and ZDB outputs are
		/// kept only when include_zdb is true.
		/// </summary>
		public IEnumerable<Si55xxOutputConfig> Find_By_PLL(Si55xxPLLID pll_id, bool include_zdb) {
			var ary = Items.Where(a => a.PLL == pll_id && a.Mode != ClockConfigMode.Unused);
			if (!include_zdb)
				ary = ary.Where(a => !a.Is_ZDB);

			return ary;
		}

		public override DesignCheckResult Check(bool ignore_incomplete_data_entry) {
			var ret = base.Check(ignore_incomplete_data_entry);

			// One warning is added however many included LVCMOS outputs there are.
			if (Items.Any(a => a.Include_In_Freq_Plan && a.Format.Is_LVCMOS))
				ret.Add_Warning(
						PlanCalc.Automatic,
						"An LVCMOS output has been detected. " +
								"This output should be connected to an input clock with " +
								"a Mode setting of \"Vcom Bias\" to avoid supply overload.");

			return ret;
		}

		public void Write(PyCBProDictionary vars) {
			foreach (var config in Items)
				config.Write(vars);
		}

		protected override Si55xxOutputConfig Default(int index, string clock_name)
			{ return new Si55xxOutputConfig(Design, index, clock_name); }

		/// <summary>
		/// For each output, break stops after the first pair that matches. Example: with renames
		/// A→B and B→C, an output whose DCLK_Name is A ends as B, not C.
		/// </summary>
		protected override void Custom_Name_Change_Handler(Dictionary<string, string> old_to_new_name) {
			foreach (var config in this) {
				foreach (var pair in old_to_new_name) {
					var old_name = pair.Key;
					var new_name = pair.Value;
					// When old_name is not null, outputs without JESD204 settings compare null and
					// are skipped.
					if (config.JESD204?.DCLK_Name == old_name) {
						Trace.Used_For_Debug(
								"In output " + config.Name +
								", changing DCLK_Name from \"" + old_name + "\" to \"" + new_name + "\".");
						config.JESD204.DCLK_Name = new_name;
						break;
					}
				}
			}
		}
	}
}
