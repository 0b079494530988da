/*
 * Turns per-N-divider phase-delay goals into step, count, polarity and fine-delay settings and
 * writes them through Si538xEasyDUT. Each divider owns a StaticDelayTime and a DynamicDelayTime.
 * Both reach the design through the Divider back-reference that Attach_Design sets, so it must run
 * before anything reads Has_Plan, Inputs or the plan; this also applies after XML deserialization,
 * because Design and Divider are not serialized. Dynamic goals are encoded by
 * StepCountRegisterValues, which tries step values and keeps the best step/count pair. Static
 * goals go through StaticDelayRegisterValues, which keeps the delay in the 16-bit fine field when
 * it fits and otherwise splits off a coarse step/count pair found by the same search.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Serialization;

	using A;

	using Com.ValmeRix.Timing.Misc;
	using Com.ValmeRix.Timing.Device.Data;
	using Com.ValmeRix.Timing.Device.IO;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
	using Com.ValmeRix.Timing.Device.Si538x.Misc;
	using Com.ValmeRix.Timing.Device.Si538x.IO;

    [Serializable]
    public class Si538xEnhancedPhaseDelayForDivider
        : NotifyPropertyChanged
    {
		/// <summary>
		/// Position of this divider in the plan's N collection, used by N_Divider,
		/// High_Resolution_Delay, Divider_Index_Offset and every setting name written to the
		/// device.
		/// </summary>
		public int Index;

		/// <summary>
		/// Key used by both the Static getter and setter, so the two always address the same stored
		/// value.
		/// </summary>
		public static string Static_Key = ("Static");

		public static string Dynamic_Key = ("Dynamic");

        [XmlIgnore]
        public Si538xDesign Design { get; internal set; }

        public bool Has_Plan { get { return Design.Has_Plan; } }

        /// <summary>
        /// Reads Design directly, so a divider whose design is not attached yet throws here instead
        /// of returning an empty sequence.
        /// </summary>
        public IEnumerable<Si538xClockInputConfig> Inputs { get { return Design.Meta.Assigned_Inputs_PLLB(); } }

        /// <summary>
        /// Parameterless constructor for XmlSerializer; it leaves Design unset, and VY or
        /// Attach_Design must follow before use.
        /// </summary>
        public Si538xEnhancedPhaseDelayForDivider()
        {
        }

        public Si538xEnhancedPhaseDelayForDivider(Si538xDesign design, int n_index)
        {
			Index = n_index;

			// Static and Dynamic are assigned before Attach_Design because Attach_Design writes
			// their Divider back-references.
			Static = new StaticDelayTime();

			Dynamic = new DynamicDelayTime();

			Attach_Design(design);
		}

		public StaticDelayTime Static
		{
			get { return this.SLZ<StaticDelayTime>(Static_Key); }
			set { this.OLZ(Static_Key, value); }
		}

		public DynamicDelayTime Dynamic
		{
			get { return this.SLZ<DynamicDelayTime>(Dynamic_Key); }
			set { this.OLZ(Dynamic_Key, value); }
		}

		/// <summary>
		/// Maps a DelayType to its delay object; any value other than Static or Dynamic throws
		/// NotImplementedException.
		/// </summary>
		public DelayTime Time(DelayType type)
		{
			switch (type)
			{
				case DelayType.Static: return Static;
				case DelayType.Dynamic: return Dynamic;
			}
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns null for a null plan; otherwise takes the plan's N entry at Index, which may
		/// itself be null.
		/// </summary>
		public NDivider N_Divider(Si538xFreqPlan plan)
		{
			if (plan == null)
				return null;

			NDivider divider = plan.N[Index];

			return divider;
		}

		public NDivider N_Divider()
		{
			return N_Divider(Design.Plan);
		}

        /// <summary>
        /// Links the design to this divider and the divider to both delay objects, which need
        /// Divider to reach Meta, Plan and Index.
        /// </summary>
        internal void Attach_Design(Si538xDesign design)
        {
            Design = design;

			Static.Divider = this;

            Dynamic.Divider = this;
        }

		/// <summary>
		/// True only when the device supports high-resolution delay, the plan exists without error,
		/// the divider at Index exists and is used, and it is not low-jitter; every other case
		/// gives false.
		/// </summary>
		public bool High_Resolution_Delay
		{
			get
			{
				if (!Design.Meta.Supports_High_Resolution_Phase_Delay)
					return false;
				if (Design.Plan == null || Design.Plan.Has_Error)
					return false;
				NDivider divider = Design.Plan.N[Index];
				if (divider == null)
					return false;
				if (!divider.Is_Used)
					return false;
				return !divider.Is_Low_Jitter;
			}
		}

		/// <summary>
		/// Yields NaN without a usable plan; otherwise builds the step size from 1 and Fvco, with
		/// an extra factor of 256 in the high-resolution case.
		/// </summary>
		public RationalFraction Resolution
		{
			get
			{
				if (Design.Plan == null || Design.Plan.Has_Error)
					return RationalFraction.OA(double.NaN);
				if (High_Resolution_Delay)
				{
					RationalFraction num = RationalFraction.OA(1);
					RationalFraction den = RationalFraction.MZ(Design.Plan.Fvco, RationalFraction.OA(256));
					RationalFraction rern = RationalFraction.HZ(num, den);
					return rern;
				}
				else
				{
					RationalFraction result = RationalFraction.HZ(RationalFraction.OA(1), Design.Plan.Fvco);
					return result;
				}
			}
		}

		#region StepCountRegisterValues

		/// <summary>
		/// Step and Count pair for one enhanced-delay setting; both stay 0 when no encoding is
		/// produced.
		/// </summary>
		public class StepCountRegisterValues
		{
			public byte  Step = 0;

			public ushort Count = 0;

			public StepCountRegisterValues()
			{ }

			public StepCountRegisterValues(Si538xDesign design, RationalFraction desired_delay, DynamicDirection direction, NDivider divider, DelayType delay_type)
			{
				// A null design, a null plan (Plan?.Has_Error is then null, and null != false is
				// true) or a plan with errors leaves Step and Count at 0.
				if (design == null || design.Plan?.Has_Error != false)
					return;

				Compute(design.Plan.Fvco, desired_delay, direction, divider, delay_type);
			}

			public StepCountRegisterValues(RationalFraction fvco, RationalFraction desired_delay, DynamicDirection direction, NDivider divider, DelayType delay_type)
			{
				Compute(fvco, desired_delay, direction, divider, delay_type);
			}

			/// <summary>
			/// Searches steps 1 to 255 and, for each, derives a count from the delay scaled by
			/// fvco, keeping the pair whose Actual delay passes the WA test against the best error
			/// so far.
			/// </summary>
			private void Compute(RationalFraction fvco, RationalFraction desired_delay, DynamicDirection direction, NDivider divider, DelayType delay_type)
			{
				// When the KA test of the goal against 0 holds, Compute stops here with Step and
				// Count still 0.
				if (RationalFraction.KA(desired_delay, RationalFraction.OA(0)))
					return;
				if (RationalFraction.WA(desired_delay, 0))
					throw new ArgumentException(("NDivider_Dynamic_Phase_Delay must not be negative"));

				// Divider values failing the check against 10 end the search: silently for Static
				// encodings, with an exception for Dynamic ones.
				if (RationalFraction.WA(divider.Value, 10))
				{
					if (delay_type == DelayType.Static)
						return;
					throw new Exception(string.Format("N{0} is set to {1}; this is too low to support dynamic phase delay",
						divider.Index, divider.Value.ToDividerString()));
				}

				RationalFraction desired_delay_time_fvco = RationalFraction.MZ(desired_delay, fvco);
				RationalFraction best_error              = RationalFraction.OA(int.MaxValue);

				// Step is cast to byte below, which is why the loop stops at 255.
				for (int step = 1; step <= 255; step ++)
				{
					// With Either both this bound and the increment bound apply, so the loop stops
					// at the smaller one; with NotApplicable neither applies and all 255 steps are
					// tried.
					if (direction == DynamicDirection.DecOnly || direction == DynamicDirection.Either)
					{
						int hi = RationalFraction.GA(RationalFraction.PZ(divider.Value.QZ(), RationalFraction.OA(10)));

						if (hi <= 0)
						{
							if (delay_type == DelayType.Static)
								return;
							throw new AGL("N{0} is set to {1}; this is too low to support dynamic phase delay",
								divider.Index, divider.Value.ToDividerString());
						}
						if (step > hi)
							break;
					}

					if (direction == DynamicDirection.IncOnly || direction == DynamicDirection.Either)
					{
						int hi = 4095 - RationalFraction.GA(divider.Value.SZ());
						if (hi <= 0)
						{
							if (delay_type == DelayType.Static)
								return;
							throw new AGL("N{0} is set to {1}; this is too low to support dynamic phase delay",
								divider.Index, divider.Value.ToDividerString());
						}
						if (step > hi)
							break;
					}

					// step * count in Actual stays within int: 255 * 65535 = 16,711,425.
					int exact = (int)(RationalFraction.HZ(desired_delay_time_fvco, RationalFraction.OA(step))).JZ().RF();

					int clamped = KOL.OZ(0, exact, 65535);

					double actual      = Actual(fvco, step, clamped);
					
					RationalFraction actual_RF   = RationalFraction.OA(actual);

					RationalFraction error     = RationalFraction.PZ(desired_delay, actual_RF);
					RationalFraction abs_error = RationalFraction.BA(error);

					// best_error starts at int.MaxValue, so the first candidate to pass this test
					// sets Step, Count and best_error, and later steps replace them only when they
					// pass it again.
					if (RationalFraction.WA(abs_error, best_error))
					{
						Step = (byte) step;

						Count = (ushort) clamped;

						best_error = abs_error;
					}
				}

				// Step still 0 means no candidate was kept; a Dynamic encoding treats that as an
				// error, while a Static one returns zeros.
				if (Step == 0 && delay_type == DelayType.Dynamic)
					throw new AGL("N{0} is set to {1}; this is too low to support dynamic phase delay",
						divider.Index, divider.Value.ToDividerString());
			}

			public static double Actual(RationalFraction fvco, int step, int count)
			{
				double result = RationalFraction.GA(RationalFraction.HZ(RationalFraction.OA(step * count), fvco));

				return result;
			}

			public double Actual(RationalFraction fvco)
			{
				return Actual(fvco, Step, Count);
			}
		}

		#endregion StepCountRegisterValues

		/// <summary>
		/// Register image for a static delay: a signed coarse step/count pair plus a 16-bit fine
		/// value; all fields stay 0 when the constructor returns early.
		/// </summary>
		public class StaticDelayRegisterValues
		{
			public byte  Coarse_Step  = 0;

			public ushort  Coarse_Count = 0;

			public int Coarse_Sign = 0;

			public short  Fine_Delay  = 0;

			internal StaticDelayRegisterValues() { }

			public StaticDelayRegisterValues(RationalFraction fvco, RationalFraction desired_delay, NDivider divider)
			{
				Compute(fvco, desired_delay, divider);
			}

			public StaticDelayRegisterValues(Si538xDesign design, RationalFraction desired_delay, NDivider divider)
			{
				if (design == null || design.Plan?.Has_Error != false)
					return;

				if (RationalFraction.KA(desired_delay, RationalFraction.OA(0)))
					return;

				// divider?.Is_Used != true also covers a null divider, leaving all fields at 0.
				if (divider?.Is_Used != true)
					return;

				Compute(design.Plan.Fvco, desired_delay, divider);
			}


			/// <summary>
			/// Sums Coarse_Sign * Coarse_Step * Coarse_Count over fvco and Fine_Delay over 256 and
			/// fvco; for example sign -1, step 3 and count 10 give a coarse numerator of -30.
			/// </summary>
			public RationalFraction Actual(RationalFraction fvco)
			{
				RationalFraction actual_delay_coarse_fvco = (new RationalFraction(Coarse_Sign * Coarse_Step * Coarse_Count)) / fvco;

				RationalFraction actual_delay_fine_fvco = (new RationalFraction(Fine_Delay, 256)) / fvco;

				RationalFraction result = (actual_delay_coarse_fvco + actual_delay_fine_fvco);

				return result;
			}

			private void Compute(RationalFraction fvco, RationalFraction desired_delay, NDivider divider)
			{
				double fine_delay = Compute_Fine_Delay_Ts_Times_256(fvco, divider.Is_Low_Jitter, desired_delay);

				double min_delay_16_bits_12_places = -4.294901888E9;
				double max_delay_16_bits_12_places =  4.2949018879960938E9;

				// The bounds passed to KOL.OZ are far wider than a short, so the range test below
				// still decides whether a coarse part is needed.
				fine_delay = KOL.OZ(min_delay_16_bits_12_places, fine_delay, max_delay_16_bits_12_places);

				// Values that fit in a short go straight to Fine_Delay and leave every coarse
				// field at 0, including Coarse_Sign, so Write sets neither polarity flag.
				if (fine_delay < -32768 || fine_delay > 32767)
				{
					RationalFraction coarse_delay = new RationalFraction(fine_delay, 256);

					RationalFraction coarse_to_remove;

					if (RationalFraction.FA(coarse_delay, 0))
						coarse_to_remove = RationalFraction.UZ(RationalFraction.PZ(new RationalFraction(32767, 256).QZ(), RationalFraction.OA(1)), coarse_delay.YF());
					else
						coarse_to_remove = RationalFraction.UZ(RationalFraction.UZ(new RationalFraction(-32768, 256).SZ(), RationalFraction.OA(1)), coarse_delay.YF());

					fine_delay = RationalFraction.GA(RationalFraction.MZ(coarse_to_remove, RationalFraction.OA(256)));

					RationalFraction met_fine_goal_with_coarse = RationalFraction.PZ(coarse_delay, coarse_to_remove);

					if (met_fine_goal_with_coarse.IZ())
						throw new Exception(string.Format(
							"delay of {0} ps cannot be accomodated by device with FVCO = {1} Hz", desired_delay, fvco));

					RationalFraction goal_expressed_in_input_periods = met_fine_goal_with_coarse / fvco;

					// The sign of the remaining fine_delay picks DecOnly or IncOnly, and
					// DelayType.Static makes range failures in the search return zeros instead of
					// throwing.
					StepCountRegisterValues coarse_encoded = new StepCountRegisterValues(
						fvco, RationalFraction.BA(goal_expressed_in_input_periods), (fine_delay < 0) ? DynamicDirection.DecOnly : DynamicDirection.IncOnly, divider, DelayType.Static);

					Coarse_Step  = coarse_encoded.Step;
					Coarse_Count = coarse_encoded.Count;

					// Sign comes from the WA test of the original goal against 0, not from the
					// remaining fine value.
					Coarse_Sign = RationalFraction.WA(desired_delay, 0) ? -1 : 1;
				}

				Fine_Delay = (short)fine_delay;

				EPK.BZ(("Fine {0}, Step {1}, Count {2}"), 
					Fine_Delay, Coarse_Step, Coarse_Count);
			}

			/// <summary>
			/// Builds the fine value from the goal, 256 and fvco; low-jitter dividers get an extra
			/// IBL.BL pass with 256.
			/// </summary>
			private double Compute_Fine_Delay_Ts_Times_256(RationalFraction fvco, bool is_low_jitter, RationalFraction desired_delay)
			{
				double fine_delay_Ts_times_256 = IBL.FL(RationalFraction.GA(RationalFraction.MZ(RationalFraction.MZ(desired_delay, RationalFraction.OA(256)), fvco)));

				if (is_low_jitter)
					fine_delay_Ts_times_256 = IBL.BL(fine_delay_Ts_times_256, 256);

				return fine_delay_Ts_times_256;
			}

		} // StaticDelayRegisterValues

		[Serializable]
		public enum DelayType { Static, Dynamic };

		[Serializable]
		public abstract class DelayTime : NotifyPropertyChanged
		{
			/// <summary>
			/// Key used by both Goal accessors.
			/// </summary>
			public static readonly string Goal_Key = ("Goal");

			public static double Max_Step_Count_Product => VXK.DZ(8) * VXK.DZ(16);

			[XmlIgnore]
			public Si538xEnhancedPhaseDelayForDivider Divider { get; internal set; }

			/// <summary>
			/// Goal starts at 0 so formatting and range checks have a value before anything is
			/// assigned.
			/// </summary>
			public DelayTime()
			{
				Goal = new RationalFraction(0);
			}

			public RationalFraction Goal
			{
				get { return this.SLZ<RationalFraction>(Goal_Key); }
				set { this.TLZ(Goal_Key, value); }
			}

			/// <summary>
			/// Shows a disable label when the KA test of Goal against 0 holds; otherwise formats
			/// Goal with 3 places on high-resolution devices and 2 elsewhere.
			/// </summary>
			public string Goal_Formatted
			{
				get
				{
					if (RationalFraction.KA(Goal, RationalFraction.OA(0)))
					{
						if (Divider.Design.Meta.Supports_High_Resolution_Phase_Delay)
							return ("Disable Delay");
						else
							return ("Disable Enhanced Delay");
					}
					else
						return Units.OA(RationalFraction.GA(Goal), Divider.Design.Meta.Supports_High_Resolution_Phase_Delay ? 3 : 2);
				}
			}

			public abstract RationalFraction Min_Delay { get; }

			public abstract RationalFraction Max_Delay { get; }

			/// <summary>
			/// Returns an empty string when the goal is valid: first the range check, then an
			/// encoding attempt through Compute_Actual whose exception message becomes the error,
			/// except NotImplementedException, which counts as no error.
			/// </summary>
			public string Error()
			{
				if (RationalFraction.WA(Goal, Min_Delay) || RationalFraction.FA(Goal, Max_Delay))
					return HYL.GZ(("N{0}.{1}.Delay must be between {2} and {3}"),
						Divider.Index, Label, Units.OA(RationalFraction.GA(Min_Delay), 3), Units.OA(RationalFraction.GA(Max_Delay), 3));
				try {
					double actual = Compute_Actual();

					return string.Empty;
				} catch (NotImplementedException) {
					return string.Empty;
				} catch (Exception e) {
					return e.Message;
				}
			}

			/// <summary>
			/// Callers append "]." plus a field name; for Index 2 this gives
			/// "Phase_Delay.N_Divider[2].N_Divider_Enhanced_Phase_Delay_Step".
			/// </summary>
			protected string Setting_Prefix => ("Phase_Delay.N_Divider[") + Divider.Index.ToString();

			public abstract void Write(Si538xEasyDUT edut);

			protected abstract double Compute_Actual();

			public abstract string Label { get; }
		}

		[Serializable]
		public class StaticDelayTime : DelayTime
		{
			/// <summary>
			/// Set by Calc_IO_Delay_For_Plan_By_Output when outputs on this divider got different
			/// output-format terms.
			/// </summary>
			public bool Has_Format_Delay_Differences = false;

			#region IO Delay

			public RationalFraction IO_Delay_Adjusted_Tvco           = RationalFraction.OA(0);

			public RationalFraction IO_Delay_Desired_Tvco            = RationalFraction.OA(0);

			public RationalFraction IO_Delay_Programmed_Tvco         = RationalFraction.OA(0);

			public RationalFraction IO_Delay_To_Program_Tvco         = RationalFraction.OA(0);

			public RationalFraction IO_Delay_For_Plan_Tvco            = RationalFraction.OA(0);

			#endregion IO_Delay

			public StaticDelayTime()
			{ }

			public override string Label => "Static.Delay";
			
			/// <summary>
			/// Null without a plan; otherwise combines the XZ of the dynamic maximum with a coarse
			/// term built from VXK.IZ(16) / 256 and Fvco.
			/// </summary>
			public override RationalFraction Min_Delay
			{
				get
				{
					if (!Divider.Has_Plan)
						return null;
					RationalFraction max_fine_neg_tvco = RationalFraction.XZ(Divider.Dynamic.Max_Delay);
					RationalFraction max_coarse_neg_tvco = RationalFraction.HZ(RationalFraction.OA(VXK.IZ(16) / 256), Divider.Design.Plan.Fvco);
					RationalFraction result = RationalFraction.UZ(max_fine_neg_tvco, max_coarse_neg_tvco);
					return result;
				}
			}

			public override RationalFraction Max_Delay
			{
				get
				{
					if (!Divider.Has_Plan)
						return null;
					RationalFraction max_fine_pos_tvcr   = Divider.Dynamic.Max_Delay;
					RationalFraction max_coarse_pos_tvco = RationalFraction.HZ(RationalFraction.OA(VXK.YZ(16) / 256), Divider.Design.Plan.Fvco);
					RationalFraction result = RationalFraction.UZ(max_fine_pos_tvcr, max_coarse_pos_tvco);
					return result;
				}
			}

			/// <summary>
			/// Null without a plan or when the output has no JESD204 data; otherwise the reported
			/// Tvco delay divided by the plan's Fvco.
			/// </summary>
			public RationalFraction Actual(Si538xClockOutputConfig output)
			{
				if (!Divider.Has_Plan || output.JESD204 == null)
					return null;
				RationalFraction Tvco    = output.JESD204.OO_Delay_Reported_Tvco;
				RationalFraction Fvco    = output.Design.Plan.Fvco;
				RationalFraction result = Tvco / Fvco;
				return result;
			}

			public string Actual_Formatted(Si538xClockOutputConfig output)
			{
				RationalFraction actual = Actual(output);
				string result = output.Design.Config.Enhanced_Phase_Delay.Format_Time(actual);
				return result;
			}

			#region IO_Delay

			public bool Has_Static_Delay_Error_Due_To_Out_of_Delay_Range => 
				RationalFraction.LA(IO_Delay_Desired_Tvco, IO_Delay_To_Program_Tvco);

			/// <summary>
			/// Divides the value to program by Fvco, so Design.Plan must be set; the encoder then
			/// returns zeros for a plan with errors, a zero goal or an unused divider.
			/// </summary>
			public StaticDelayRegisterValues Encode()
			{
				var result = new StaticDelayRegisterValues(
					Divider.Design,
					IO_Delay_To_Program_Tvco / Divider.Design.Plan.Fvco,
					Divider.N_Divider()
				);

				return result;
			}

			/// <summary>
			/// Computes, for each output on this divider, a planned static delay from the divider
			/// value, its multi-divider settings, the output format term, an index offset and an
			/// M_Outer term, and stores it in the output's JESD204 data.
			/// </summary>
			public void Calc_IO_Delay_For_Plan_By_Output(Si538xFreqPlan plan)
			{
				MultiNDividerSettings divider_settings = Divider.N_Divider(plan).Calc_Settings(plan);
				RationalFraction                      divider_value    = Divider.N_Divider(plan).Value;
								
				List<Si538xClockOutputConfig> outputs        = Divider.N_Divider(plan).Outputs;
				
				Dictionary<double, bool>   delays_used      = new Dictionary<double, bool>();

				IEnumerable<RationalFraction> per_output_delays =
					outputs.Select(output => plan.R[output.Index]);

				// Two or more outputs combine their R values through KOL.LCM; a single output uses
				// its own R value, and with no outputs First() throws InvalidOperationException.
				RationalFraction cycles_to_delay_in_MR_output_domain;
				if (per_output_delays.Count() >= 2)
				{
					cycles_to_delay_in_MR_output_domain = (dynamic)KOL.LCM(per_output_delays.ToList());
				}
				else
				{
					cycles_to_delay_in_MR_output_domain = per_output_delays.First();
				}

				EPK.BZ(string.Format("cycles_to_delay_in_MR_output_domain {0}, per_output_delays {1}",
					Divider.Index, QGL.LZ(per_output_delays, ","), cycles_to_delay_in_MR_output_domain));

				foreach (Si538xClockOutputConfig output in outputs)
				{
					RationalFraction cycle_counts_for_delay = RationalFraction.MZ(divider_value,
						RationalFraction.PZ(
							RationalFraction.MZ(
								RationalFraction.UZ(RationalFraction.HZ(RationalFraction.OA(13), cycles_to_delay_in_MR_output_domain).QZ(), RationalFraction.OA(1)),
								cycles_to_delay_in_MR_output_domain),
							RationalFraction.OA(13)));

					int pibyp = divider_settings.ID_OID_PIBYP ? 1 : 0;
					int div15 = divider_settings.ID_OID_DIV15 ? 1 : 0;
					// For example PIBYP set and DIV15 clear gives 309 + 2307 = 2616; both set give
					// 2613; both clear give 2307.
					int divider_settings_offset = pibyp * 309 + 2307 - 3 * div15;

					double delay_term_1 = calc_output_term(plan, output);
					// Keyed by the output term, so the dictionary's count is the number of
					// distinct terms among these outputs.
					delays_used[delay_term_1] = true;
					RationalFraction delay_term_1_tvco = RationalFraction.MZ(RationalFraction.OA(delay_term_1), plan.Fvco);

					int index_offset = Divider_Index_Offset();
					RationalFraction output_term_tvco = RationalFraction.UZ(delay_term_1_tvco, RationalFraction.OA(index_offset));

					// A null M_Outer entry counts as 0 through the ?? fallback.
					int delay_term_3 = (plan.M_Outer[Divider.Design.Meta.PLL_Index_That_Multiple_N_Dividers_Are_On]?.IZ() ?? false) ? 1 : 0;
					RationalFraction delay_term_3_tvco = RationalFraction.UZ(RationalFraction.OA(-1412),
						RationalFraction.MZ(
							RationalFraction.UZ(RationalFraction.OA(-5041.9), RationalFraction.MZ(RationalFraction.OA(3.2E-9), plan.Fvco)),
							RationalFraction.OA(delay_term_3)));

					RationalFraction delay = RationalFraction.UZ(RationalFraction.UZ(RationalFraction.UZ(cycle_counts_for_delay, RationalFraction.OA(divider_settings_offset)), delay_term_3_tvco), output_term_tvco);

					output.JESD204.Static_IO_Delay_For_Plan_Tvco = delay;
				} 

				// For example differential inputs feeding one LVCMOS and one non-LVCMOS output
				// give terms 655e-12 and 60e-12, two keys, so this becomes true.
				Has_Format_Delay_Differences = delays_used.Count() > 1;
			}

			private double calc_output_term(Si538xFreqPlan plan, Si538xClockOutputConfig output)
			{
				// All on an empty input sequence yields true, so a design with no assigned inputs
				// takes the CMOS-input branches.
				bool all_inputs_cmos = Divider.Inputs.All(input => input.Buffer_Mode != Si538xInputBufferMode.Differential);

				bool this_output_format_is_CMOS = output.Format.Is_LVCMOS;

				// The four branches cover every combination of the two flags.
				if (!all_inputs_cmos && !this_output_format_is_CMOS)
					return 60e-12;
				else if (!all_inputs_cmos && this_output_format_is_CMOS)
					return 655e-12;
				else if (all_inputs_cmos && !this_output_format_is_CMOS)
					return 0;
				else if (all_inputs_cmos && this_output_format_is_CMOS)
					return 560e-12;
				else
					throw new NotImplementedException();
			}

			/// <summary>
			/// Fixed offset per divider index, e.g. index 2 gives -5; any index outside 0 to 4
			/// throws NotImplementedException.
			/// </summary>
			private int Divider_Index_Offset()
			{
				switch (Divider.Index)
				{
					case 0: return -4;
					case 1: return -1;
					case 2: return -5;
					case 3: return +0;
					case 4: return -6;
				}				
				throw new NotImplementedException();
			}

			#endregion IO_Delay

			/// <summary>
			/// Returns NaN without throwing, so Error() for a static delay reports only range
			/// violations.
			/// </summary>
			protected override double Compute_Actual()
			{
				return double.NaN;
			}

			public override void Write(Si538xEasyDUT edut)
			{
				StaticDelayRegisterValues encoded = Encode();
				Write(edut, encoded);
			}

			/// <summary>
			/// Step and count share setting names with the dynamic Write, so the last delay object
			/// written for a divider decides those fields.
			/// </summary>
			public void Write(Si538xEasyDUT edut, StaticDelayRegisterValues encoded)
			{
				#region Coarse
	
				edut.Set(Setting_Prefix + "].N_Divider_Enhanced_Phase_Delay_Step", (ulong)encoded.Coarse_Step);

				edut.Set(Setting_Prefix + "].N_Divider_Enhanced_Phase_Delay_Count", (ulong)encoded.Coarse_Count);

				if (encoded.Coarse_Sign > 0)
				{
					edut.Set(Setting_Prefix + "].N_Divider_Enhanced_Phase_Delay_Positive_Polarity", 1UL);
				}
				if (encoded.Coarse_Sign < 0)
				{
					edut.Set(Setting_Prefix + "].N_Divider_Enhanced_Phase_Delay_Negative_Polarity", 1UL);
				}

				#endregion Coarse

				#region Fine
	
				// The short goes through ushort so negative values keep their 16-bit
				// two's-complement pattern; Fine_Delay -1 is written as 65535.
				edut.Set(("Phase_Delay.N_Divider[") + Divider.Index.ToString() + "].N_Divider_Static_Phase_Delay", (ulong)(ushort) encoded.Fine_Delay);

				#endregion Fine
			}
		} // StaticDelayTime

		[Serializable]
		public enum DynamicDirection { NotApplicable, IncOnly, DecOnly, Either };

		[Serializable]
		public class DynamicDelayTime : DelayTime
		{
			public static string Direction_Key = ("Direction");

			public DynamicDelayTime()
			{
				// New dynamic delays allow either direction, so the search keeps both step bounds.
				Direction = DynamicDirection.Either;
			}

			public override string Label => ("Dynamic.Delay");

			/// <summary>
			/// NaN without a plan or when encoding throws for any reason, which lets display code
			/// read it without handling errors.
			/// </summary>
			public double Actual
			{
				get
				{
					if (!Divider.Has_Plan)
						return double.NaN;

					try
					{
						double result = Compute_Actual();

						return result;
					} 
					catch
					{
						return double.NaN;
					}
				}
			}

			public string Actual_Formatted
			{
				get
				{
					// Zero prints as "0" and NaN as "n/a"; each read of Actual runs a new
					// encoding.
					if (Actual == 0)
						return ("0");
					else if (!double.IsNaN(Actual))
						return Units.OA(Actual, Divider.Design.Meta.Supports_High_Resolution_Phase_Delay ? 3 : 2);
					else
						return ("n/a");
				}
			}

			public  override RationalFraction Min_Delay => RationalFraction.OA(0);

			/// <summary>
			/// Null without a plan; otherwise built from Max_Step_Count_Product and Fvco.
			/// </summary>
			public override RationalFraction Max_Delay
			{
				get 
				{
					if (!Divider.Has_Plan)
						return null;
					RationalFraction result = RationalFraction.HZ(RationalFraction.OA(Max_Step_Count_Product), Divider.Design.Plan.Fvco); 
					return result;
				}
			}

			public DynamicDirection Direction
			{
				get { return this.SLZ<DynamicDirection>(Direction_Key); }
				set { this.TLZ(Direction_Key, value); }
			}

			/// <summary>
			/// Maps each direction to its label; an undefined enum value throws
			/// NotImplementedException.
			/// </summary>
			public string  Direction_Label
			{
				get
				{
					switch (Direction)
					{
						case DynamicDirection.DecOnly: return ("Decrement");
						case DynamicDirection.IncOnly: return ("Increment");
						case DynamicDirection.Either: return ("Either");
						case DynamicDirection.NotApplicable: return ("n/a");
					}
					throw new NotImplementedException();
				}
			}

			/// <summary>
			/// Uses DelayType.Dynamic, so an unsupported divider or a search that finds no step
			/// throws instead of returning zeros.
			/// </summary>
			public StepCountRegisterValues Encode()
			{
				StepCountRegisterValues result = new StepCountRegisterValues(
					Divider.Design,
					RationalFraction.OA(RationalFraction.GA(Goal)),
					Direction,
					Divider.N_Divider(),
					DelayType.Dynamic
				);

				return result;
			}

			protected override double Compute_Actual()
			{
				return
					Encode().Actual(RationalFraction.OA(RationalFraction.GA(Divider.Design.Plan.Fvco)));
			}

			public override void Write(Si538xEasyDUT edut)
			{
				StepCountRegisterValues encoded;
				try
				{
					// Any encoding failure is replaced by a zero step and count, so the write
					// still sets both fields.
					encoded = Encode();
				}
				catch
				{
					encoded = new StepCountRegisterValues();
				}
				Write(edut, encoded);
			}

			public void Write(Si538xEasyDUT edut, StepCountRegisterValues encoded)
			{
				edut.Set(Setting_Prefix + "].N_Divider_Enhanced_Phase_Delay_Step", (ulong)encoded.Step);

				edut.Set(Setting_Prefix + "].N_Divider_Enhanced_Phase_Delay_Count", (ulong)encoded.Count);
			}
		} // DynamicDelayTime

		/// <summary>
		/// Whether the divider has a static delay set.
		/// </summary>
		public bool Enabled => Static?.Goal != null && Static.Goal != 0;

		/// <summary>
		/// Internal alias that forwards to Attach_Design.
		/// </summary>
		internal void VY(Si538xDesign design) => Attach_Design(design);
	}
}
