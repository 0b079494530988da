/*
 * Holds the shared logic for a single-device clock design. It derives counts and capability flags
 * from the design's configuration, finds inputs and outputs by name or index, and turns edits into
 * configuration changes. Edits arrive either as objects or as a text file that Apply_Edits parses
 * line by line into clock and PLL edits, collecting every error before anything is applied.
 * Applied edits go to Edit_Clock or Do_Edit_PLL while Applying_Edits is raised; the design is then
 * checked and, on request, its frequency plan recomputed. Define_Corners must run before
 * Mesure_Gaps.
 */
using A;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data {

	/// <summary>
	/// The type parameters bind the wrapper to one design family: TConfig is the cast type for
	/// Design.Config, TClockInput and TClockOutput are the element types of its inputs and outputs,
	/// and TPLLID identifies a PLL when clocks are assigned.
	/// </summary>
	public abstract class DesignMeta<TDesign, TConfig, TClockInput, TClockOutput, TPLLID, TDesignProfiles> : IDesignMeta
		where TDesign : class, ISingleDeviceDesign
		where TConfig : IDesignConfig
		where TClockInput : IDesignClockInputConfig
		where TClockOutput : IDesignClockOutputConfig
		where TPLLID : struct
		where TDesignProfiles : IDesignProfiles
	{
		/// <summary>
		/// The wrapped design; every property, lookup and edit here reads or writes through it.
		/// </summary>
		protected readonly TDesign Design;

		public DesignMeta(TDesign design) {
			Design = design;
		}

		public virtual int Num_Inputs_Used {
			get {
				return Config.Inputs.Num_Enabled;
			}
		}

		public virtual int Num_Outputs_Used {
			get {
				return Config.Outputs.Num_Included_In_Freq_Plan;
			}
		}

		public virtual bool Supports_Phase_Noise_Sim {
			get {
				// True when at least one output supports it, so a design with no outputs gives
				// false.
				return Config.Outputs.Any(c => c.Supports_Phase_Noise_Sim);
			}
		}

		public virtual bool Supports_Crosstalk_Optimizer {
			get {
				// Needs both an output type that implements the crosstalk interface and at least
				// three outputs; with two or fewer outputs the result is false whatever the type.
				return typeof(IDesignCrosstalkativeClockOutputConfig).IsAssignableFrom(typeof(TClockOutput))
							&& Config.Outputs.Count() > 2;
			}
		}

		public virtual bool Supports_Planner_Logging {
			get {
				return Configuration_Method == DeviceConfigurationMethod.CBPro;
			}
		}

		public virtual bool Has_Register_Export_Pre_Post_Write_Sequence {
			get {
				return false;
			}
		}

		/// <summary>
		/// A count rather than a flag, so nested Apply_Edits calls keep it above zero until the
		/// outermost call finishes.
		/// </summary>
		int _Applying_Edits;
		public int Applying_Edits {
			get { return _Applying_Edits; }
			private set { _Applying_Edits = value; }
		}

		public string Type_Label {
			get {
				return Design.Is_Profile ? "Setting profile" : "Design";
			}
		}


		public virtual bool Supports_Design_ID {
			get {
				return false;
			}
		}

		public virtual bool Supports_Multiprofile {
			get {
				return false;
			}
		}

		public TDesignProfiles Profiles {
			get {
				// The cast goes through object because a direct cast to a generic type parameter
				// is not allowed; it reads the profiles of the multiprofile parent, not of this
				// design.
				return (TDesignProfiles)(object)Design.Multiprofile_Parent.Config.Profiles;
			}
		}

		public virtual int Max_Num_Profile_Pins {
			get {
				return 0;
			}
		}

		public virtual int Max_Num_Profiles {
			get {
				// Each profile pin doubles the choice, e.g. 2 pins give 2^2 = 4 profiles; the
				// default of 0 pins gives 1.
				return (int)Math.Pow(2, Max_Num_Profile_Pins);
			}
		}

		/// <summary>
		/// Null until Define_Corners runs; Mesure_Gaps enumerates it.
		/// </summary>
		IList<TClockOutput> _Output_Corners;
		public IList<TClockOutput> Output_Corners {
			get { return _Output_Corners; }
			private set { _Output_Corners = value; }
		}

		public DeviceConfigurationMethod Configuration_Method {
			get {
				var c = Design;
				// Only the design's type decides the method: a design implementing
				// IPySingleDeviceDesignWithPlan reports Python, and any other design reports the
				// remaining method.
				return c is IPySingleDeviceDesignWithPlan
					? DeviceConfigurationMethod.Python
					: DeviceConfigurationMethod.CBPro
					;
			}
		}

		public virtual TimingUIUtilsWriteTarget Timing_UI_Utils_Write_Scheme {
			get {
				return TimingUIUtilsWriteTarget.DUT;
			}
		}

		public virtual bool Supports_CBPro_Debugger {
			get {
				return Design.Include_Settings_In_CBPro_Design_Report(DesignReportUse.PlanWidgetAndDashboard);
			}
		}

		public virtual bool Supports_JESD204_Output_Pairing {
			get {
				return false;
			}
		}

		public virtual bool Supports_1PPS_Output_Pairing {
			get {
				return false;
			}
		}

		protected TConfig Config {
			get {
				// Unchecked cast; it throws InvalidCastException if the design's config is not a
				// TConfig.
				return (TConfig)Design.Config;
			}
		}

		public virtual int Num_PLLs_Avail {
			get {
				return Design.Part.Num_PLLs;
			}
		}

		public virtual IEnumerable<ClockConfig> Output_Set(int plan_i) {
			throw new NotImplementedException();
		}

		public virtual IEnumerable<TClockInput> Assigned_Inputs(int pll_index) {
			// The base assumes a single PLL, so any index above 0 is rejected before the
			// parameterless overload is used.
			if (pll_index > 0)
				throw new Exception("PLL_Index parameter not appropriate.");
			return Assigned_Inputs();
		}

		/// <summary>
		/// Every input of the design, the references included, to read from.
		/// </summary>
		public IEnumerable<TClockInput> Refs_Ins_RO() {
			return Refs_And_Inputs();
		}

		/// <summary>
		/// Empty by default, so Refs_Ins_RO yields nothing unless a derived class overrides this.
		/// </summary>
		protected virtual IEnumerable<TClockInput> Refs_And_Inputs() {
			return Enumerable.Empty<TClockInput>();
		}

		public virtual IEnumerable<TClockInput> Assigned_Inputs() {
			// The cast is needed because the config collection yields the interface type; an
			// element that is not a TClockInput throws when the result is enumerated.
			return Config.Inputs.Find_Included_In_Freq_Plan().Cast<TClockInput>();
		}

		public virtual IEnumerable<TClockOutput> Assigned_Outputs(int pll_index) {
			if (pll_index > 0)
				throw new Exception("PLL_Index parameter not appropriate.");
			return Assigned_Outputs();
		}

		public virtual IEnumerable<TClockOutput> Assigned_Outputs() {
			return Config.Outputs.Find_Included_In_Freq_Plan().Cast<TClockOutput>();
		}

		public virtual string Assigned_Input_Names(int pll_index) {
			return Assigned_Inputs(pll_index).Select(c => c.Name).Unroll(", ");
		}

		public virtual IClockIndexedConfig Input_Or_Output(string clock_name) {
			// Inputs are searched first, so a name shared by an input and an output resolves to
			// the input; with no input match the outputs lookup decides the result.
			var i = Config.Inputs[clock_name];
			if (i != null)
				return i;
			return Config.Outputs[clock_name];
		}

		public void Enable_Output(int clock_index, string freq_expression) {
			var o = (TClockOutput)Design.Config.Outputs[clock_index];
			Enable_Output(o, freq_expression);
		}
		public void Enable_Output(string clock_name, string freq_expression) {
			var o = (TClockOutput)Design.Config.Outputs[clock_name];
			Enable_Output(o, freq_expression);
		}

		IEnumerable<IDesignClockInputConfig> IDesignMeta.Assigned_Inputs() {
			return Assigned_Inputs().Cast<IDesignClockInputConfig>();
		}

		IEnumerable<IDesignClockOutputConfig> IDesignMeta.Assigned_Outputs() {
			return Assigned_Outputs().Cast<IDesignClockOutputConfig>();
		}

		/// <summary>
		/// The base reports one PLL, whatever configurable_only is.
		/// </summary>
		public virtual int Num_PLLs_Used(bool configurable_only) {
			return 1;
		}

		/// <summary>
		/// These explicit interface members forward to protected virtual hooks, so derived classes
		/// change the behaviour without new public members.
		/// </summary>
		string IDesignMeta.PLL_User_Name(object pll_tag) {
			return _PLL_User_Name(pll_tag);
		}

		string IDesignMeta.PLL_Name(object pll_tag) {
			return _PLL_Name(pll_tag);
		}

		void IDesignMeta.Edit_Clock(IClockEdit edit) {
			Edit_Clock(edit);
		}

		void IDesignMeta.Edit_PLL(IPLLEdit edit) {
			Do_Edit_PLL(edit);
		}

		public void Enable_Input(string clock_name, string freq_expression) {
			var cfg = Design.Config.Inputs[clock_name];
			// The frequency is stored before the mode is switched to Enabled.
			cfg.Frequency_User = freq_expression;
			cfg.Mode = ClockConfigMode.Enabled;
		}

		public virtual void Enable_Input(string clock_name, string freq_expression, params int[] pll_indexes_assigned_to) {
			throw new NotImplementedException();
		}

		public void Enable_Input(string clock_name, string freq_expression, params TPLLID[] plls_assigned_to) {
			// Converts the typed PLL ids to indexes and forwards them to the int[] overload, which
			// this class leaves for derived classes to supply.
			var js = plls_assigned_to.To_DSPLL_Indexes();
			Enable_Input(clock_name, freq_expression, js);
		}

		public void Apply_Edits(string edit_file) {

			// More than one PLL changes both the required header and the column layout: the
			// frequency sits in column 2 with one PLL and in column 3 with several, where column 2
			// then lists the PLLs.
			bool multi_dspll = Num_PLLs_Avail > 1;

			bool read_header = false;
			int line_no = 0;
			var error_list = new StringList();
			var clock_edits = new List<IClockEdit>();
			var dspll_edits = new List<IPLLEdit>();

			foreach (var line in File.ReadAllLines(edit_file)) {
				line_no++;
				// Lines whose first non-blank character is # are skipped anywhere in the file,
				// including before the header.
				if (Regex.IsMatch(line, @"^[ \t]*[#]")) // # = comment
					continue;
				// The first non-comment line must be the header, matched without regard to case.
				// 'XO Modifier' is accepted only for single-PLL parts and 'DSPLL Modifier' only
				// for multi-PLL parts; anything else stops the whole parse with an exception.
				if (!read_header) {
					if (line.ToLower() == "xo modifier") {
						if (multi_dspll)
							throw new AGL("XO System Clock Modifier files do not apply to the part {0}.", Design.Part_ID);
					}
					else if (line.ToLower() == "dspll modifier") {
						if (!multi_dspll)
							throw new AGL("DSPLL Modifier files do not apply to the part {0}.", Design.Part_ID);
					}
					else {
						throw new AGL("'{0}' is not a valid edit file tag. Either 'XO Modifier' or 'DSPLL Modifier' expected.", line);
					}
					read_header = true;
					continue;
				}

				// edit
				var err_id = "Edit file line: " + line_no.ToString() + ", '" + line + "' - ";

				// After the header, each problem line is added to error_list and skipped, so one
				// run reports every bad line; a blank line has no comma and is reported here.
				var cs = line.Split(',');
				if (cs.Length < 2) {
					error_list.Add(err_id + ": missing at least one comma delimeter.");
					continue;
				}

				var tag = cs[0];
				ClockConfigMode? mode = null;
				var mode_tag = cs[1];
				try {
					// An empty mode column leaves mode null; PLL edits accept that, but clock
					// edits reject it further down.
					if (!string.IsNullOrEmpty(mode_tag)) {
						mode = mode_tag.To<ClockConfigMode>();
					}
				}
				catch {
					error_list.Add(err_id + ": clock mode type '" + mode_tag + "' is not valid.");
					continue;
				}

				string freq = "";
				TPLLID[] plls_assigned_to = null;
				var freq_x = multi_dspll ? 3 : 2;

				// Modes other than Enabled and Disabled need no frequency column, so freq stays
				// empty and no PLL list is read.
				if (mode.HasValue && mode != ClockConfigMode.Enabled && mode != ClockConfigMode.Disabled) {
				}
				else if (cs.Length <= freq_x) {
					error_list.Add(err_id + "no frequency is specified.");
					continue;
				}
				else {
					// With several PLLs, a line tag,Enabled,<pll list>,<freq> takes freq from
					// cs[3] and the PLL list from cs[2]; with one PLL, tag,Enabled,<freq> takes
					// freq from cs[2].
					freq = cs[freq_x];
					if (multi_dspll) {
						try {
							plls_assigned_to = cs[freq_x - 1].Parse_DSPLL_List<TPLLID>();
							if (plls_assigned_to.Length == 0) {
								error_list.Add(err_id + "no frequency is specified or DSPLL to assign is specified.");
								continue;
							}
						}
						catch (Exception e) {
							error_list.Add(e.Message);
							continue;
						}
					}
					else {
						// A single default TPLLID lets the PLL-edit loop below run once on
						// single-PLL parts.
						plls_assigned_to = new TPLLID[1];
					}
				}

				// Tags recognised by Is_PLL_Edit become one PLL edit for each listed PLL and never
				// reach the clock lookup; the base recognises none.
				if (Is_PLL_Edit(tag)) {
					try {
						foreach (var pll_tag in plls_assigned_to) {
							var pll_edit = Create_PLL_Edit(pll_tag, tag, freq);
							dspll_edits.Add(pll_edit);
						}
					}
					catch (Exception e) {
						error_list.Add(e.Message);
					}
					continue;
				}

				var clock = Input_Or_Output(tag);

				if (clock == null) {
					error_list.Add(err_id + "clock '" + tag + "' not found.");
					continue;
				}

				if (mode == null) {
					error_list.Add(err_id + "something went wrong.");
					continue;
				}

				var edit = new ClockEditForPLL<TPLLID>() {
					Clock_Name = tag,
					Mode = mode.Value,
				};
				if (edit.Mode == ClockConfigMode.Unused)
					edit.Mode = ClockConfigMode.Unused;
				else {
					if (string.IsNullOrEmpty(freq)) {
						error_list.Add(err_id + "no frequency is specified.");
						continue;
					}
					edit.Freq_Expression = freq;
					edit.PLLs_Assigned_To = null;
					if (multi_dspll) {
						// An input may be spread over several PLLs, but an output may be tied to
						// only one.
						if (plls_assigned_to.Length > 1) {
							if (clock.Type == ClockType.Output) {
								error_list.Add(err_id + "output cannot span multiple DSPLLs.");
								continue;
							}
						}
						edit.PLLs_Assigned_To = plls_assigned_to;
					}
				}
				clock_edits.Add(edit);

			}

			// Derived classes can add checks across edits here; their messages join the per-line
			// errors.
			var check_edits = Check_Edits_For_Errors(new CheckEditsForErrorsInput() {
				Clock_Edits = clock_edits,
				PLL_Edits = dspll_edits,
			});

			error_list.AA(check_edits);

			// Nothing is applied when any error was found; every message is reported together, one
			// per line.
			if (error_list.Length > 0) {
				throw new Exception("Check edit files - Errors were found:" + Environment.NewLine + error_list.Unroll(Environment.NewLine));
			}

			// Clock edits go before PLL edits, whatever their order in the file.
			var all_edits = new List<IDesignEdit>();
			all_edits.AddRange(clock_edits);
			all_edits.AddRange(dspll_edits);
			Apply_Edits(all_edits, true);
		}

		protected class CheckEditsForErrorsInput {
			public List<IClockEdit> Clock_Edits;
			public List<IPLLEdit> PLL_Edits;
		}

		public void Apply_Edits(IEnumerable<IClockEdit> edits) {
			edits.Each(c => Edit_Clock(c));
		}

		public void Apply_Edits(IEnumerable<IPLLEdit> edits) {
			edits.Each(c => Do_Edit_PLL(c));
		}

		public void Apply_Edits(IEnumerable<IDesignEdit> edits, bool calc) {

			try {
				// Raised before the first edit and lowered in finally, so the count returns to its
				// earlier value even when an edit throws.
				Applying_Edits++;
				foreach (var edit in edits) {
					// Each edit is dispatched by the first interface it matches, with PLL edits
					// taking priority; an edit that matches none of the three is skipped without
					// error.
					var pll_edit = edit as IPLLEdit;
					if (pll_edit != null) {
						Do_Edit_PLL(pll_edit);
					}
					else {
						var clk_edit = edit as IClockEdit;
						if (clk_edit != null) {
							Edit_Clock(clk_edit);
						}
						else {
							var z = edit as IDesignEditWithApply;
							if (z != null) {
								z.Apply(Design);
							}
						}
					}
				}
			}
			finally {
				Applying_Edits--;
			}

			// The check runs once after all edits, so states between edits are not validated; any
			// error throws with every message joined by newlines.
			var check = Design.Check(DeviceTarget.CustomerVolatile, true);
			if (check.Num_Errors > 0)
				throw new Exception("CBProDesign modifier - Errors were found:" + Environment.NewLine + check.Errors().Unroll(Environment.NewLine));

			// Only designs with a frequency plan are recomputed; other designs skip this step even
			// when calc is true.
			if (calc) {
				var ds_plan = Design as ISingleDeviceDesignWithPlan;
				if (ds_plan != null) {
					ds_plan.Compute_Freq_Plan();
					if (ds_plan.Plan.Has_Error)
						throw new AGL("Failed to compute freq plan during edit => {0}", ds_plan.Plan.Error);
				}
			}
		}


		public void Edit_Clock(IClockEdit edit) {

			var clock = Input_Or_Output(edit.Clock_Name);
			if (clock == null) {
				throw new AGL("Edit failed - can't find clock '{0}'", edit.Clock_Name);
			}
			if (clock.Type != ClockType.Input && clock.Type != ClockType.Output)
				throw new AGL("Edit failed - '{0}' not an input or output", edit.Clock_Name);

			// Unused needs no frequency, so it returns before the frequency check and before any
			// enable call.
			if (edit.Mode == ClockConfigMode.Unused) {
				clock.Mode = ClockConfigMode.Unused;
				return;
			}

			if (string.IsNullOrWhiteSpace(edit.Freq_Expression)) {
				throw new ArgumentNullException("Edit Freq_Expression");
			}

			var take_over_edit = edit as ClockEditForPLL<TPLLID>;

			if (clock.Type == ClockType.Output) {

				// A PLL assignment is honoured only on multi-PLL parts, and only when the edit is
				// a ClockEditForPLL with a non-empty list; otherwise the clock is enabled without
				// touching its PLL.
				if (Num_PLLs_Avail > 1 && take_over_edit != null && take_over_edit.PLLs_Assigned_To != null && take_over_edit.PLLs_Assigned_To.Length > 0) {
					if (take_over_edit.PLLs_Assigned_To.Length > 1) {
						throw new Exception("Output cannot span multiple DSPLLs.");
					}
					Enable_Output(clock.Name, edit.Freq_Expression, take_over_edit.PLLs_Assigned_To[0]);
				}
				else {
					Enable_Output(clock.Name, edit.Freq_Expression);
				}

			}
			else {
				if (Num_PLLs_Avail > 1 && take_over_edit != null && take_over_edit.PLLs_Assigned_To != null && take_over_edit.PLLs_Assigned_To.Length > 0) {
					Enable_Input(clock.Name, edit.Freq_Expression, take_over_edit.PLLs_Assigned_To);
				}
				else {
					Enable_Input(clock.Name, edit.Freq_Expression);
				}
			}

			// Enabling sets Mode to Enabled, so the edit's own mode is written only after the
			// frequency is accepted; e.g. a Disabled edit still stores its frequency and then ends
			// Disabled.
			if (clock.Error_Type != ClockFrequency.ErrorType.None)
				throw new AGL("Edit failed - clock '{0}' did not enable correctly. => {1}", clock.Name, clock.Error);

			clock.Mode = edit.Mode;
		}


		public void Enable_Output(int clock_index, string freq_expression, TPLLID pll_assigned_to) {
			var o = Design.Config.Outputs[clock_index];
			Enable_Output(o.Name, freq_expression, pll_assigned_to);
		}

		public void Enable_Output(string clock_name, string freq_expression, TPLLID pll_assigned_to) {
			Enable_Output(clock_name, freq_expression);
			// The frequency and mode are set first, then the PLL is assigned on the output found
			// by name.
			Design.Config.Outputs[clock_name].PLL = pll_assigned_to;
		}


		public void Edit_Clock(string clock_name, ClockConfigMode mode, string freq_expression = "", params TPLLID[] plls_assigned_to) {
			Edit_Clock(new ClockEditForPLL<TPLLID>() {
				Clock_Name = clock_name,
				Mode = mode,
				Freq_Expression = freq_expression,
				PLLs_Assigned_To = plls_assigned_to,
			});
		}

		public bool Supports_Export() {
			// True as soon as any standard export kind is supported.
			foreach (var e in Utils.Enum_Values<StandardExportID>()) {
				if(Supports_Export(e))
					return true;
			}
			return false;
		}


		public virtual bool Supports_Export(StandardExportID id) {
			var part = Design.Part;
			
			// A part without in-system programming supports no export kind.
			if(!part.Supports_In_System_Programming)
				return false;

			switch (id) {
			case StandardExportID.Firmware:
				return false;
			case StandardExportID.Registers:
				return true;
			case StandardExportID.Settings:
			case StandardExportID.Regmap:
				// Settings, Regmap and MultiProject share one rule: the register map has a
				// customer name map for the part, or SiShare.Has reports the given index.
				return Design.Reg_Map.Has_Customer_Name_Map(Design.Part_ID) || SiShare.Has(M_IDX.CIDX_TIM_DSPLL_EXPORT_REGS);
			case StandardExportID.MultiProject:
				return Design.Reg_Map.Has_Customer_Name_Map(Design.Part_ID) || SiShare.Has(M_IDX.CIDX_TIM_DSPLL_EXPORT_REGS);
			default:
				throw new AGL("Supports Export '{0}' not valid", id);
			}
		}

		public IEnumerable<int> Supply_Indexes() {
			// Each supply index appears once, in the order it is first met among the outputs.
			return Design.Config.Outputs.Select(c => c.Supply_Index).Distinct();
		}

		public IEnumerable<TClockOutput> Supply_Outputs(int supply_index) {
			// The typed form goes through the explicit interface member, so both forms filter the
			// same way.
			return ((IDesignMeta)this).Supply_Outputs(supply_index).Cast<TClockOutput>();
		}

		public IEnumerable<DesignClockOutputCommonSupplyGroup<TClockOutput>> Common_Supply_Groups() {
			return Design.Config.Outputs.Cast<TClockOutput>().Common_Supply_Groups();
		}

		IEnumerable<IDesignClockOutputCommonSupplyGroup> IDesignMeta.Common_Supply_Groups() {
			return Design.Config.Outputs.Common_Supply_Groups();
		}

		IEnumerable<IDesignClockOutputConfig> IDesignMeta.Supply_Outputs(int supply_index) {
			return Design.Config.Outputs.Where(c => c.Supply_Index == supply_index);
		}

		public virtual MultiprofileMode Multiprofile_Mode {
			get {
				// A profile reports Profile even if its config enables multiprofile; Master needs
				// multiprofile enabled on a design that is not a profile.
				if (Design.Is_Profile) {
					return MultiprofileMode.Profile;
				}
				if (!Design.Config.Enable_Multiprofile)
					return MultiprofileMode.Off;
				return MultiprofileMode.Master;
			}
		}

		public TDesign Design_Or_First_Profile {
			get {
				if (Multiprofile_Mode == MultiprofileMode.Off)
					return Design;
				// With multiprofile on, the first enabled profile's design is returned, or null
				// when no profile is enabled.
				var z = Design.Config.Profiles.Enabled().FirstOrDefault();
				if (z != null)
					return (TDesign)z.Design;
				return null;
			}
		}

		ISingleDeviceDesignWithPlan IDesignMeta.Design_Or_First_Profile {
			get {
				return (ISingleDeviceDesignWithPlan)Design_Or_First_Profile;
			}
		}

		protected virtual IMultiprofileNVMUsage Do_Compute_Multiprofile_NVM_Usage() {
			throw new NotImplementedException();
		}


		IMultiprofileNVMUsage IDesignMeta.Compute_Multiprofile_NVM_Usage() {
			return Do_Compute_Multiprofile_NVM_Usage();
		}


		public IEnumerable<int> Num_Profile_Available_Selections() {
			for (int i = 0; i < Max_Num_Profile_Pins; i++) {
				// Yields 2^(i+1) for each pin, e.g. 3 profile pins give 2, 4, 8; no pins give an
				// empty sequence.
				yield return (int)Math.Pow(2, i + 1);
			}
		}

		public virtual IPhaseNoiseSimulator Create_Phase_Noise_Simulator() {
			throw new NotImplementedException();
		}

		public DeviceGap<TClockOutput> Mesure_Gaps(TClockOutput output1, TClockOutput output2) {

			var gap = new DeviceGap<TClockOutput>(output1, output2);

			// When both arguments are the same output, the gap is returned as the constructor
			// built it.
			if ((object)output1 == (object)output2)
				return gap;

			// Ordering by index lets both filters below treat output1 as the lower output.
			if (output2.Index < output1.Index)
				Utils.Swap(ref output1, ref output2);

			// Only outputs strictly between the two are gap clocks, e.g. indexes 2 and 6 give 3, 4
			// and 5.
			gap.Clocks = Design.Config.Outputs
					.Where(c => c.Index > output1.Index && c.Index < output2.Index)
					.Cast<TClockOutput>()
					;

			// A corner counts when its index is at or above the lower output and below the higher
			// one; with outputs 2 and 6, corners at 2 and 3 count and a corner at 6 does not.
			foreach (var c in Output_Corners) {
				if (output1.Index <= c.Index) {
					if (output2.Index > c.Index) {
						gap.Num_Corners++;
					}
				}
			}
			return gap;
		}


		public void Define_Corners() {
			// Rebuilt from scratch on each call, in the part's corner order; corner names with no
			// matching output are ignored.
			Output_Corners = new List<TClockOutput>();
			foreach (var corner in Design.Part.Corners) {
				var o = Design.Config.Outputs.FirstOrDefault(c => c.Name == corner);
				if (o != null) {
					Output_Corners.Add((TClockOutput)o);
				}
			}
		}

		public IEnumerable<TClockOutput> JESD204_Clocks() {
			// An output must be in the frequency plan and have JESD204 settings that mark it as
			// JESD; a null JESD204 object excludes it.
			return Design.Config.Outputs.Where(c => c.Include_In_Freq_Plan && c.JESD204 != null && c.JESD204.Is_JESD).Cast<TClockOutput>();
		}

		IEnumerable<IDesignClockOutputConfig> IDesignMeta.JESD204_Clocks() {
			return JESD204_Clocks().Cast<IDesignClockOutputConfig>();
		}

		public IEnumerable<TClockOutput> One_PPS_Clocks() {
			return Design.Config.Outputs.Where(c => c.Include_In_Freq_Plan && c.One_PPS != null && c.One_PPS.Is_1PPS).Cast<TClockOutput>();
		}

		IEnumerable<IDesignClockOutputConfig> IDesignMeta.One_PPS_Clocks() {
			return One_PPS_Clocks().Cast<IDesignClockOutputConfig>();
		}

		protected virtual void Enable_Output(TClockOutput output, string freq_expression) {
			// The base enable writes the frequency and then the mode; derived classes may add to
			// it.
			output.Frequency_User = freq_expression;
			output.Mode = ClockConfigMode.Enabled;
		}

		protected virtual void Do_Edit_Clock(IClockEdit edit) {
			throw new NotImplementedException();
		}


		protected virtual void Do_Edit_PLL(IPLLEdit edit) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The base recognises no PLL tags, so every edit-file line is treated as a clock edit.
		/// </summary>
		protected virtual bool Is_PLL_Edit(string item_tag) {
			return false;
		}

		protected virtual IPLLEdit Create_PLL_Edit(TPLLID pll_tag, string item_tag, string item_value) {
			throw new NotImplementedException();
		}

		protected virtual IEnumerable<string> Check_Edits_For_Errors(CheckEditsForErrorsInput edits) {
			return Enumerable.Empty<string>();
		}

		public virtual string IO_Delay_Label_Short {
			get {
				return "I/O";
			}
		}

		public virtual string IO_Delay_Label_Long {
			get {
				return "I/O delay delta (ps)";
			}
		}

		protected virtual string _PLL_User_Name(object pll_tag) {
			return "PLL";
		}

		protected virtual string _PLL_Name(object pll_tag) {
			return "DSPLL";
		}
	}


}
