using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Si55xxPart = Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxPart;
using Com.ValmeRix.Timing.Core.Drivers;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data {
	public class Si55xxDesignMeta : DesignMeta<Si55xxDesign, Si55xxConfig, Si55xxInputConfig,
		Si55xxOutputConfig, Si55xxPLLID, DummyDesignProfiles> {

		public Si55xxDesignMeta(Si55xxDesign design)
			: base(design) {
		}

		public override TimingUIUtilsWriteTarget Timing_UI_Utils_Write_Scheme { get { return TimingUIUtilsWriteTarget.Si5500X; } }

		#region Key Properties

		#region Synthesizer Attributes

		/// <summary>
		/// When the config has a PLL table, its count wins over the part's nominal PLL count.
		/// </summary>
		public override int Num_PLLs_Avail { get { if (Config.PLLs != null) return Config.PLLs.Count; else return Design.Part.Num_PLLs; } }

		// True if this device has individually accessible JESD clock outputs, false if it only has "paired" clock pins
		public override bool Supports_JESD204_Output_Pairing {
			get {
				return true;
			}
		}

		// True if this device has individually accessible 1PPS clock outputs, false if it only has "paired" clock pins
		public override bool Supports_1PPS_Output_Pairing {
			get {
				return true;
			}
		}

		public bool Has_JESD204_Output {
			get {
				return Assigned_Outputs().Any(X => X.JESD204?.Is_JESD ?? false);
			}
		}

		// Si55xx does not have a spur specification per se... it does need to run worst-case power estimator instead of using max brands
		public bool Run_Worst_Case_Power_Estimate {
			get {
				return true;
			}
		}

		public bool Supports_ZDB {
			get {
				return true;
			}
		}

		public bool Supports_Planner_Priority {
			get {
				return false;
			}
		}

		public bool Supports_Planner_Priority_For_Current_Configuration {
			get {
				return false;
			}
		}

		public bool Has_Fixed_Planner_Priority_Mode {
			get {
				return false;
			}
		}

		/// <summary>
		/// IN0 is restricted only on the QFN72 package and only for write revisions earlier than E.
		/// </summary>
		public bool Restrict_IN0 { get { return Design.Die_Revision_For_Write < Si55xxDieRevision.E && (Config.Package == Si55xxPackageID.QFN72); } }

		public Si55xxInputConfig Input_Manually_Selected(Si55xxPLLID pll_id) {
			Si55xxInputClockSelect select = Config.PLLs[pll_id].Input_Clock_Select;

			// An input is returned only when the mode is Manual with Register. Any other selection
			// returns null.
			if (select.Select_Mode != Si55xxInputClockSelect.SelectMode.Manual) return null;

			if (select.Manual_Mode != Si55xxInputClockSelect.ManualMode.Register)
				return null;

			// Grab the forced input if in freerun mode; otherwise, the forced input is unused:
			Si55xxInputConfig forced_input = select.Manual_Default_Input;

			if (forced_input != null && forced_input.Mode == ClockConfigMode.Free_Running) {
				return forced_input;
			}

			// Fallback case... this might work in a recall of a device that has only one input:
			if (this.Config.Inputs.Num_Non_ZDB_Included_In_Freq_Plan == 1) {
				return this.Config.Inputs.Items.FirstOrDefault(X => X.Mode == ClockConfigMode.Free_Running);
			}

			return null;
		}

		public bool Has_Non_Zero_Static_Phase_Delay_Configured { get { return false; } }

		public bool Show_HSW_Helper { get { return false; } }

		public bool Supports_DCO {
			get {
				return true;
			}
		}

		public bool Supports_DCO_FINC_FDEC_Pin {
			get {
				return false;
			}
		}

		public bool Supports_DCO_FINC_FDEC_Registers {
			get {
				// This is always false, because registers are not offered even though DCO is.
				return Supports_DCO && false;
			}
		}

		public bool Supports_DCO_FINC_FDEC {
			get {
				return Supports_DCO_FINC_FDEC_Registers || Supports_DCO_FINC_FDEC_Pin;
			}
		}

		public string Independent_PLL_Names { get { return "A and R"; } }

		public bool Has_Configurable_Comms { get { return true; } }

		public bool PLL_Shares_Input_With_Another_PLL(Si55xxPLLID pll_id) {
			// Inputs are checked with ZDB included, so a ZDB input shared with another PLL also
			// counts as shared.
			return Assigned_Inputs(pll_id, true).Any(X => X.Helper.PLLs_Assigned_To().Any(Y => Y.ID != pll_id));
		}

		public string DCO_App_Note_Name { get { return ""; } }
		public string DCO_App_Note_URL { get { return ""; } }

		#endregion

		#region Generic Hooks

		public override bool Has_Register_Export_Pre_Post_Write_Sequence { get { return false; } } //old Si5328 exports had a write back to register 136, seems unneeeded these days

		public override bool Supports_Crosstalk_Optimizer { get { return false; } }

		public override bool Supports_Design_ID { get { return true; } }

		#endregion

		#region Project File I/O

		public bool Supports_I2C { get { return true; } }

		public string Base_I2C_Address_Programming_Explain { get { return "Do not enter the I2C read/write bit.  E.g. if the device expects an address of 0xC0/0xC1, enter 0xC0."; } }

		#endregion

		#endregion

		#region Exporting Current Configuration

		// Display-level info

		public string Q_Description {
			get {
				// The part number is the output count minus one. For example, 8 outputs give
				// "Si7".
				return string.Format("Si{0} has not been tested in QDesigner", Design.Part.Num_Outputs - 1);
			}
		}

		public IEnumerable<Si55xxPackageID> Supported_Packages {
			get {
				yield return Si55xxPackageID.QFN72;
				yield return Si55xxPackageID.QFN120;
			}
		}

		public IEnumerable<Si55xxPLLID> PLL_IDs() {
			yield return Si55xxPLLID.R;
			yield return Si55xxPLLID.A;
			yield return Si55xxPLLID.B;
		}

		public string PLL_User_Name(Si55xxPLLID pll_id) {
			return Config.PLLs[pll_id].User_Name;
		}

		public string PLL_Name(Si55xxPLLID pll_id) {
			return Config.PLLs[pll_id].Name;
		}

		public bool Is_PLL_Used(Si55xxPLLID pll_id) {
			// Bugtracker 19492 - used+unused is possible on folaga once you change the power mode (Si55xx config is more complicated).
			if (Config.PLLs.ContainsKey(pll_id))
				return Config.PLLs[pll_id].Enabled;
			else
				return false;
		}

		public int Num_PLLs_Avail_For_Input(int clock_i) {
			return Config.PLLs.Values.Count(X => X.Is_Assignable_To_Input(clock_i));
		}

		public int Num_PLLs_Avail_For_Output(int clock_i) {
			return Config.PLLs.Values.Count(X => X.Is_Assignable_To_Output(clock_i));
		}

		public IEnumerable<Si55xxPLLConfig> Assigned_PLLs() {
			return Config.PLLs.Values.Where(X => X.Enabled);
		}

		public IEnumerable<Si55xxInputConfig> Assigned_Inputs(Si55xxPLLID pll_id, bool include_zdb = false) {
			return Config.PLLs[pll_id].Inputs.Used_Clocks(include_zdb);
		}

		public IEnumerable<Si55xxOutputConfig> Assigned_Outputs(Si55xxPLLID pll_id, bool include_zdb) {
			return Config.Outputs.Find_By_PLL(pll_id, include_zdb);
		}

		public IEnumerable<Si55xxOutputConfig> Assigned_Outputs(Si55xxOutputDividerID id, bool include_zdb) {
			var outputs = Assigned_Outputs().Where(X => X.Divider == id);
			if (!include_zdb) outputs = outputs.Where(X => !X.Is_ZDB);
			return outputs;
		}

		public string Assigned_Input_Names(Si55xxPLLID pll_id, bool include_zdb) {
			return Config.PLLs[pll_id].Inputs.Used_Clock_Names(include_zdb);
		}

		public bool Is_Input_Assigned(string input_name, Si55xxPLLID pll_id) {
			return Assigned_Inputs(pll_id, true).Any(X => X.Name == input_name);
		}

		public IEnumerable<Si55xxInputConfig> Inputs_And_Ref() {
			// Configured inputs come first and the reference clock comes last, exactly once.
			foreach (Si55xxInputConfig clock in Config.Inputs)
				yield return clock;

			yield return Config.Reference.Clock;
		}

		public IEnumerable<Si55xxInputConfig> LOS_Clocks(bool filter_by_device_rev) {
			throw new NotSupportedException();
		}

		public override void Enable_Input(string clock_name, string freq_expression, params int[] pll_indexes_assigned_to) {
			// This is reflected from a common UI
			throw new NotSupportedException("Use enable_input(string, string, Si55xxPLLID...)");
		}

		/// <summary>
		/// The frequency is set and the clock is made Free_Running before the PLL assignment, so
		/// the input is active by the time it is linked.
		/// </summary>
		public void Enable_Input(string clock_name, string freq_expression, params Si55xxPLLID[] pll_indexes_assigned_to) {
			Si55xxInputConfig clock = Config.Inputs[clock_name];
			clock.Frequency_User = freq_expression;
			clock.Mode = ClockConfigMode.Free_Running;

			Assign_Input_PLLs(clock_name, pll_indexes_assigned_to);
		}

		public void Enable_Input(int clock_index, Si55xxInputBufferMode buffer_mode, string freq_expression, params Si55xxPLLID[] pll_indexes_assigned_to) {
			Si55xxInputConfig clock = Config.Inputs[clock_index];
			Enable_Input(clock.Name, buffer_mode, freq_expression, pll_indexes_assigned_to);
		}

		public void Enable_Input(string clock_name, Si55xxInputBufferMode buffer_mode, string freq_expression, params Si55xxPLLID[] pll_indexes_assigned_to) {
			Si55xxInputConfig clock = Config.Inputs[clock_name];
			clock.Buffer_Mode = buffer_mode;
			clock.Frequency_User = freq_expression;
			clock.Mode = ClockConfigMode.Free_Running;

			Assign_Input_PLLs(clock_name, pll_indexes_assigned_to);
		}

		public void Assign_Input_PLLs(string clock_name, params Si55xxPLLID[] pll_indexes_assigned_to) {
			// First: make sure this clock doesn't belong to any PLL unless it's in the set being assigned
			foreach (var _ in Config.PLLs.Values) {
				var clk = _.Inputs[clock_name];
				clk.Assigned = pll_indexes_assigned_to.Contains(_.ID);
			}
		}

		public override IPhaseNoiseSimulator Create_Phase_Noise_Simulator() {
			throw new NotSupportedException();
		}

		public override bool Supports_Export(StandardExportID id) {
			// The register burst export is always allowed. The register map is allowed only at the
			// internal feature level, and every other export is refused.
			if (id == StandardExportID.RegBurstSi55xx)
				return true;
			else if (id == StandardExportID.Regmap)
				return FeatureAccess.Is_Enabled(FeatureLevel.Internal);

			return false;
		}

		public override int Num_PLLs_Used(bool configurable_only) {
			return Assigned_PLLs().Count();
		}

		public IEnumerable<Si55xxOutputDividerID> Output_Divider_IDs() {
			// Si55xx divider IDs:
			yield return Si55xxOutputDividerID.Q_Div;
			yield return Si55xxOutputDividerID.ID_A;
			yield return Si55xxOutputDividerID.ID_B;
			yield return Si55xxOutputDividerID.VCXO;
		}

		public IEnumerable<Si55xxOutputDividerID> Nx_Divider_IDs() {
			return Output_Divider_IDs().Where(X => X.ToString().StartsWith("VCXO"));
		}

		public bool Is_Output_Divider_Used(Si55xxOutputDividerID source) {
			return Output_Dividers_Enabled().Any(X => X.Divider_ID == source);
		}

		public IEnumerable<Si55xxOutputDividerID> Output_Divider_IDs_Enabled() {
			return Output_Dividers_Enabled().Select(X => X.Divider_ID);
		}

		public IEnumerable<Si55xxOutputDividerID> Dividers_Needing_Assignment_To_Output() {
			// SYS clocks don't need to be reassigned, but outputs with dividers that are not in freq plan (e.g. DCO... might also happen with ZDB off)
			List<Si55xxOutputDividerID?> used_dividers = Config.Outputs.Items.Where(X => X.Mode != ClockConfigMode.Unused).Select(X => X.Divider).Distinct().ToList();

			foreach (var divider in Output_Divider_IDs_Enabled())
				if (!used_dividers.Contains(divider))
					yield return divider;
		}

		/// <summary>
		/// Returns the new output dividers... on Si55xx, the new output dividers are dependent on PLL:
		///     IF triple loop enabled && PLL A enabled, B and R have VCXO mode/bufers, PLL A gets Q, ID, IB+VCXO
		///     IF not A and B:  R gets Q, PLL gets standard, +VCXO if triple loop
		/// </summary>
		public IEnumerable<Si55xxPLLOutputDividerCombination> Output_Dividers_Enabled() {
			// Pairs come out in Config.PLLs order and then in Output_Divider_IDs order. Callers
			// that take the first match for a divider rely on this order.
			foreach (var pll in Config.PLLs.Values) {
				if (pll.Enabled) {
					foreach (var div_id in Output_Divider_IDs()) {
						if (Is_Output_Divider_Enabled(pll.ID, div_id))
							yield return new Si55xxPLLOutputDividerCombination(pll.ID, div_id);
					}
				}
			}
		}

		/// <summary>
		/// Returns all Si55xx (PLL,div) combinations that must exist regardless of enable state.
		/// In tripleloop, this is PLL A with the Q divider; otherwise it is PLL R with the Q divider.
		/// Every other enabled PLL is linked to its standard divider.
		/// </summary>
		public IEnumerable<Si55xxPLLOutputDividerCombination> Output_Dividers_Fixed() {
			// In triple loop, A owns Q and R is skipped entirely. Otherwise R owns Q. Every
			// remaining PLL yields its standard divider only while it is enabled, so a disabled
			// PLL adds nothing.
			foreach (var pll in Config.PLLs.Values) {
				if (Config.Topology.Triple_Loop) {
					if (pll.ID == Si55xxPLLID.A) {
						yield return new Si55xxPLLOutputDividerCombination(Si55xxPLLID.A, Si55xxOutputDividerID.Q_Div);
						continue;
					}

					if (pll.ID == Si55xxPLLID.R)
						continue;
				} else { 
					if (pll.ID == Si55xxPLLID.R) {
						yield return new Si55xxPLLOutputDividerCombination(Si55xxPLLID.R, Si55xxOutputDividerID.Q_Div);
						continue;
					}
				}

				if (pll.Enabled) 
					yield return new Si55xxPLLOutputDividerCombination(pll.ID, pll.Standard_Output_Divider);
			}
		}

		public bool Is_Output_Divider_Enabled(Si55xxPLLID pll_id, Si55xxOutputDividerID divider_id) {

			// DCO sign doesn't use an nx divider on Si55xx
			if (divider_id == Si55xxOutputDividerID.VCXO)
				return false;

			// In triple loop, R doesn't get anything but Q div
			if (pll_id == Si55xxPLLID.R && divider_id != Si55xxOutputDividerID.Q_Div)
				if (Config.Topology.Triple_Loop)
					return false;

			// A pair listed by Output_Dividers_Fixed always wins, and a divider pinned to some
			// other PLL is refused here, so a fixed divider is never enabled for two PLLs. Only
			// dividers that are not pinned fall through to the PLL's own Output_Divider_Enable
			// setting.
			if (Output_Dividers_Fixed().Any(X => X.PLL_ID == pll_id && X.Divider_ID == divider_id))
				return true;
			else if (Output_Dividers_Fixed().Any(X => X.Divider_ID == divider_id))
				return false;

			var pll = Config.PLLs[pll_id];
			if (pll.Enabled) {
				return pll.Output_Divider_Enable[divider_id];
			}

			return false;
		}

		public Si55xxNxDividerLocation Output_Divider_Location(Si55xxOutputDividerID div_id) {
			// The first enabled pair for the divider decides where it sits. A divider with no
			// enabled pair is Unused.
			Si55xxPLLOutputDividerCombination pll_div = Output_Dividers_Enabled().FirstOrDefault(X => X.Divider_ID == div_id);

			if (pll_div == null)
				return Si55xxNxDividerLocation.Unused;

			// In triple loop, the ID_A divider is outside
			if (pll_div.Divider_ID == Si55xxOutputDividerID.ID_A && Config.Topology.Triple_Loop)
				return Si55xxNxDividerLocation.Outside;

			// An enabled divider that is not its PLL's standard divider counts as cascaded outside
			// the loop.
			if (Config.PLLs[pll_div.PLL_ID].Standard_Output_Divider != pll_div.Divider_ID)
				return Si55xxNxDividerLocation.Outside;

			return Si55xxNxDividerLocation.Inside;
		}

		public string Output_Divider_Combo_Label(Si55xxOutputDividerID div_id, Si55xxOutputConfig output = null) {
			var pll_div = Output_Dividers_Enabled().FirstOrDefault(X => X.Divider_ID == div_id);

			var lab = Misc.Si55xxUtils.Long_Label(div_id, output);

			// VCXO buffer outputs get the bare label with no PLL suffix.
			if (output != null && output.Is_VCXO_Buffer)
				return lab;
			else if (pll_div == null)
				return lab + " (PLL not enabled)";
			else
				return lab + " (" + Config.PLLs[pll_div.PLL_ID].User_Name + " output)";
		}

		public Si55xxPLLConfig Output_Divider_PLL(Si55xxOutputDividerID div_id) {
			var pll_div = Output_Dividers_Enabled().FirstOrDefault(X => X.Divider_ID == div_id);
			if (pll_div == null)
				return null;

			return Config.PLLs[pll_div.PLL_ID];
		}

		/// <summary>
		/// Returns the PLL that controls a DCO mapping (e.g. MA, MA_VCXO, or R_VCXO)
		/// </summary>
		public Si55xxPLLConfig DCO_Divider_PLL(Si55xxDCODividerID dco_div_id) {
			// Names that start with Q_VCXO, and IDA and IDB, are mapped through the output divider and
			// resolve to whichever PLL currently has that divider enabled. That PLL may be null when
			// none has it enabled. Other IDs map straight to A, B or R, and anything else throws.
			if (dco_div_id.ToString().StartsWith("Q_VCXO") || dco_div_id == Si55xxDCODividerID.IDA || dco_div_id == Si55xxDCODividerID.IDB)
				return Output_Divider_PLL(Misc.Si55xxUtils.Output_Divider(dco_div_id));

			switch (dco_div_id) {
				case Si55xxDCODividerID.MA:
					return Config.PLLs[Si55xxPLLID.A];
				case Si55xxDCODividerID.MB:
					return Config.PLLs[Si55xxPLLID.B];
				case Si55xxDCODividerID.MRV:
					return Config.PLLs[Si55xxPLLID.R];
			}

			throw new NotSupportedException();
		}

		public string Nx_Setting_Prefix(Si55xxOutputDividerID div_id) {
			if (div_id == Si55xxOutputDividerID.Q_Div) {
				throw new ArgumentException();
			}

			// The prefix is "N" followed by the enum name, for example ID_A gives "NID_A". Q_Div
			// has no Nx setting, so it throws.
			return "N" + div_id;
		}

		/// <summary>
		/// Si55xx features a complex topology.  At time of writing, bugtracker 24398, some people kept asking us to 
		/// check it.
		/// </summary>
		public DesignCheckResult Check_Output_Divider_Topology() {
			DesignCheckResult result = new DesignCheckResult();

			// Ensure only 1 or zero plls per enabled output divider
			Dictionary<Si55xxOutputDividerID, List<Si55xxPLLID>> plls_by_divider = new Dictionary<Si55xxOutputDividerID, List<Si55xxPLLID>>();
			// A divider can appear once for each PLL that enables it. Grouping by divider exposes
			// any divider claimed by more than one PLL, and each such divider adds one No_Solution
			// error. An empty result means no conflict.
			foreach (Si55xxPLLOutputDividerCombination div in this.Output_Dividers_Enabled()) {
				if (!plls_by_divider.ContainsKey(div.Divider_ID))
					plls_by_divider[div.Divider_ID] = new List<Si55xxPLLID>();

				plls_by_divider[div.Divider_ID].Add(div.PLL_ID);
			}

			foreach (var kvp in plls_by_divider) {
				var div_id = kvp.Key;
				var plls = plls_by_divider[div_id];
				if (plls.Count > 1)
					result.Add_Error(PlanCalc.No_Solution, "{0} Divider feeds more than 1 PLL used in Frequency Plan ({1})", div_id.Display(), plls.Select(X => X.Display()).Join(", "));
			}

			return result;
		}

		/// <summary>
		/// Si55xx supports a clock mux where dividers can be cascaded in a chain.  We've found
		/// the best way to determine this is check that a PLL is enabled, its N divider
		/// is set, and that the specified Nx divider is the standard 
		/// output of the PLL.
		/// 
		/// The chip also supports "daisy" chains of Nx dividers with different ordering
		/// among all 4 Nx dividers.  This is obviously hard to predict in the freq plan UI,
		/// so we won't support it.
		/// </summary>
		public bool Is_Cascaded_Nx(Si55xxPLLID pll_id, Si55xxOutputDividerID nx_id) {
			// Q is never cascaded. Neither is the PLL that owns Q in the current topology: A in
			// triple loop, R otherwise. A disabled PLL is never cascaded either.
			if (nx_id == Si55xxOutputDividerID.Q_Div)
				return false;

			if (Config.Topology.Triple_Loop && pll_id == Si55xxPLLID.A)
				return false;

			if (!Config.Topology.Triple_Loop && pll_id == Si55xxPLLID.R)
				return false;

			var pll = Config.PLLs[pll_id];

			if (!pll.Enabled)
				return false;

			return pll.Standard_Output_Divider != nx_id;
		}

		/// <summary>
		/// Returns true if any PLL with the divider enabled and cascaded
		/// </summary>
		public bool Is_Cascaded_Nx(Si55xxOutputDividerID divider_id) {
			// The check is skipped unless some enabled pair already uses the divider. After that,
			// any PLL with the divider enabled and cascaded makes this true.
			if (Is_Output_Divider_Used(divider_id))
				return Config.PLLs.Values.Any(X => X.Output_Divider_Enable[divider_id] && Is_Cascaded_Nx(X.ID, divider_id));

			return false;
		}

		/// <summary>
		/// Get DCO Divider based on id
		/// </summary>
		/// <param name="dco_divider_id"></param>
		/// <returns>True if PLL is the VCO, false if PLL is the VCXO, error if not recognizable</returns>
		public bool Is_PLL_DCO_Divider(Si55xxDCODividerID dco_divider_id) {
			// MA, MB and MRV are PLL-side dividers; IDA and IDB, the Nx dividers, are not.
			switch (dco_divider_id) {
				case Si55xxDCODividerID.MA:
				case Si55xxDCODividerID.MB:
				case Si55xxDCODividerID.MRV:
					return true;

				case Si55xxDCODividerID.IDA:
				case Si55xxDCODividerID.IDB:
					return false;

				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Returns the reference clock, followed by the used inputs that may serve as OOF references
		/// </summary>
		public IEnumerable<Si55xxInputConfig> Supported_OOF_References() {
			// The reference clock always comes first. After it come only free-running inputs that
			// are a REF, a holdover reference, or any input when Allow_Any_OOF_Reference is set.
			yield return Config.Reference.Clock;

			foreach (var inp in Config.Inputs) {
				if (inp.Mode == ClockConfigMode.Free_Running && (inp.Is_REF || inp.Is_Holdover_Reference || Config.Misc.Allow_Any_OOF_Reference))
					yield return inp;
			}
		}

		public int Max_Num_Input_Select_Pins {
			get {
				// Si5534: 2 input muxes, all inputs accessible from all muxes.  possible to set two muxes with 
				// the same set of pins, since the muxes are independent
				return (int)Math.Ceiling(Math.Log(Design.Part.Num_Inputs, 2)); // round this just so it doesn't have a fractional part?
			}
		}

		/// <summary>
		/// Returns the number of pins needed to assign the new PLL mux... can be used to evaluate if more pins are required
		/// for ultra mux.
		/// </summary>
		public int Num_Input_Select_Pins_Needed() {
			if (!Assigned_Inputs().Any())
				return 0;
			else
				return (int)Math.Ceiling(Math.Log(Assigned_Inputs().Max(X => X.Index) + 1, 2));
		}

		/// <summary>
		/// Returns the number of pins needed to assign the new PLL mux... can be used to evaluate if more pins are required
		/// for ultra mux.
		/// </summary>
		public int Num_Input_Select_Pins_Needed(Si55xxPLLID pll_id) {
			// ZDB inputs are excluded, so they never add select pins for this PLL.
			var inputs = Assigned_Inputs(pll_id, false);
			if (!inputs.Any())
				return 0;
			else
				return (int)Math.Ceiling(Math.Log(inputs.Max(X => X.Index) + 1, 2));
		}

		public int Num_OE_Groups { get { return 4; } }

		public int Num_PHC_Groups { get { return 9; } }

		/// <summary>
		/// True for designs where you may control the phase select up/down pins
		/// If this is set, you must not be in tristate mode on the OE pin and PHC Up/Down must be enabled
		/// </summary>
		public bool Supports_PHC_Selects {
			get {
				return false;
			}
		}

		public double Max_CMOS_Fout { get { return 250e6; } }	// these parts are not rated for CMOS output, so use the larger value

		#endregion  // properties

		#region Progfiles

		public IEnumerable<Si55xxProgrammingFileInfo> Progfiles(PyProgrammingFileCategory category, bool include_factory_only) {
			// Factory-only files are included only on request. The category argument does not
			// filter the list.
			return Si55xxGlobals.Progfiles.Where(X => !X.Factory_Only || include_factory_only);
		}

		public Si55xxProgrammingFileID Progfile_ID(PyProgrammingFileCategory category, bool include_factory_only) {
			// The available files are combined as flags, OR'd together. With no matching files the
			// result stays None.
			var available = Si55xxProgrammingFileID.None;
			foreach (var _ in Progfiles(category, include_factory_only))
				available |= _.ID;
			return available;
		}

		#endregion

		#region Output Driver List

		public IEnumerable<Si55xxOutputConfig> DCLKs() {
			// This is so generic, implemented in design meta
			return ClockPairUtil.DCLKs(Design).Cast<Si55xxOutputConfig>();
		}

		public IEnumerable<Si55xxOutputConfig> SYSCLKs() {
			// This is so generic, implemented in design meta
			return ClockPairUtil.SYSCLKs(Design).Cast<Si55xxOutputConfig>();
		}

		public IEnumerable<Si55xxOutputConfig> SYSREFs() {
			// This is so generic, implemented in design meta
			return ClockPairUtil.SYSREFs(Design, "").Cast<Si55xxOutputConfig>();
		}

		public IEnumerable<Si55xxOutputConfig> OnePPSs() {
			// This is so generic, implemented in design meta
			return ClockPairUtil.OnePPSs(Design, "").Cast<Si55xxOutputConfig>();
		}

		#endregion

		#region Graphing Assistance

		public Si55xxInputInfo[] Inputs() {
			return Design.Part.Inputs2(Config.Package);
		}

		public IEnumerable<int> Unbonded_Input_Channels() {
			// Channels 0 through 7 are i/o, on some package no clocks are bonded to some of these
			for (int i = 0; i < 8; i++) {
				if (!Inputs().Any(X => X.Channel == i))
					yield return i;
			}
		}

		public Si55xxOutputGroupSupplyInfo[] Output_Groups() {
			switch (Config.Package) {
				case Si55xxPackageID.QFN72:
					return new Si55xxOutputGroupSupplyInfo[] {
					new Si55xxOutputGroupSupplyInfo(1,"0A","0B","0C","0D"),
					new Si55xxOutputGroupSupplyInfo(2,"1A","1B"),
					new Si55xxOutputGroupSupplyInfo(3,"2A","2B"),
					new Si55xxOutputGroupSupplyInfo(4,"3A","3B"),
					new Si55xxOutputGroupSupplyInfo(5,"4A","4B"),
					new Si55xxOutputGroupSupplyInfo(6,"5A","5B","5C","5D"),
					new Si55xxOutputGroupSupplyInfo(7,"6A","6B")
				};

				case Si55xxPackageID.QFN120:

					// QFN120 splits groups 0 and 5 onto separate supplies, giving 9 groups against
					// 7 on QFN72. Any other package throws.
					return new Si55xxOutputGroupSupplyInfo[] {
					new Si55xxOutputGroupSupplyInfo("VDD_0",1,"0A","0B"),
					new Si55xxOutputGroupSupplyInfo("VDD_1",2,"0C","0D"),
					new Si55xxOutputGroupSupplyInfo("VDD_2",3,"1A","1B"),
					new Si55xxOutputGroupSupplyInfo("VDD_3",4,"2A","2B"),
					new Si55xxOutputGroupSupplyInfo("VDD_4",5,"3A","3B"),
					new Si55xxOutputGroupSupplyInfo("VDD_5",6,"4A","4B"),
					new Si55xxOutputGroupSupplyInfo("VDD_6",7,"5A","5B"),
					new Si55xxOutputGroupSupplyInfo("VDD_7",8,"5C","5D"),
					new Si55xxOutputGroupSupplyInfo("VDD_8",9,"6A","6B")
				};
			}

			throw new NotSupportedException();
		}

		#endregion

		#region Bandwidth Checking

		// See also: Si5319 Family Reference Manual, Internal Loop Configuration
		public Si55xxBandwidthCheckInfo Bandwidth_Check_Info() {
			Si55xxBandwidthCheckInfo result = new Si55xxBandwidthCheckInfo();

			// With no reference mode set there are no limits, so callers must handle null.
			if (!Config.Topology.Reference_Mode.HasValue)
				return null;

			switch (Config.Topology.Reference_Mode.Value) {
				case Si55xxReferenceModeID.Single:
					if (!Config.Reference.Is_TCXO_OCXO) {
						result.R_Range = new HertzRangeDouble(10, 4000);
						result.Other_Range = X => new HertzRangeDouble(10, 4000);
						// With a plain reference, R defaults to 40 Hz and every other PLL to 10
						// Hz.
						result.Default = X => (X.ID == Si55xxPLLID.R) ? 40 : 10;
					} else {
						result.R_Range = new HertzRangeDouble(.1, 4000);
						result.Other_Range = Si55xxBandwidthCheckInfo.Range_Func(.001, 4000, .025, .012);
						result.Default = Si55xxBandwidthCheckInfo.Default_Func(10, 1, 0.025, 0.010);
					}

					// In Single and DualReferenceCG mode, R's bandwidth must differ from the
					// others by 10x in either direction. DualReferenceJA below requires R to be
					// 10x higher.
					result.Bandwidth_Ratio_Check_Mode = Si55xxBandwidthCheckInfo.BandwidthRatioCheckMode.R_10x_Higher_Or_Lower_Than_Others;
					break;
				case Si55xxReferenceModeID.DualReferenceCG:
					result.R_Range = new HertzRangeDouble(10, 4000);
					result.Other_Range = Si55xxBandwidthCheckInfo.Range_Func(.001, 4000, .025, .012);
					result.Default = Si55xxBandwidthCheckInfo.Default_Func(40, 2, 0.025, 0.010);
					result.Bandwidth_Ratio_Check_Mode = Si55xxBandwidthCheckInfo.BandwidthRatioCheckMode.R_10x_Higher_Or_Lower_Than_Others;
					break;
				case Si55xxReferenceModeID.DualReferenceJA:
					// Anti-PTP raises R's lower bound from 10 Hz to 30 Hz and the others' from
					// 0.001 Hz to 0.1 Hz.
					if (!Config.Topology.Anti_PTP_Enable) {
						result.R_Range = new HertzRangeDouble(10, 4000);
						result.Other_Range = Si55xxBandwidthCheckInfo.Range_Func(.001, 4000, .025, .012);
						result.Default = Si55xxBandwidthCheckInfo.Default_Func(40, 2, 0.025, 0.010);
					} else {
						result.R_Range = new HertzRangeDouble(30, 4000);
						result.Other_Range = Si55xxBandwidthCheckInfo.Range_Func(.1, 4000, .025, .012);
						result.Default = Si55xxBandwidthCheckInfo.Default_Func(40, 2, 0.025, 0.010);
					}

					result.Bandwidth_Ratio_Check_Mode = Si55xxBandwidthCheckInfo.BandwidthRatioCheckMode.R_10x_Higher_Than_Others;
					break;
			}

			return result;
		}

		#endregion
		#region Synthesizer Reports
		#endregion  // synth reports

		#region Multi PLL Tags

		protected override string _PLL_Name(object pll_tag) {
			// A null tag gives an empty name here but "---" as the user name below.
			if (pll_tag == null) return "";

			return Config.PLLs[(Si55xxPLLID)pll_tag].Name;
		}
		protected override string _PLL_User_Name(object pll_tag) {
			if (pll_tag == null) return "---";

			return Config.PLLs[(Si55xxPLLID)pll_tag].User_Name;
		}
		#endregion
	}
}
