/*
 * Holds a single-device timing design together with its frequency plan and keeps the two in step.
 * Changes to clocks, planner overrides and power prefs mark the plan stale and raise
 * FreqPlanNeedsCalc. Writes and reports then go through Conditionally_Calculate_Freq_Plan, which
 * builds a solver with Create_Freq_Plan_Solver, stores its Solution in Plan and computes power
 * from it. Writes put config and plan into an offline DUT in Setting_Write_Order, followed by
 * setting overrides. A read-back design starts with Is_Deserializing set, and Post_Deserialize
 * clears it and wires the change events.
 */
using MessageHandler = Com.ValmeRix.Timing.Device.Data.TimingProject;
namespace Com.ValmeRix.Timing.Device.Data
{
	using A;
	using Com.ValmeRix.Timing.Device.API;
	using Com.ValmeRix.Timing.Device.FrequencyPlan;
	using Com.ValmeRix.Timing.Device.IO;
	using Com.ValmeRix.Timing.Device.Logging;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing.Misc;
	using Com.ValmeRix.Timing.USBXp;
	using Newtonsoft.Json;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Xml.Serialization;

	/// <summary>
	/// Generic over the family's design, config, register map, plan, planner-config and power
	/// types, so the plan flow here stays typed per family. Subclasses supply the solver and the
	/// design setup. The power computation and the config, plan and plan-only writers throw
	/// NotSupportedException unless overridden.
	/// </summary>
	[Serializable]
	public abstract class SingleDeviceDesignWithPlan<TPartFamilyService, TDesign, TConfig, TMeta, TDUTRegisterMap, TRegmapRevision, TDeviceRevision, TSetting, TPowerHelper, TPowerSet, TPlan, TOfflineDUT, TPart, TPlannerPropertyID, TPlannerOverride, TPlannerConfig, TRegmapSetting, TRegmapRegister> : SingleDeviceDesign<TPartFamilyService, TDesign, TConfig, TMeta, TDUTRegisterMap, TRegmapRevision, TDeviceRevision, TSetting, TPart, TRegmapSetting, TRegmapRegister>,
		ISingleDeviceDesignWithPlan, IMultiprofileDesignHelper, ISingleDeviceDesignWithPlanInternal
		where TPartFamilyService : Com.ValmeRix.Timing.Device.API.PartFamilyService, new()
		where TDesign : class, ISingleDeviceDesignWithPlan
		where TConfig : IDesignConfig
		where TMeta : IDesignMeta
		where TDUTRegisterMap : Com.ValmeRix.Timing.Device.IO.DUTRegisterMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister>
		where TRegmapRevision : struct
		where TDeviceRevision : struct
		where TSetting : struct
		where TPowerHelper : class, Com.ValmeRix.Timing.Device.Misc.IEstimatedPowerHelper
		where TPowerSet : class, Com.ValmeRix.Timing.Device.Misc.IEstimatedPowerSet
		where TPlan : Com.ValmeRix.Timing.Device.FrequencyPlan.FreqPlan<TDesign, TPowerSet, TOfflineDUT>
		where TOfflineDUT : Com.ValmeRix.Timing.Device.IO.IOfflineDUT
		where TPart : Com.ValmeRix.Timing.Device.Misc.Part
		where TPlannerPropertyID : struct
		where TPlannerOverride : Com.ValmeRix.Timing.Device.FrequencyPlan.FreqPlannerPropertyOverride<TPlannerPropertyID>, new()
		where TPlannerConfig : Com.ValmeRix.Timing.Device.FrequencyPlan.FreqPlannerConfig<TDesign, TPlannerPropertyID, TPlannerOverride, TPlannerConfig>
		where TRegmapSetting : Com.ValmeRix.Timing.Device.IO.RegmapSetting<TRegmapRegister>, new()
		where TRegmapRegister : Com.ValmeRix.Timing.Device.RegmapRegister, new()
	{
		[XmlIgnore]
		public int Ignore_OnFreqPlanNeedsCalc = 0;
		protected DesignTextReportOpts Design_Text_Report_Opts;
		
		private int _Is_Running_Ready_To_Calculate_Plan = 0;
		private int Creating_Solver_To_Fetch_Planner_Config_Defaults = 0;

		#region Implement ISingleDeviceDesignWithPlanInternal
		int ISingleDeviceDesignWithPlanInternal.Creating_Solver_To_Fetch_Planner_Config_Defaults { get { return this.Creating_Solver_To_Fetch_Planner_Config_Defaults; } set { this.Creating_Solver_To_Fetch_Planner_Config_Defaults = value; } }
		#endregion

		#region Event Definitions
		public event EventHandler<FreqPlanNeedsCalcEventArgs> FreqPlanNeedsCalc;
		public event EventHandler FreqPlanCalculated;
		public event EventHandler<PowerRelatedNonPlanUpdatedEventArgs> PowerRelatedNonPlanUpdated;
		public event EventHandler<EventArgs> PowerCalculated;
		#endregion

		#region Constructors & Initializers
		public SingleDeviceDesignWithPlan()
			: base()
		{
			// Used when the serializer builds the object. The flag stops the Plan setter from
			// clearing the stale flag or rebuilding the summary while values are read back;
			// Post_Deserialize clears it.
			this.Is_Deserializing = true;
		}

		public SingleDeviceDesignWithPlan(PartID part_id)
			: base(part_id)
		{
			this.Is_Deserializing = false;

			// Together with Is_Deserializing, this makes Is_Constructing_Or_Deserializing true
			// until the end of this constructor.
			this.Is_Constructing = true;

			// A new design starts with no plan. Passing null to the setter leaves
			// Plan_Needs_Calc_Due_To_Config_Change as it was.
			this.Plan = default(TPlan);

			// Runs before event wiring and evaluator creation, because both of those read
			// Config.Inputs and Config.Outputs.
			this.Construct_New_Design();

			// A null Power_Helper leaves the assumptions null, and Wire_Up_To_Design_Events then
			// skips subscribing to them.
			this.Power_Est_Assumptions = ((IEstimatedPowerHelper)this.Power_Helper)?.Create_Default_Prefs();

			this.Wire_Up_To_Design_Events();

			// The evaluator is built from the clocks that exist once Construct_New_Design has run.
			this.Freq_Expression_Evaluator = this.Create_And_Config_Frequency_Expression_Evaluator();

			try
			{
				this.Freq_Expression_Evaluator.Calculate();
			}
			catch (Exception)
			{
				// we knowingly swallow this exception because with some parts (i.e. CBUF) it's possible to start a design which has no clock inputs or outputs selected
				// the user may then proceed to add clock objects but we don't want to bomb just for having constructed a StateMachine that isn't fully initialized yet
			}

			this.Is_Constructing = false;
		}

		#endregion

		#region Public Properties

		#region Plan
		public static readonly string Plan_Key = Constants.PLAN_KEY;

		public TPlan Plan
		{
			// Read from the design's keyed value store under Plan_Key, the same key the setter
			// writes.
			get { return this.Get_Value<TPlan>(SingleDeviceDesignWithPlan<TPartFamilyService, TDesign, TConfig, TMeta, TDUTRegisterMap, TRegmapRevision, TDeviceRevision, TSetting, TPowerHelper, TPowerSet, TPlan, TOfflineDUT, TPart, TPlannerPropertyID, TPlannerOverride, TPlannerConfig, TRegmapSetting, TRegmapRegister>.Plan_Key); }
			set
			{
				// Only a non-null plan assigned outside deserialization clears the config-change
				// flag. Assigning null, as Compute_Freq_Plan does before solving, keeps a pending
				// recalculation pending.
				if (value != null)
				{
					if (!this.Is_Deserializing)
					{
						this.Plan_Needs_Calc_Due_To_Config_Change = false;
					}
				}
				// Stored with Set_Value_Silent, whereas Planner_Config and Power_Est_Assumptions
				// use Set_Value.
				this.Set_Value_Silent(SingleDeviceDesignWithPlan<TPartFamilyService, TDesign, TConfig, TMeta, TDUTRegisterMap, TRegmapRevision, TDeviceRevision, TSetting, TPowerHelper, TPowerSet, TPlan, TOfflineDUT, TPart, TPlannerPropertyID, TPlannerOverride, TPlannerConfig, TRegmapSetting, TRegmapRegister>.Plan_Key, value);
				// The summary needs Meta and is skipped during deserialization. Any failure while
				// building it is swallowed, so assigning a plan does not throw from this step.
				try
				{
					if (!this.Is_Deserializing)
					{
						if (this.Meta != null)
						{
							this.Recreate_Plan_Summary();
						}
					}
				}
				catch
				{
				}
			}
		}

		protected abstract int Latest_Freq_Plan_Algo_Version { get; }
		
		IFreqPlan ISingleDeviceDesignWithPlan.Plan
		{
			get { return this.Plan; }
			// Casting to TPlan throws InvalidCastException if the value is a non-null IFreqPlan of
			// another type.
			set { this.Plan = (TPlan)value; }
		}

		[XmlIgnore]
		public FreqPlanStateSummary Plan_Summary { get; private set; }

		public bool Has_Plan
		{
			get
			{
				// True only for a stored plan without an error. A plan that failed to solve still
				// counts as no plan here.
				FreqPlan<TDesign, TPowerSet, TOfflineDUT> iFreqPlan = (FreqPlan<TDesign, TPowerSet, TOfflineDUT>)this.Plan;
				if (iFreqPlan == null)
					return false;
				return !iFreqPlan.Has_Error;
			}
		}
		#endregion

		#region Freq Plan Overrides
		public virtual bool Has_Frequency_Plan_Overrides
		{
			get
			{
				// With no planner config there can be no overrides. Otherwise it depends on
				// whether the config reports any entries.
				if (this.Planner_Config != null)
				{
					return this.Planner_Config.Has_Any();
				}
				return false;
			}
		}

		public TPlannerConfig Planner_Config
		{
			get { return this.Get_Value<TPlannerConfig>(SingleDeviceDesign.Planner_Config_Key); }
			set { this.Set_Value(SingleDeviceDesign.Planner_Config_Key, value); }
		}

		IFreqPlannerConfig ISingleDeviceDesignWithPlan.Planner_Config
		{
			get { return this.Planner_Config; }
		}

		public virtual bool Supports_Frequency_Plan_Overrides { get { return false; } }

		#endregion

		#region Other Properties
		[XmlIgnore]
		public bool Computing_Frequency_Plan { get; set; }
		[XmlIgnore]
		public TPowerHelper Power_Helper { get; protected set; }



		Misc.IEstimatedPowerHelper ISingleDeviceDesignWithPlan.Power_Helper
		{
			get { return this.Power_Helper; }
		}

		[XmlIgnore]
		public bool Plan_Needs_Calc_Due_To_Config_Change { get; set; }

		public virtual bool Plan_Needs_Calc_Due_To_Missing_Or_Version_Mismatch
		{
			get
			{
				if (this.Has_Planner)
				{
					if (this.Plan != null)
					{
						// Only planner designs can need this. The plan is stale when it is missing
						// or when its Algo_Version differs from the service's solver version in
						// either direction, because the comparison is equality, not ordering.
						return !(this.Plan.Algo_Version == this.Service.Frequency_Plan_Solver_Version);
					}
					return true;
				}
				return false;
			}
		}

		public EstimatedPowerPrefs Power_Est_Assumptions
		{
			get { return this.Get_Value<EstimatedPowerPrefs>(SingleDeviceDesign.Power_Est_Assumptions_Key); }
			set
			{
				this.Set_Value(SingleDeviceDesign.Power_Est_Assumptions_Key, value);
			}
		}

		[XmlIgnore]
		public FrequencyInputsExpressionEvaluator Freq_Expression_Evaluator { get; private set; }

		public virtual bool Has_No_Freq_Plan_Inputs_And_Outputs
		{
			get
			{
				// True only when Meta reports neither an assigned input nor an assigned output.
				// Such designs skip plan calculation and plan writing, and get a no-plan summary.
				return (!this.Meta.Assigned_Inputs().Any() && !this.Meta.Assigned_Outputs().Any());
			}
		}

		[XmlIgnore]
		public bool Is_Deserializing { get; private set; }

		public bool Is_Constructing_Or_Deserializing
		{
			get { return this.Is_Constructing || this.Is_Deserializing; }
		}
		#endregion

		#region Protected or Private Properties
		public bool Is_Checking_For_Plan_Calc_Readiness
		{
			get
			{
				// This is a counter rather than a bool, so nested readiness checks keep it true
				// until the outermost call returns.
				return (this._Is_Running_Ready_To_Calculate_Plan > 0);
			}
		}
		#endregion
		#endregion

		/// <summary>The layout version of the design's data (ISingleDeviceDesignWithPlan), set as the design file is read; none is stated.</summary>
		public string Current_Layout_Version { get; set; }

		#region Abstract members
		public abstract bool Has_Planner { get; }
		public abstract string ToPlanRelatedString();

		public abstract IFreqPlanSolver Create_Freq_Plan_Solver();

		protected abstract void Construct_New_Design();

		protected abstract void Perform_Post_Deserialize_Tasks();
		#endregion

		#region Public Overrides

		public override IEnumerable<string> Part_Grades
		{
			get
			{
				// A fixed grade always wins. Otherwise the supported grades are used only for a
				// plan whose Has_Error is false. With a null plan, `?.` gives null, and `null ==
				// false` is false, so Part_Grades_No_Plan is returned, the same as for a plan with
				// an error.
				if (!string.IsNullOrEmpty(this.Part_Grade_Fixed))
				{
					return new string[] { this.Part_Grade_Fixed };
				}

				if (((FreqPlan<TDesign, TPowerSet, TOfflineDUT>)this.Plan)?.Has_Error == false)
				{
					return this.Part_Grades_Supported;
				}
				return this.Part_Grades_No_Plan;
			}
		}

		public virtual DesignWriteOrder Setting_Write_Order
		{
			// Default order writes config before plan. Subclasses can return PlanThenConfig, and
			// any other value makes the offline Write throw.
			get { return DesignWriteOrder.ConfigThenPlan; }
		}


		public bool Ignore_Plan
		{
			// True when there is no plan, a solve is in progress, or a config change has made the
			// stored plan stale.
			get { return !(this.Plan != null && !this.Computing_Frequency_Plan && !this.Plan_Needs_Calc_Due_To_Config_Change); }
		}

		protected virtual bool Plan_First_In_Design_Report { get { return false; } }

		public virtual void Compute_Freq_Plan()
		{
			// Raised so Ignore_Plan reports true for the whole solve.
			this.Computing_Frequency_Plan = true;
			// Clearing first means a failing solver cannot leave the previous plan in place.
			this.Plan = default(TPlan);
			IFreqPlanSolver solver = this.Create_Freq_Plan_Solver();
			try
			{
				// If Solve throws, the finally block still stores whatever Solution the solver
				// holds, and then the exception leaves this method, skipping the steps below.
				solver.Solve();
			}
			finally
			{
				// The cast lets a null Solution through. The next line then dereferences Plan.
				this.Plan = (TPlan)solver.Solution;
			}
			// Gives the plan its back-reference to this design before its success or failure hook
			// runs.
			this.Plan.Design = (TDesign)(object)this;
			if (!this.Plan.Has_Error)
			{
				this.Plan.Plan_Calc_Successful();
			}
			else
			{
				this.Plan.Plan_Calc_Unsuccessful();
			}
			// Power is recomputed after every solve, so Plan.Power always reflects the new plan or
			// is null.
			this.Compute_Power();

			this.Computing_Frequency_Plan = false;
			// The flag is cleared before the event, so handlers see Ignore_Plan false when the
			// plan is usable.
			this.OnFreqPlanCalculated();
		}

		public void Compute_Power()
		{
			if (this.Plan == null)
			{
				return;
			}
			// Power is cleared rather than computed when the plan has an error, when there is no
			// helper or the helper reports nothing (Any false), or when a customer-volatile check
			// finds errors.
			if (this.Plan.Has_Error || this.Power_Helper == null || !this.Power_Helper.Any || this.Check(DeviceTarget.CustomerVolatile, false).Has_Error)
			{
				this.Plan.Power = null;
			}
			else
			{
				this.Plan.Power = (TPowerSet)this.Do_Compute_Power();
			}
			// Raised after both branches, but not when there is no plan, because of the early
			// return above.
			this.OnPowerCalculated();
		}

		public virtual EstimatedPower Compute_Power(EstimatedPowerOpts opts)
		{
			// Families that support option-driven estimates override this; the base has none.
			throw new NotSupportedException();
		}
		
		public virtual bool Is_Ready_To_Calculate_Plan()
		{
			// The increment and the finally decrement bracket the check, so
			// Is_Checking_For_Plan_Calc_Readiness is accurate even if Config.Check throws.
			++this._Is_Running_Ready_To_Calculate_Plan;
			try
			{
				// Runs a config check that does not ignore incomplete data entry, then hands the
				// result to the overload that decides readiness.
				return this.Is_Ready_To_Calculate_Plan(this.Config.Check(false));
			}
			finally
			{
				--this._Is_Running_Ready_To_Calculate_Plan;
			}
		}

		public override string ToString()
		{
			// Unless a subclass overrides ToString, the config section of ToDetailedString prints
			// the same text whether or not Limit_Config_To_Plan_Related is set.
			return ToPlanRelatedString();
		}

		public override string ToDetailedString(DeviceTarget target = DeviceTarget.CustomerVolatile)
		{
			return this.ToDetailedString(new DesignTextReportOpts { Target = target });
		}

		public override String ToDetailedString(DesignTextReportOpts opts)
		{
			// Kept in a field so helper hooks and the DRC branch below can read the options of the
			// report being built.
			this.Design_Text_Report_Opts = opts;

			var sb = new ManagedStringBuilder();

			if (opts.Is_Engineering_Mode)
			{
				sb.AppendLine(Constants.MILESTONE_ENG_MODE_EVB_KIT_LINE);
				sb.AppendLine();
			}
			else
			{
				// Outside engineering mode a subclass can hide the register dump. This writes into
				// the caller's opts object, so the caller sees Include_Settings turned off
				// afterwards.
				if (!this.Show_Register_Dump_To_Customer())
				{
					opts.Include_Settings = false;
				}
			}

			this.Add_Before_Overview(sb, opts);

			if (opts.Include_Summary)
			{
				// Summary section: device, optional filename, profile, design ID and extra
				// overview lines, each label padded by Add_Report_Header_Label.
				sb.AppendLine(Constants.FULLWIDTH_LEFT_PARENTHESIS + Constants.FULLWIDTH_CAPITAL_S + Constants.FULLWIDTH_CAPITAL_U + Constants.FULLWIDTH_CAPITAL_M + Constants.FULLWIDTH_CAPITAL_M + Constants.FULLWIDTH_CAPITAL_A + Constants.FULLWIDTH_CAPITAL_R + Constants.FULLWIDTH_CAPITAL_Y + Constants.FULLWIDTH_RIGHT_PARENTHESIS);
				sb.AppendLine(Constants.SECTION_DIVIDER_WIDE);

				this.Add_Report_Header_Label(sb, Constants.DEVICE_STR, Description(DescriptionMode.Verbose));
				// The filename is shown only when confidential details and filenames are both
				// requested and a name exists.
				if (opts.Include_Customer_Confidential_Details && opts.Show_Filename)
				{
					if (!string.IsNullOrEmpty(this.Filename))
					{
						this.Add_Report_Header_Label(sb, "Filename", this.Filename);
					}
				}
				if (Is_Profile)
				{
					// A profile design reports its number and enable state. The pin value is added
					// only for an enabled profile.
					this.Add_Report_Header_Label(sb, "Profile", Profile.Number + " Enabled=" + (Profile.Enable ? "Yes" : "No") + " (absolute)");
					if (Profile.Enable)
						this.Add_Report_Header_Label(sb, "Profile Pin Value", string.Format("{0:B0} (LSB on the left)", Profile.Pin_Value));
				}

				if (this.Meta.Supports_Design_ID)
				{
					// The design ID appears for confidential reports or base-part reports. A blank
					// ID prints a placeholder instead of an empty value.
					if (opts.Include_Customer_Confidential_Details || opts.Report_Use == DesignTextReportOpts.ReportUse.BasePart)
					{
						this.Add_Report_Header_Label(sb, "Design ID", string.IsNullOrWhiteSpace(this.Design_ID) ? "(not specified)" : this.Design_ID);
					}
				}
				this.Add_Report_Header_Label(sb, "Last Modified", BuildInfo.LastModificationDateTimeString);
				this.Add_Report_Header_Label(sb, "Design Guid", MachineInfo.MachineGuid());

				if (this.Report_Overview_Extra != null)
				{
					foreach (DesignReportOverviewExtra extra in this.Report_Overview_Extra)
					{
						// Extra text is wrapped to 65 columns, and continuation lines that begin
						// with four spaces are re-indented to eight.
						string text = extra.Text.Wordwrap(65);
						// bug2885: line wrapping (indent)
						text = System.Text.RegularExpressions.Regex.Replace(text, System.Environment.NewLine + Constants.FOUR_SPACES, System.Environment.NewLine + Constants.EIGHT_SPACES);
						// The label is padded toward an 18-character column. For example, "Note"
						// (4 characters) gets ": " plus 14 spaces before the text.
						string str = extra.Label + Constants.COLON_WITH_SPACE + Constants.SPACE.Repeat(18 - extra.Label.Length);
						sb.AppendLine(str + text);
					}
				}
				sb.AppendLine();
			}

			if (opts.Include_Customer_Confidential_Details)
			{
				// Notes are confidential, so they print only when confidential details are
				// requested, and only if not blank.
				if (!String.IsNullOrWhiteSpace(Notes))
				{
					sb.AppendLine(Constants.FULLWIDTH_LEFT_PARENTHESIS + Constants.FULLWIDTH_CAPITAL_N + Constants.FULLWIDTH_CAPITAL_O + Constants.FULLWIDTH_CAPITAL_T + Constants.FULLWIDTH_CAPITAL_E + Constants.FULLWIDTH_CAPITAL_S + Constants.FULLWIDTH_RIGHT_PARENTHESIS);
					sb.AppendLine(Constants.UNDERSCORE_LINE);
					sb.AppendLine(Notes.Trim());
					sb.AppendLine();
				}
			}

			// Base-part reports have no DRC section.
			if (this.Design_Text_Report_Opts.Report_Use != DesignTextReportOpts.ReportUse.BasePart)
			{
				// The section prints Check_Result, so Check must run first to refresh it.
				this.Check(opts.Target, true);

				sb.AppendLine(Constants.FULLWIDTH_LEFT_PARENTHESIS + Constants.FULLWIDTH_CAPITAL_D + Constants.FULLWIDTH_SMALL_R + Constants.FULLWIDTH_CAPITAL_C + Constants.FULLWIDTH_RIGHT_PARENTHESIS);
				sb.AppendLine(Constants.SECTION_DIVIDER_WIDE);
				sb.AppendLine(this.Check_Result.ToString());
			}

			this.Add_Before_Design_In_Detailed_String(sb, opts);

			if (this.Add_Design_Header)
			{
				sb.AppendLine(Constants.DESIGN_STR);
				sb.AppendLine(Constants.SECTION_DIVIDER_WIDE);
			}

			// The plan block is emitted either before or after the config and override sections;
			// exactly one of the two copies runs, chosen by Plan_First_In_Design_Report.
			if (this.Plan_First_In_Design_Report)
			{
				this.Add_Before_Plan_In_Detailed_String(sb, opts);

				if (opts.Include_Frequency_Plan)
				{
					sb.AppendLine(Constants.FREQ_PLAN_STR + ":");
					sb.AppendLine(Constants.SECTION_DIVIDER_WIDE);
					// A plan with an error is printed only if the plan itself allows it through
					// Include_Plan_With_Error_In_Report. A missing plan prints a placeholder line.
					if (this.Plan == null || (!this.Plan.Include_Plan_With_Error_In_Report && this.Plan.Has_Error))
					{
						sb.AppendLine("  No plan available");
						sb.AppendLine();
					}
					else
					{
						sb.AppendLine(this.Plan.ToString(opts.Allow_Protected));
						this.Add_Plan_Summary_To_Design_Report(sb, opts);
					}
				}
			}

			// Plan-related-only reports limit the config section to what feeds the planner.
			if (opts.Limit_Config_To_Plan_Related)
			{
				sb.Append(this.ToPlanRelatedString());
			}
			else
			{
				sb.Append(this.ToString());
			}
			sb.AppendLine();

			// The overrides section appears only when at least one setting override exists.
			if (this.Setting_Overrides.Count > 0)
			{
				sb.AppendLine(Constants.FULLWIDTH_LEFT_PARENTHESIS + Constants.FULLWIDTH_CAPITAL_S + Constants.FULLWIDTH_CAPITAL_E + Constants.FULLWIDTH_CAPITAL_T + Constants.FULLWIDTH_CAPITAL_T + Constants.FULLWIDTH_CAPITAL_I + Constants.FULLWIDTH_CAPITAL_N + Constants.FULLWIDTH_CAPITAL_G + Constants.FULLWIDTH_CAPITAL_S + Constants.SPACE + Constants.FULLWIDTH_CAPITAL_O + Constants.FULLWIDTH_CAPITAL_V + Constants.FULLWIDTH_CAPITAL_E + Constants.FULLWIDTH_CAPITAL_R + Constants.FULLWIDTH_CAPITAL_R + Constants.FULLWIDTH_CAPITAL_I + Constants.FULLWIDTH_CAPITAL_D + Constants.FULLWIDTH_CAPITAL_E + Constants.FULLWIDTH_CAPITAL_S + Constants.FULLWIDTH_RIGHT_PARENTHESIS);
				sb.AppendLine(Constants.SECTION_DIVIDER_WIDE);
				this.Add_Setting_Overrides_To_Detailed_String(sb, opts);
			}

			if (this.Plan_First_In_Design_Report == false)
			{
				this.Add_Before_Plan_In_Detailed_String(sb, opts);

				if (opts.Include_Frequency_Plan)
				{
					sb.AppendLine(Constants.FREQ_PLAN_STR + ":");
					sb.AppendLine(Constants.SECTION_DIVIDER_WIDE);
					if (this.Plan == null || (!this.Plan.Include_Plan_With_Error_In_Report && this.Plan.Has_Error))
					{
						sb.AppendLine("  No plan available");
						sb.AppendLine();
					}
					else
					{
						sb.AppendLine(this.Plan.ToString(opts.Allow_Protected));
						this.Add_Plan_Summary_To_Design_Report(sb, opts);
					}
				}
			}

			// Computed before the hook calls, so it is fixed by opts at this point. It is 95
			// columns for engineering reports with settings, otherwise 72.
			int register_text_width = this.Design_Report_Text_Wrap_At(opts);

			this.Add_After_Plan_In_Detailed_String(sb, opts);

			// By default the settings dump is skipped when a check for the report's target finds
			// any error.
			if (this.Should_Add_Settings_In_Detailed_String(opts))
			{
				this.Add_Settings_In_Detailed_String(sb, opts, register_text_width);
			}

			// Any run of blank lines left by optional sections collapses to a single blank line.
			// The result is trimmed and ends with exactly one newline.
			string ret_str = System.Text.RegularExpressions.Regex.Replace(sb.ToString(), Constants.TWO_OR_MORE_BLANK_LINES_IN_A_ROW_REGEX, System.Environment.NewLine + System.Environment.NewLine);
			ret_str = ret_str.Trim() + System.Environment.NewLine;

			return ret_str;
		}

		protected virtual bool Should_Add_Settings_In_Detailed_String(DesignTextReportOpts opts)
		{
			// The three false arguments ask for a check that does not ignore incomplete data
			// entry. Its error state alone decides whether the dump appears.
			return !this.Check(opts.Target, false, false, false).Has_Error;
		}

		public override void Write(IDUT dut, DeviceTarget target = DeviceTarget.EVB)
		{
			// The DUT write without options uses default DesignWriteOptions with only the target
			// set.
			this.Write(dut, new DesignWriteOptions { Target = target });
		}

		public virtual void Write(IDUT dut, DesignWriteOptions opts)
		{
			// May compute the plan, and throws on a missing or failed plan or on config errors,
			// before any register is written.
			this.Do_Conditionally_Calculate_Freq_Plan(opts);

			// Only AllRegisters and SettingBySetting write. Any other mode returns without
			// writing, after the plan step has already run.
			switch (opts.Write_Mode)
			{
				case DesignWriteMode.AllRegisters:
					{
						base.Write(dut, DesignWriteMode.AllRegisters, opts.Target, DUTWriteValidationMode.None);
					}
					break;
				case DesignWriteMode.SettingBySetting:
					{
						base.Write(dut, DesignWriteMode.SettingBySetting, opts.Target, DUTWriteValidationMode.None);
					}
					break;
			}
		}


		public override void Write(IOfflineDUT edut, DeviceTarget target)
		{
			// The cast does not change which override runs, because Write is virtual, so the call
			// lands in the options overload below.
			var opts = new DesignWriteOptions { Target = target };
			((SingleDeviceDesign<TPartFamilyService, TDesign, TConfig, TMeta, TDUTRegisterMap, TRegmapRevision, TDeviceRevision, TSetting, TPart, TRegmapSetting, TRegmapRegister>)this).Write(edut, opts);
		}

		public override void Write(IOfflineDUT edut, DesignWriteOptions opts)
		{
			// The target is stored first, because the plan calculation and the write helpers run
			// against it.
			this.Target = opts.Target;

			if (this.Has_Planner)
			{
				// Designs without a planner, or with no inputs or outputs, skip the plan
				// calculation and its config check entirely.
				if (!Has_No_Freq_Plan_Inputs_And_Outputs)
					this.Do_Conditionally_Calculate_Freq_Plan(opts);
			}

			// Both writers fill the same offline DUT, and the order decides which values are
			// written first.
			switch (this.Setting_Write_Order)
			{
				case DesignWriteOrder.ConfigThenPlan:
					this.Write_Config_To(edut);
					this.Write_Plan_To(edut);
					break;
				case DesignWriteOrder.PlanThenConfig:
					this.Write_Plan_To(edut);
					this.Write_Config_To(edut);
					break;
				default:
					throw new NotSupportedException();
			}

			// bug2519: add ability to add manual overrides
			this.Write_Setting_Overrides(edut, opts);
		}

		private void Write_Config_To(IOfflineDUT edut)
		{
			// The cast requires the offline DUT to be this family's TOfflineDUT.
			this.Do_Write_Config((TOfflineDUT)edut);
		}

		private void Write_Plan_To(IOfflineDUT edut)
		{
			// The plan write is silently skipped for designs with no planner, no inputs or
			// outputs, or no stored plan. The config is still written.
			if (this.Has_Planner)
			{
				if (!this.Has_No_Freq_Plan_Inputs_And_Outputs)
				{
					if (this.Plan != null)
					{
						this.Do_Write_Plan((TOfflineDUT)edut);
					}
				}
			}
		}

		public virtual void Write(IOfflineDUT edut)
		{
			((SingleDeviceDesign<TPartFamilyService, TDesign, TConfig, TMeta, TDUTRegisterMap, TRegmapRevision, TDeviceRevision, TSetting, TPart, TRegmapSetting, TRegmapRegister>)this).Write(edut, new DesignWriteOptions());
		}

		public virtual void Write_Plan_Related_Only(IDUT dut, DesignWriteOptions opts)
		{
			// Builds an offline image from the device, writes only the plan-related settings into
			// it, then pushes the image back setting by setting.
			IOfflineDUT edut = this.Create_Offline_DUT(dut);
			this.Write_Plan_Related_Only(edut, opts);
			edut.Write(dut, OfflineDUT.WriteMode.SettingBySetting);
		}

		public virtual void Write_Plan_Related_Only(IDUT dut)
		{
			this.Write_Plan_Related_Only(dut, new DesignWriteOptions());
		}

		public void Write_Plan_Related_Only(IOfflineDUT edut, DesignWriteOptions opts)
		{
			// Unlike the full write, this path insists on a planner.
			if (!this.Has_Planner)
			{
				throw new Exception("Design has no planner");
			}

			Target = opts.Target;

			// Calling this directly skips the DRC-as-warning option. Unlike
			// Do_Conditionally_Calculate_Freq_Plan, config errors here always throw.
			this.Conditionally_Calculate_Freq_Plan(opts.Freq_Plan_Update_Mode);

			// Check the Config state
			DesignCheckResult result = this.Do_Check_Config(false);
			if (result.Num_Errors > 0)
			{
				throw new DesignException("Part register state has errors: {0}{1}", System.Environment.NewLine, result.To_Errors_Only_Bullet_String());
			}

			this.Do_Write_Plan_Related_Only((TOfflineDUT)edut);
		}

		public void Write_Plan_Related_Only(IOfflineDUT edut)
		{
			this.Write_Plan_Related_Only(edut, new DesignWriteOptions());
		}

		public virtual string Crosstalk_DRC_Footnote()
		{
			var sb = new ManagedStringBuilder();
			{
				// The first block of the footnote always appears. The middle line comes from the
				// subclass and is empty by default, which leaves a blank line.
				sb.AppendLine("If 0 ppm TR is required and the PLL output frequency and an adjacent integer clock output frequency of other" + System.Environment.NewLine + "designs are independently managed by the customer, please ensure the following:");
				sb.AppendLine();
				sb.AppendLine("* Ensure there are no Integer-N aggressors of same or different delta F as the multiple of F_PLL/N, F_PLL/N ± df (60 Hz < df < 120 MHz)");
				sb.AppendLine("{0}", this.Crosstalk_DRC_Footnote_Adjacent_Integer_Extra_Text());
				sb.AppendLine("* Manage the crosstalk noise using the Evvador Phase Noise Service for parts that support the service");
				sb.AppendLine();
			}
			sb.Append("After addressing the aforementioned DRC(s), please contact the ValmeRix Sales Engineer to confirm your crosstalk mitigation method.");
			// The extra sentence about adding a phase noise directive is added only for parts that
			// support the measurement service.
			if (this.Part.Supports_Phase_Noise_Measurement_Service)
			{
				sb.Append(" To use the Evvador Phase Noise Service, please add phase noise directive to \"Notes for Factory Production\" in Timing Commander.");
			}
			sb.AppendLine();
			return sb.ToString();
		}
		#endregion



		#region Event Handlers
		#region OnInputOutputCollectionChanged
		private void Outputs_CollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Any change except Replace (add, remove, move or reset) marks the plan stale.
			// Replacing an item in place does not.
			if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
			{
				this.OnFreqPlanNeedsCalc("<ClockInput/Ouput> object added or removed from config collection");
			}
		}
		#endregion

		#region Clock_PropertyChanged
		protected virtual void Clock_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Clock changes are ignored while the clock's frequency is invalid, so a half-typed
			// value does not trigger recalculation.
			var clock = (ClockConfig)sender;

			if (!clock.Is_Freq_Valid)
				return;

			// Only the Frequency and Mode properties affect the plan; other clock properties pass
			// silently.
			if (e.PropertyName == ClockFrequency.Frequency_Key)
			{
				this.OnFreqPlanNeedsCalc(clock.Name + " Frequency property changed");
			}
			else if (e.PropertyName == ClockConfig.Mode_Key)
			{
				this.OnFreqPlanNeedsCalc(clock.Name + " Mode property changed");
			}
		}
		#endregion

		#region Power_Est_Assumptions_PropertyChanged
		private void Power_Est_Assumptions_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Power assumptions do not touch the plan. Listeners are told only that power inputs
			// changed.
			this.OnPowerRelatedNonPlanUpdated();
		}
		#endregion

		#region Planner_Config_PropertyChanged
		private void Planner_Config_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Changes made while Trimming_Unused is non-zero do not mark the plan stale.
			if (this.Planner_Config.Trimming_Unused == 0)
			{
				this.OnFreqPlanNeedsCalc("Frequency plan property override property changed");
			}
		}
		#endregion
		#endregion


		/// <summary>The plan is stale, for no reason worth naming.</summary>
		public void OnFreqPlanNeedsCalc() { OnFreqPlanNeedsCalc(string.Empty); }

		public virtual void OnFreqPlanNeedsCalc(string reason, params object[] args)
		{
			// bug1254
			string formatted_reason = reason.FormatWith(args);

			// While the counter is above zero, the stale flag is not set and the event is not
			// raised, so suppressed changes are lost rather than queued.
			if (this.Ignore_OnFreqPlanNeedsCalc > 0)
			{
				DebugLog.Write("Skipping OnFreqPlanNeedsCalc event raise due to {0}", formatted_reason);
				return;
			}

			// The flag is set before the event, so handlers that check Ignore_Plan or
			// Plan_Needs_Calc_Due_To_Config_Change already see the plan as stale.
			this.Plan_Needs_Calc_Due_To_Config_Change = true;

			// Copying the delegate to a local means a handler unsubscribing between the null test
			// and the call cannot cause a null reference.
			var handler = this.FreqPlanNeedsCalc;
			if(handler != null)
			{
				handler(this, new FreqPlanNeedsCalcEventArgs { Reason = formatted_reason });
			}
		}

		public virtual void OnFreqPlanCalculated()
		{
			var handler = this.FreqPlanCalculated;
			if (handler != null)
			{
				handler(this, new EventArgs());
			}
		}

		protected virtual FrequencyInputsExpressionEvaluator Create_And_Config_Frequency_Expression_Evaluator()
		{
			// Starts from the current config's inputs and outputs. A null collection is simply
			// left out.
			var ret = new FrequencyInputsExpressionEvaluator(true, true);
			if (this.Config.Inputs != null)
			{
				ret.Add(this.Config.Inputs);
			}
			if (this.Config.Outputs != null)
			{
				ret.Add(this.Config.Outputs);
			}
			return ret;
		}

		protected virtual void Wire_Up_To_Design_Events()
		{
			// Only clocks present at this moment get the PropertyChanged handler. The Outputs
			// collection handler is subscribed separately below.
			if (this.Config.Inputs != null)
			{
				this.Config.Inputs.ForEach(input =>
				{
					((INotifyPropertyChanged)input).PropertyChanged += this.Clock_PropertyChanged;
				});
			}

			if (this.Config.Outputs != null)
			{
				this.Config.Outputs.ForEach(output =>
				{
					((INotifyPropertyChanged)output).PropertyChanged += this.Clock_PropertyChanged;
				});
			}

			if (this.Config.Outputs != null)
			{
				this.Config.Outputs.CollectionChanged += this.Outputs_CollectionChanged;
			}

			// Power assumptions and planner config are subscribed only if they exist when this
			// runs.
			if (this.Power_Est_Assumptions != null)
			{
				this.Power_Est_Assumptions.PropertyChanged += this.Power_Est_Assumptions_PropertyChanged;
			}

			if (this.Planner_Config != null)
			{
				this.Planner_Config.PropertyChanged += this.Planner_Config_PropertyChanged;
			}
		}

		protected sealed override void Post_Deserialize(MessageHandler container, bool for_plan_calc = false)
		{
			// The base always receives false here, whatever the caller passed for for_plan_calc.
			base.Post_Deserialize(container, false);

			try
			{
				// The finally block clears Is_Deserializing even when the subclass tasks throw, so
				// later Plan assignments behave normally.
				this.Perform_Post_Deserialize_Tasks();
			}
			finally
			{
				this.Is_Deserializing = false;
			}


			// When loading only for plan calculation, the power-prefs fix-up and power computation
			// are skipped.
			if (!for_plan_calc)        // bug2194
			{
				if (this.Power_Helper != null)
				{
					try
					{
						// Prefs are passed through the helper's fix-up before power is computed
						// from them. A failure is logged and does not stop loading.
						this.Power_Est_Assumptions = this.Power_Helper.Fix_Power_Prefs(this.Power_Est_Assumptions);
						this.Compute_Power();
					}
					catch (Exception ex)
					{
						DebugLog.Write_Exception(ex, "Error recomputing power in post deserialize");
					}
				}
			}

			// Events are wired only after the deserialized config and prefs are in place, so
			// reading them back raised no staleness.
			this.Wire_Up_To_Design_Events();

			// The evaluator is rebuilt from the deserialized clocks.
			this.Freq_Expression_Evaluator = this.Create_And_Config_Frequency_Expression_Evaluator();

			if (!for_plan_calc)
			{
				try
				{
					// Result unused. A failing check is logged and does not fail the load.
					DesignCheckResult drc = this.Check(DeviceTarget.CustomerVolatile, true); // this is done to ensure that nothing terrible happened in the deserialize process
				}
				catch (Exception ex)
				{
					DebugLog.Write_Exception(ex, "Error checking design consistency in post deserialize");
				}
			}
		}

		protected virtual void Add_Plan_Summary_To_Design_Report(ManagedStringBuilder sb, DesignTextReportOpts opts)
		{
		}

		protected internal virtual void Conditionally_Calculate_Freq_Plan(FrequencyPlanUpdateMode freq_plan_update_mode)
		{
			// Designs without a planner return with the plan untouched and nothing thrown.
			if (this.Has_Planner)
			{
				// With no inputs or outputs, the plan is cleared and no error is raised, even
				// though the part may lack ISP.
				if (this.Has_No_Freq_Plan_Inputs_And_Outputs)
				{
					this.Plan = default(TPlan);
					return;
				}

				switch (freq_plan_update_mode)
				{
					case FrequencyPlanUpdateMode.AlwaysCalculate:
						{
							TimingLogger.OnMiscMessage(null, "Calculating frequency plan because mode is AlwaysCalculate.");
							Calculate_Freq_Plan_If_Ready();
						}
						break;
					case FrequencyPlanUpdateMode.CalculateIfNotInDesign:
						if (this.Plan == null)
						{
							TimingLogger.OnMiscMessage(null, "Calculating frequency plan because so rod not in design.");
							Calculate_Freq_Plan_If_Ready();
						}
						break;
					case FrequencyPlanUpdateMode.CalculateIfOutOfDateOrNotInDesign:
						// For example, a stored plan with Algo_Version 3 when
						// Latest_Freq_Plan_Algo_Version is 4 is recalculated, as is any plan
						// flagged stale by a config change.
						if (this.Plan == null || this.Plan.Algo_Version < this.Latest_Freq_Plan_Algo_Version || Plan_Needs_Calc_Due_To_Config_Change)
						{
							TimingLogger.OnMiscMessage(null, "Calculating frequency plan because so rod not in design or out of date");
							Calculate_Freq_Plan_If_Ready();
						}
						break;
				}

				// After the mode step, a missing plan is fatal only for parts without in-system
				// programming.
				if (this.Plan == null)
				{
					if (!this.Part.Supports_In_System_Programming)
					{
						throw new DesignException(" Missing frequency plan: Please input the system design and frequency plan in Timing Commander. Cannot compute frequency plan because part lacks on-chip ISP");
					}
				}
				// A plan with an error is always fatal here, because device files cannot be
				// generated from it.
				if (this.Plan != null)
				{
					if (this.Plan.Has_Error)
					{
						throw new DesignException("Cannot generate device files. Frequency plan returned an error: {0}.", this.Plan.Error);
					}
				}
			}
		}

		private void Calculate_Freq_Plan_If_Ready()
		{
			// When the design is not ready, the plan is cleared rather than left stale. The checks
			// after the switch then treat it as missing.
			if (this.Is_Ready_To_Calculate_Plan())
			{
				this.Compute_Freq_Plan();
				return;
			}
			TimingLogger.OnMiscMessage(null, "Setting plan to null because not ready to calculate due to either user input or other DRC errors");
			this.Plan = default(TPlan);
		}

		protected virtual DesignCheckResult Do_Check_Config(bool ignore_incomplete_data_entry)
		{
			// Hook so subclasses can widen the config check; both the write paths and Do_Check use
			// it.
			return this.Config.Check(ignore_incomplete_data_entry);
		}

		protected virtual void Add_Before_Overview(ManagedStringBuilder sb, DesignTextReportOpts opts)
		{
		}

		protected virtual void Add_Before_Design_In_Detailed_String(ManagedStringBuilder sb, DesignTextReportOpts opts)
		{
		}
		protected virtual void Add_Before_Plan_In_Detailed_String(ManagedStringBuilder sb, DesignTextReportOpts opts)
		{
			// Prints only enabled overrides, ordered by ID_Sort_Order. The longest ID's text
			// length plus one is placed into each line's format text.
			if (this.Planner_Config != null)
			{
				if (this.Planner_Config.Has_Any())
				{
					sb.AppendLine("Planner Config Overrides:");
					sb.AppendLine(Constants.SECTION_DIVIDER_WIDE);
					var planner_config_overrides = this.Planner_Config.Overrides.Where(o => o.Enabled).OrderBy(o => o.ID_Sort_Order);
					int widest_id_label = planner_config_overrides.Max(o => o.ID.ToString().Length);
					foreach (TPlannerOverride over in planner_config_overrides)
					{
						sb.AppendLine("  Override-" + (widest_id_label + 1).ToString() + "{0} = {1}", over.ID.ToString() + ":", over.Value_String);
					}
					sb.AppendLine();
				}
			}
		}
		protected virtual void Add_After_Plan_In_Detailed_String(ManagedStringBuilder sb, DesignTextReportOpts opts)
		{
		}

		protected virtual bool Show_Register_Dump_To_Customer()
		{
			// Subclasses return false to hide the register dump from non-engineering reports.
			return true;
		}

		protected virtual int Design_Report_Text_Wrap_At(DesignTextReportOpts opts)
		{
			// For example, an engineering report with settings wraps at 95 columns, and every
			// other combination at 72.
			return opts.Is_Engineering_Mode && opts.Include_Settings ? 95 : 72;
		}

		protected override DesignCheckResult Do_Check(bool ignore_incomplete_data_entry, bool ignore_plan_state)
		{
			var ret = new DesignCheckResult();

			// Config problems are always part of the result, whatever the plan state.
			ret.Add(this.Do_Check_Config(ignore_incomplete_data_entry));

			if (this.Has_Planner)
			{
				if (ignore_plan_state == false)
				{
					if (this.Plan == null)
					{
						// A missing plan is an error only when it could have been computed: the
						// design has inputs or outputs, incomplete entry is not being ignored, and
						// the readiness check passes.
						if (!this.Has_No_Freq_Plan_Inputs_And_Outputs && !ignore_incomplete_data_entry)
						{
							if (this.Is_Ready_To_Calculate_Plan())
							{
								ret.Add_Error(PlanCalc.NotApplicable, "Design Plan is not set. Frequency plan prerequisites are complete so plan should be calcualted before pushing changes to a device");
							}
						}
					}
					else
					{
						// A failed plan reports its own error text. A good plan adds its own check
						// and, if power was computed, the power check.
						if (this.Plan.Has_Error)
						{
							ret.Add_Error(PlanCalc.NotApplicable, this.Plan.Error);
						}
						else
						{
							ret.Add(this.Plan.Check(ignore_incomplete_data_entry));

							if (this.Plan.Power != null)
							{
								ret.Add(this.Plan.Power.Check());
							}
						}
					}
				}
			}

			return ret;
		}

		protected virtual FreqPlanStateSummary Create_Freq_Plan_State_Summary()
		{
			var ret = new FreqPlanStateSummary();

			// Multiprofile view: each enabled profile is sorted into not ready or no plan, plan
			// error, or complete, using that profile's own design.
			if (this.Is_Master_And_Outputs_In_Profile)
			{
				var incomplete_profiles = new List<int>();
				var incomplete_profiles_for_plan_error = new List<int>();
				var complete_profiles = new List<int>();

				var enabled_profiles = this.Config.Profiles.Enabled();
				// With no enabled profiles, the summary reports no plan and returns early, without
				// the profile-selection hint.
				if (!enabled_profiles.Any())
				{
					ret.State = FreqPlanState.NoPlan;
					ret.Label = "No Plan Available";
					ret.Summary = "No profiles enabled.  Please enable profiles on design tabs and provide sufficient input to calcluate plan.";
					return ret;
				}

				foreach (var profile in enabled_profiles)
				{
					if (!profile.Design.Is_Ready_To_Calculate_Plan())
					{
						incomplete_profiles.Add(profile.Number);
						continue;
					}

					var design = profile.Design;
					if (design.Plan == null)
					{
						incomplete_profiles.Add(profile.Number);
						continue;
					}

					if (design.Plan.Has_Error)
					{
						incomplete_profiles_for_plan_error.Add(profile.Number);
						continue;
					}

					complete_profiles.Add(profile.Number);
				}

				// A plan error in any profile takes precedence over incomplete ones. For example,
				// profile 1 complete, 2 without plan and 3 with an error gives PlanError naming
				// profile 3 only.
				if (incomplete_profiles_for_plan_error.Any())
				{
					ret.State = FreqPlanState.PlanError;
					ret.Label = "Cannot Calculate Multiprofile Plan";
					ret.Summary = "The plan could not be calculated due to " + incomplete_profiles_for_plan_error.Count.Pluralize("profile") + " (" + incomplete_profiles_for_plan_error.ToStringForSettingFile() + ") having a plan error.";
				}
				else if (incomplete_profiles.Any())
				{
					ret.State = FreqPlanState.NoPlan;
					ret.Label = "No Multiprofile Plan Available";
					ret.Summary = "The plan could not be calculated due to " + incomplete_profiles.Count.Pluralize("profile") + " (" + incomplete_profiles.ToStringForSettingFile() + ") being incomplete.";
				}
				else
				{
					ret.State = FreqPlanState.PlanComplete;
					ret.Label = "Multiprofile plan available";
					ret.Summary = "Frequency plan is complete along with the following other profile summaries: " + complete_profiles.Count.Pluralize("Profile") + " (" + complete_profiles.ToStringForSettingFile() + Constants.DELIM_NEWLINE_SPACED_BULLET_SPACED_STRING;
				}
				// Every multiprofile outcome except the no-profiles case ends with the hint to
				// select a profile.
				ret.Summary += Environment.NewLine + Environment.NewLine + @"Please select a profile for a profile specific plan report";
			}
			else
			{
				var fp_summary = new ManagedStringBuilder();
				// Single-design view: the state comes from the design's own plan.
				if (this.Plan == null)
				{
					ret.State = FreqPlanState.NoPlan;
					ret.Label = "No Plan Available";
					if (Has_No_Freq_Plan_Inputs_And_Outputs)
					{
						fp_summary.Append("Frequency plan not applicable to this design because it has no input clocks, no output clocks, and no FDEC outputs.");
					}
				}
				else
				{
					if (this.Plan.Has_Error)
					{
						ret.State = FreqPlanState.PlanError;
						fp_summary.AppendLine("Frequency Plan for part {0} has the following error: ", this.Part_ID);
						fp_summary.AppendLine();
						fp_summary.AppendLine(this.Plan.Error);
						fp_summary.AppendLine();
						fp_summary.Append("Please adjust input inputs in such a way as to obtain a valid frequency plan.");
						if (this.Plan.Include_Plan_With_Error_In_Report)
						{
							fp_summary.AppendLine();
							fp_summary.AppendLine();
							fp_summary.Append("  NOTE: Even though the plan has an error, an incomplete plan can still be viewed by way of 'Design Report' button.");
						}
						ret.Label = "Plan Error";
					}
					else
					{
						fp_summary.Append("Frequency Plan for part {0} is complete.", this.Part_ID);
						ret.State = FreqPlanState.PlanComplete;
						fp_summary.AppendLine();
						fp_summary.AppendLine();
						fp_summary.Append("  To view the frequency plan, click the 'Design Report' button.");
						ret.Label = "Plan Completed";
					}
					ret.Summary = fp_summary.ToString();
				}
			}
			return ret;
		}

		protected virtual IEstimatedPowerSet Do_Compute_Power()
		{
			// Families that support power estimation override this. Compute_Power calls it only
			// when the plan is error-free and the helper reports something.
			throw new NotSupportedException();
		}

		#region OnPowerRelatedNonPlanUpdated
		protected virtual void OnPowerRelatedNonPlanUpdated()
		{
			var handler = this.PowerRelatedNonPlanUpdated;
			if (handler != null)
			{
				var args = new PowerRelatedNonPlanUpdatedEventArgs();
				handler(this, args);
			}
		}
		#endregion

		#region OnPowerCalculated
		protected virtual void OnPowerCalculated()
		{
			var handler = this.PowerCalculated;
			if (handler != null)
			{
				handler(this, new EventArgs());
			}
		}
		#endregion

		#region Format_Freq
		public virtual string Format_Freq(IClock clock)
		{
			return clock.Frequency.ToFreqString();
		}
		#endregion

		#region Do_Conditionally_Calculate_Freq_Plan
		protected void Do_Conditionally_Calculate_Freq_Plan(DesignWriteOptions opts)
		{
			// Computes or checks the plan first, so plan errors are thrown before the config
			// errors below.
			this.Conditionally_Calculate_Freq_Plan(opts.Freq_Plan_Update_Mode);

			// Check the Config state
			DesignCheckResult result = this.Do_Check_Config(false);
			// Config errors stop the write unless Treat_DRC_Errors_As_Warnings is set, in which
			// case only their count is logged.
			if (result.Num_Errors > 0)
			{
				if (this.Treat_DRC_Errors_As_Warnings)
				{
					DebugLog.Write("Ignoring {0} design check error(s)", result.Num_Errors);
				}
				else
				{
					throw new DesignException("Part register state has errors: {0}{1}", System.Environment.NewLine, result.To_Errors_Only_Bullet_String());
				}
			}
		}
		#endregion

		#region Add_Setting_Overrides_To_Detailed_String
		protected virtual void Add_Setting_Overrides_To_Detailed_String(ManagedStringBuilder sb, DesignTextReportOpts opts)
		{
			// Engineering and customer tables use different column sets and orders.
			var tl = new TextListing(TextListing.Mode.Normal, LineOutputFormat.Tab);
			if (opts.Is_Engineering_Mode)
			{
				tl.AddHeader("(Reg) Addr", "Customer Name", "Setting Name", "NVM Type", "LockType", "Dec Value", "Hex Value");
			}
			else
			{
				tl.AddHeader("(Reg) Addr", "Setting Name", "Dec Value", "Hex Value", "LockType");
			}


			foreach (DUTSettingOverride over in this.Setting_Overrides)
			{
				string addr = this.Reg_Map.Location(over.Name);
				string dec_value = over.Value.ToString();
				string hex_value = this.Reg_Map.Format_Value_As_Hex(over.Name, over.Value);
				TRegmapSetting setting = this.Reg_Map[over.Name];
				string type_str = setting.NVM_Type_Label(this.Part_ID);
				string lock_str;
				// Lock text: a locked setting reads "Locked" (engineering) or "Locked/Protected"
				// (customer). When the first register is Internal or User NVM, the text comes from
				// the override target. Any other NVM type reads "Locked".
				if (setting.Is_Locked)
					lock_str = opts.Is_Engineering_Mode ? "Locked" : "Locked/Protected";
				else if (setting.Registers[0].NVM_Type == NVMType.Internal || setting.Registers[0].NVM_Type == NVMType.User)
				{
					// An unrecognized override target throws rather than printing a guess.
					switch (over.Target)
					{
						case DUTSettingOverrideTarget.Both:
							lock_str = "Not Locked";
							break;
						case DUTSettingOverrideTarget.Customer:
							lock_str = "Target=Customer";
							break;
						case DUTSettingOverrideTarget.EVB:
							lock_str = "Target=EVB";
							break;
						default:
							throw new Exception("Unknown SettingOverride Target");
					}
					// For example, a customer report for an Internal-NVM override targeting EVB
					// reads "Target=EVB after write verify". The engineering report shows just
					// "Target=EVB".
					if (!opts.Is_Engineering_Mode)
					{
						if (setting.Registers[0].NVM_Type == NVMType.Internal)
							lock_str += " after write verify";
					}
				}
				else
				{
					lock_str = "Locked";
				}

				// The engineering and customer column sets differ from each other.
				// Keep each AddLine call aligned with its own header row when changing either.
				if (opts.Is_Engineering_Mode)
					tl.AddLine(addr, this.Reg_Map.Customer_Name(this.Part_ID, over.Name), over.Name, type_str, lock_str, dec_value, hex_value);
				else
					tl.AddLine(addr, this.Reg_Map.Customer_Display_Name(this.Part_ID, over.Name), dec_value, hex_value, lock_str);
			}

			// Done finishes the table before its builder is read.
			tl.Done();

			sb.AppendLine();
			sb.AppendLine(tl.String_Builder.ToString());
		}
		#endregion

		#region Do_Write_Config
		protected virtual void Do_Write_Config(TOfflineDUT edut)
		{
			// The offline write calls this unconditionally, so families without an override throw
			// NotSupportedException on write.
			throw new NotSupportedException();
		}
		#endregion

		#region Do_Write_Plan
		protected virtual void Do_Write_Plan(TOfflineDUT edut)
		{
			throw new NotSupportedException();
		}
		#endregion

		#region Do_Write_Plan_Related_Only
		protected virtual void Do_Write_Plan_Related_Only(TOfflineDUT edut)
		{
			throw new NotSupportedException();
		}
		#endregion

		#region Crosstalk_DRC_Footnote_Adjacent_Integer_Extra_Text
		protected virtual string Crosstalk_DRC_Footnote_Adjacent_Integer_Extra_Text() { return string.Empty; }
		#endregion

		protected void Recreate_Plan_Summary()
		{
			// Rebuilt from current state each time. The Plan setter and the multiprofile helper
			// both call this.
			this.Plan_Summary = this.Create_Freq_Plan_State_Summary();
		}

		#region Multiprofile Helpers
		void IMultiprofileDesignHelper.Recreate_Plan_Summary()
		{
			this.Recreate_Plan_Summary();
		}

		void IMultiprofileDesignHelper.Set_Profile_Info(ISingleDeviceDesignWithPlan parent, IDesignProfile profile)
		{
			// The cast requires the parent to be this family's TDesign.
			this._Multiprofile_Parent = (TDesign)parent;
			this.Profile = profile;
		}
		void IMultiprofileDesignHelper.Post_Deserialize()
		{
			// Passes a null container. for_plan_calc keeps its default false, so power and the
			// consistency check run.
			this.Post_Deserialize(null);
		}
		void IMultiprofileDesignHelper.Conditionally_Calculate_Freq_Plan(FrequencyPlanUpdateMode freq_plan_update_mode)
		{
			this.Conditionally_Calculate_Freq_Plan(freq_plan_update_mode);
		}
		#endregion

		protected class DesignIncompleteForPlanCalcReason
		{
			public string Reason;
			public string Action_To_Fix;
		}

		#region Add_Report_Header_Label
		// See bugs 2452, 2477, 2480
		protected virtual int Report_Header_Label_Width { get { return 20; } }

		protected virtual string Report_Header_Label(string label) { return (label + ":").PadRight(Report_Header_Label_Width); }

		protected void Add_Report_Header_Label(ManagedStringBuilder sb, string label, string value)
		{
			// For example, "Device" becomes "Device:" padded to 20 characters, followed by the
			// value.
			sb.AppendLine(Report_Header_Label(label) + value);
		}
		#endregion

		#region Add_Design_Header
		protected virtual bool Add_Design_Header { get { return true; } }
		#endregion

		#region Add_Settings
		protected virtual void Add_Settings_In_Detailed_String(ManagedStringBuilder sb, DesignTextReportOpts opts, int text_width)
		{
			// Nothing is dumped unless settings were requested. ToDetailedString may already have
			// turned that off.
			if (!opts.Include_Settings)
			{
				return;
			}

			// Customer reports for a valid design get a single dump by customer name, hiding
			// settings not written and marked hidden, and then return.
			if (!opts.Is_Engineering_Mode && this.Is_Valid)
			{
				sb.AppendLine(Constants.FULLWIDTH_LEFT_PARENTHESIS + Constants.FULLWIDTH_CAPITAL_S + Constants.FULLWIDTH_CAPITAL_E + Constants.FULLWIDTH_CAPITAL_T + Constants.FULLWIDTH_CAPITAL_T + Constants.FULLWIDTH_CAPITAL_I + Constants.FULLWIDTH_CAPITAL_N + Constants.FULLWIDTH_CAPITAL_G + Constants.FULLWIDTH_CAPITAL_S + Constants.SPACE + Constants.FULLWIDTH_CAPITAL_D + Constants.FULLWIDTH_CAPITAL_U + Constants.FULLWIDTH_CAPITAL_M + Constants.FULLWIDTH_CAPITAL_P + Constants.FULLWIDTH_RIGHT_PARENTHESIS);
				sb.AppendLine(Constants.SECTION_DIVIDER_WIDE);
				sb.AppendLine();

				try
				{
					var opts2 = new ExportSettingsOptions
					{
						Format = LineOutputFormat.Tab,
						Setting_Name = SettingNameMode.Customer,
						Settings_Order = DUTSettingOrder.ByAddress,
						Mode = ExportRegistersModeID.AllNonSpecialUserRegisters,
						Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = true,
						Include_Internal = true,
						Always_Include_Internal_Baseline_Patch_Writes = false,
						Include_Header = false,
						Target = opts.Target,
						For_Design_Report = true
					};
					// A failing export is written into the report as a message with stack trace
					// instead of aborting the report.
					string dump = this.Export_Settings_Dump(opts2);
					sb.AppendLine(dump);
				}
				catch (Exception ex)
				{
					sb.AppendLine("Unable to create settings dump: {0}", ex.ToMessageAndStackString());
				}

				return;
			}
			// Engineering reports for a valid design get two dumps: design-managed settings only,
			// then all non-special user registers including hidden ones. Both are against the
			// customer-volatile target rather than opts.Target. An invalid design gets neither
			// dump.
			if (opts.Include_Settings && opts.Is_Engineering_Mode && this.Is_Valid)
			{
				sb.AppendLine(@"（SETTINGS DUMP FOR DEVELOPMENT BOARD）");
				sb.AppendLine(Constants.SECTION_DIVIDER_WIDE);
				// The note text is wrapped to text_width and trimmed before its dump.
				sb.AppendLine(TextFormatter.Wrap(@"注：此部分涵盖为获得配置文件中显示的配置而需写入EVB中Si" + Part_ID.ToString() + "的所有寄存器及其中的Value。这是高性能%s频率合成器的寄存器配置，这其中有部分值是默认的只读.", text_width).Trim());
				sb.AppendLine();

				try
				{
					var opts2 = new ExportSettingsOptions
					{
						Format = LineOutputFormat.Tab,
						Setting_Name = SettingNameMode.CustomerAndEngineering,
						Settings_Order = DUTSettingOrder.ByAddress,
						Mode = ExportRegistersModeID.DesignManagedOnly,
						Always_Include_Internal_Baseline_Patch_Writes = false,  // internal NVM writing not allowed. Setting this to true will not help.
						Include_Internal = true,
						Include_Header = false,
						Target = DeviceTarget.CustomerVolatile
					};
					string dump = this.Export_Settings_Dump(opts2);
					sb.AppendLine(dump);
				}
				catch (Exception ex)
				{
					sb.AppendLine("Unable to create settings dump: {0}", ex.ToMessageAndStackString());
				}

				sb.AppendLine(@"（SETTINGS DUMP FOR CUSTOMER DESIGN PART）");
				sb.AppendLine(Constants.SECTION_DIVIDER_WIDE);
				sb.AppendLine(TextFormatter.Wrap(@"注：此部分涵盖用户自定义芯片所依据的所有寄存器及其中的Value。由于此部分涵盖的数据是客户特定的数据，里面可能存在一部分在EVB板上找不到的，靠Timing Commander自动计算的出的寄存器及其中的Value.", text_width).Trim());
				sb.AppendLine();

				try
				{
					// This works well for engineers to see whats different.  Customers, you should be doing this for baseline only.
						var opts2 = new ExportSettingsOptions
						{
							Format = LineOutputFormat.Tab,
							Setting_Name = SettingNameMode.CustomerAndEngineering,
							Settings_Order = DUTSettingOrder.ByAddress,
							Mode = ExportRegistersModeID.AllNonSpecialUserRegisters,
							Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = false,
							Always_Include_Internal_Baseline_Patch_Writes = false,
							Include_Internal = true,
							Include_Header = false,
							Target = DeviceTarget.CustomerVolatile
						};
						string dump = this.Export_Settings_Dump(opts2);
						sb.AppendLine(dump);
				}
				catch (Exception ex)
				{
					sb.AppendLine("Unable to create settings dump: {0}", ex.ToMessageAndStackString());
				}
			}
		}
		#endregion

		#region Is_Ready_To_Calculate_Plan
		protected virtual bool Is_Ready_To_Calculate_Plan(DesignCheckResult drc_result)
		{
			// Ready unless some issue has Plan_Calc set to Disallow. Warnings and other issues do
			// not block, and a result with no issues is ready.
			return drc_result.Issues.All(issue => issue.Plan_Calc != PlanCalc.Disallow);
		}
		#endregion
	}

}
