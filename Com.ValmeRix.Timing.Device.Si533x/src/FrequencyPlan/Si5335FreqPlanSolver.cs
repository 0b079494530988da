/*
 * Solves and checks the clock frequency plan for a design that can hold up to three profiles. A
 * solve builds a fresh plan and fills in the first profile's dividers from the legacy PLL scan. It
 * then solves each further profile with its own solver on a clone of the design and copies that
 * profile's result back into the first plan. Validation reruns the frequency arithmetic and the
 * divider limit checks for each profile. It also appends the achieved output frequencies to each
 * profile's config.
 */
using ErrorBuilder = A.MultiLineText;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
	public class Si5335FreqPlanSolver : Si533xFreqPlanSolver
	{
		/// <summary>
		/// The register 0xE6 value that the Si5335 rev B design writes, formed from the two values
		/// given; the code does not state how, so it refuses.
		/// </summary>
		public static byte Alias_Hack(byte first, byte second)
		{
			throw new NotSupportedException("The Si5335 rev B register 0xE6 value is not stated in this program.");
		}

		/// <summary>
		/// Static and public, so any code can change it, and all solvers read the same value.
		/// </summary>
		public static int Version_Si5335 = 2;  // Be sure to update this every time we make changes to how frequency plans are calculated.

		public bool Alternate_Solver { get; private set; }
		public string Profile { get; private set; }
		public int Profile_Index { get; private set; }

		/// <summary>
		/// Alternate_Solver is still false while this constructor runs, so this branch runs on
		/// every construction, including when the internal constructor chains here. It sets up the
		/// first profile before that constructor overrides it.
		/// </summary>
		public Si5335FreqPlanSolver(Si533xDesign design) : base(design)
		{
			if (Alternate_Solver == false)
			{
				Profile = Si533xConstants.Freq_Plan_Profile_Name;
				Profile_Index = 0;

				Inputs = Config.Inputs.Items.Where(i => i.Profile == this.Profile).ToList();
				Outputs = Config.Outputs.Items.Where(o => o.Profile == this.Profile).ToList();

				Frequency_Plan_Solvers = new Dictionary<string, Si5335FreqPlanSolver>();
			}
		}

		/// <summary>
		/// Chains to the public constructor, then replaces its first-profile setup with the given
		/// profile and index. The index selects which entry of This_Plan.Configs and of the
		/// design's profile list is solved.
		/// </summary>
		internal Si5335FreqPlanSolver(Si533xDesign design, string profile, int profile_index) : this(design)
		{
			this.Profile = profile;
			this.Profile_Index = profile_index;
			this.Alternate_Solver = true;

			Inputs = Config.Inputs.Items.Where(i => i.Profile == profile).ToList();
			Outputs = Config.Outputs.Items.Where(o => o.Profile == profile).ToList();
		}


		/// <summary>
		/// Cast of the base Solution, which Solve_Profile always sets to an Si5335FreqPlan before
		/// anything reads it here.
		/// </summary>
		private Si5335FreqPlan This_Plan { get { return (Si5335FreqPlan)base.Solution; } }

		/// <summary>
		/// Kept out of XML serialization, so a serialized solver carries no nested solvers.
		/// </summary>
		[XmlIgnore]
		public Dictionary<string, Si5335FreqPlanSolver> Frequency_Plan_Solvers { get; private set; }

		/// <summary>
		/// The first profile is solved first. A primary solver then solves profile 2 when there are
		/// two or more profiles, and profile 3 when there are three or more. An alternate solver
		/// stops after its own profile, so there is no recursion.
		/// </summary>
		protected override void Do_Solve()
		{
			Solve_Profile();

			if (Alternate_Solver == false)
			{
				// Solve the other profile(s) on a clone of the design.
				var this_fp_config = This_Plan.Configs.First(c => c.Profile == Si533xConstants.Freq_Plan_Profile_Name);

				if (Design.Config.Misc.Number_Of_Profiles > 1)
				{
					Work_On_Alternate_Config(Design, This_Plan, Si533xConstants.Freq_Plan_Profile_Name2, 1);
				}

				if (Design.Config.Misc.Number_Of_Profiles > 2)
				{
					Work_On_Alternate_Config(Design, This_Plan, Si533xConstants.Freq_Plan_Profile_Name3, 2);
				}
			}
		}

		/// <summary>
		/// The finally block runs Finish on the profile's N set and on the plan's N even when the
		/// readiness check or the solve throws. A partial plan is therefore still finished.
		/// </summary>
		private void Solve_Profile()
		{
			base.Solution = new Si5335FreqPlan(Design);

			try
			{
				if (base.Design.Is_Ready_To_Calculate_Plan() == false)
				{
					throw new DesignNotReadyToCalculateFrequencyPlanException();
				}

				Do_Solve2();
			}
			finally
			{
				if (base.Solution != null)
				{
					var profile_config = This_Plan.Configs[Profile_Index];
					if (profile_config.N != null)
					{
						profile_config.N.Finish();
					}
					if (base.Solution.N != null)
					{
						base.Solution.N.Finish();
					}
				}
			}
		}

		/// <summary>
		/// Readiness failures are thrown before the try, so they reach the caller as
		/// DesignNotReadyToCalculateFrequencyPlanException. When no output is included in the plan,
		/// the try does nothing and the config keeps the values Si5335FreqPlan gave it.
		/// </summary>
		protected override void Do_Solve2()
		{
			if (base.Design.Is_Ready_To_Calculate_Plan() == false)
			{
				throw new DesignNotReadyToCalculateFrequencyPlanException();
			}


			try
			{
				if (Outputs.Any(o => o.Include_In_Freq_Plan))
				{  // Then there are outputs to build a plan for.
					FrequencyPlanPLLScanAdvanced fpCalc = new FrequencyPlanPLLScanAdvanced();
					fpCalc.ResetFvcoRange();  // Set fvco back to defaults.

					var loopmode = Design.Config.Misc.Profiles[Profile_Index].Loop_Bandwidth;
					var loopBW = Si533xLegacyUtils.Get_Legacy_Loop_Bandwidth(loopmode);

					LegacyRationalFraction[] outClks = new LegacyRationalFraction[4];
					// Only the first input is consulted, both for buffer mode and, below, for the
					// input frequency.
					bool inputs_are_buffers = this.Inputs[0].Input_Use == Si533xInputUseType.Buffer; // If the inputs are buffers, we are using a buffer clock generator mode.  Set the frequencies to something reasonable, but they don't matter.

					// All four driver slots need a frequency for the scan. Missing or idle
					// drivers, and every driver in buffer mode, get a 25 MHz placeholder.
					for (int i = 0; i < 4; i++)
					{
						var pclk = Outputs.FirstOrDefault(o => o.Driver_Index == i);
						if (pclk == null || pclk.Mode == ClockConfigMode.IDLE || inputs_are_buffers)
						{
							outClks[i] = new LegacyRationalFraction(25.0e6);
						}
						else
						{
							outClks[i] = (LegacyRationalFraction)pclk.Frequency;
						}
					}

					var inClk = (LegacyRationalFraction)Inputs[0].Frequency;

					// Only the PLL scan for PartID.SI5351 is given the loop bandwidth.
					ArrayList sols = (Design.Part_ID == PartID.SI5351) ? fpCalc.FindAllSolutions(inClk, outClks, loopBW) : fpCalc.FindAllSolutions(inClk, outClks);

					var fpSol = This_Plan.Configs[Profile_Index];
					var prof = Design.Config.Misc.Profiles[Profile_Index];

					// Driver 0 is favoured unless the profile enables lowest jitter and names an
					// output. A named output that is not found throws, and the catch below rewraps
					// it.
					int picked_output_id = 0;
					if (prof.Enable_Lowest_Jitter && !string.IsNullOrEmpty(prof.Lowest_Jitter_Clock))
					{
						var pclk = Design.Config.Outputs.Find_By_User_Name(prof.Lowest_Jitter_Clock);
						if (pclk == null)
						{
							throw new FrequencyPlanUnrealizableException("Can't find the user-defined output that should be lowest jitter");
						}
						picked_output_id = pclk.Driver_Index;
					}

					FreqPlanComponents sol = fpCalc.FindBestSolution2(sols, (byte)picked_output_id);


					// The power state follows the output's mode, while divider assignment follows
					// Include_In_Freq_Plan. An idle output that is still included therefore gets
					// divider values with its driver powered off.
					for (int i = 0; i < sol.outClks.Length; i++)
					{
						// The profile output is looked up by Driver_Index; a missing output is
						// treated as idle.
						var pclk = Outputs.FirstOrDefault(o => o.Driver_Index == i);
						if (pclk != null && pclk.Mode != ClockConfigMode.IDLE)
						{
							sol.outClks[i].isIDPoweredOn = true;
						}
						else
						{
							// disable this output driver
							sol.outClks[i].isIDPoweredOn = false;
							sol.outClks[i].odInputMode = OutputClockComponents.ODInputModeType.NoClk;
						}

						if (pclk != null && pclk.Include_In_Freq_Plan)
						{
							fpSol.N[i].Outputs.Add(pclk);
							fpSol.N[i].Value = (RationalFraction)sol.outClks[i].dividerID;
							// R is indexed by driver index, not by the N divider slot.
							fpSol.R[pclk.Driver_Index] = RationalFraction.Create(sol.outClks[i].dividerOD);
						}
					}

					// Set the input clock divider
					foreach (var input in Inputs)
					{
						// Inputs that take the crystal path get P0, and the rest get P1.
						if (Si5351_Uses_Xtal(input))
						{
							fpSol.P[input] = RationalFraction.Create(sol.dividerP0);
						}
						else
						{
							fpSol.P[input] = RationalFraction.Create(sol.dividerP1);
						}
					}

					// M and M_Desired both get the feedback divider from the scan, so the
					// M_Desired check in Do_Validate compares against the scanned value.
					fpSol.M = (RationalFraction)sol.dividerFBID;
					fpSol.M_Desired = (RationalFraction)sol.dividerFBID;
					fpSol.Fpfd = (RationalFraction)sol.pfdInFrac;
					fpSol.Fvco = (RationalFraction)sol.fvcoFrac;
					fpSol.Legacy_Plan.Components = sol;
					fpSol.Loop_Bandwidth = loopmode;
				}
			}
			catch (Exception)
			{
				throw new FrequencyPlanUnrealizableException(string.Empty);
			}
		}

		/// <summary>
		/// Returns true for PartID.SI5351 whatever the input type. For other parts it returns true
		/// only for a Xtal input.
		/// </summary>
		private bool Si5351_Uses_Xtal(Si533xClockInputConfig input)
		{
			if (input.Design.Part_ID == PartID.SI5351)
			{
				return true;
			}
			else
			{
				return (input.Input_Type == Si533xClockInputModeID.Xtal);
			}
		}

		protected override void Do_Validate(ErrorBuilder errors)
		{
			// At most three profiles are checked, and never more than the design's
			// Number_Of_Profiles.
			for (int profile_index = 0; profile_index < 3 && profile_index < Design.Config.Misc.Number_Of_Profiles; profile_index++)
			{
				var this_cfg = This_Plan.Configs[profile_index];
				var outputs = Design.Config.Outputs.Items.Where(o => o.Profile == this_cfg.Profile);
				var inputs = Design.Config.Inputs.Items.Where(o => o.Profile == this_cfg.Profile);

				// Fvco divided by Fpfd must equal M_Desired. For example, Fvco 2.5 GHz and Fpfd 25
				// MHz give 100. The message prints M, which Do_Solve2 sets equal to M_Desired.
				var fvco = RationalFraction.Create(this_cfg.Fvco, this_cfg.Fpfd);
				if (fvco.Is_Not_Equal(this_cfg.M_Desired))
				{
					errors.E("This frequency plan is unable to achieve the desired high frequency.  {0} is the best value it can generate out of the {1} that is required.", fvco.ToDividerString(), this_cfg.M.ToDividerString());
				}

				foreach (var input in inputs)
				{
					var input_div = this_cfg.P[input];
					if (input_div.Is_Undefined())
					{
						errors.E("{0} does not have an input divider value", input.Name);
					}
					else
					{
						// Rebuilds the input frequency as Fvco / M_Desired * P. For example, 2.5
						// GHz / 100 * 1 gives 25 MHz, which must match the configured input.
						var input_freq_solved = RationalFraction.Create(this_cfg.Fvco, this_cfg.M_Desired) * input_div;
						if (input_freq_solved.Is_Not_Equal(input.Frequency))
						{
							errors.E("{0}: The desired input frequency ({1}) does not match what was calculated ({2}).",
								input.Name, input.Frequency.ToFreqString(), input_freq_solved.ToFreqString());
						}
					}
				}

				// The bounds come from Fvco_Min and Fvco_Max, not from the numbers in the message.
				if (this_cfg.Fvco < Fvco_Min || Fvco_Max < this_cfg.Fvco)
				{
					errors.E("Fvco ({0}) is not in a valid range, Fvco range is from 2.2 to 2.7 GHz.", this_cfg.Fvco.ToFreqString());
				}

				foreach (var nDiv in this_cfg.N)
				{
					if (nDiv.Is_Used)
					{
						// An empty string from a Limits Error call means the value is within
						// limits. The same test is used for P, R and M below.
						string nDiv_val_error_msg = N_Limits.Error(nDiv.Value);
						if (nDiv_val_error_msg != "")
						{
							errors.E("N-Divider {0}: {1} {2}.", nDiv.Index, nDiv.Value, nDiv_val_error_msg);
						}
					}
				}

				foreach (var profile_input in inputs)
				{
					var profile_input_div = this_cfg.P[profile_input];

					if (profile_input_div.Is_Defined() && profile_input.Is_Enabled)
					{
						string profile_input_error_msg = P_Limits.Error(profile_input_div);

						if (profile_input_error_msg != "")
						{
							errors.E("{0} divider {1} {2}.", profile_input.Suffix, profile_input_div, profile_input_error_msg);
						}
					}
				}

				foreach (var profile_output in outputs)
				{
					var profile_output_div = this_cfg.R[profile_output.Driver_Index];

					if (profile_output_div.Is_Defined() && profile_output.Is_Enabled)
					{
						string profile_output_error_msg = R_Limits.Error(profile_output_div);

						if (profile_output_error_msg != "")
						{
							errors.E("{0} divider {1} {2}.", profile_output.Suffix, profile_output_div, profile_output_error_msg);
						}
					}
				}

				if (this_cfg.M.Is_Defined())
				{
					var m_validate_msg = M_Limits.Error(this_cfg.M);
					if (m_validate_msg != "")
					{
						errors.E("M-Divider {0} {1}.", this_cfg.M, m_validate_msg);
					}
				}

				foreach (var output in outputs)
				{
					if (output.Include_In_Freq_Plan)
					{
						var output_div = this_cfg.N_O.FirstOrDefault(nd => nd.Outputs.Any(i => i.Name == output.Name));
						if (output_div == null)
						{
							errors.E("Output {0} is not assigned to an N-Divider", output.User_Name);
						}
						else
						{
							var pdiv = this_cfg.R[output.Driver_Index];
							if (pdiv.Is_Undefined())
							{
								errors.E("{0} does not have an output divider value", output.User_Name);
							}
							else
							{

								// Output frequency is Fvco / N / R. For example, 2.5 GHz / 25 / 4
								// gives 25 MHz.
								var output_freq_solved = RationalFraction.Create(RationalFraction.Create(this_cfg.Fvco, output_div.Value), pdiv);

								var inputForOutput = output.Corresponding_Input();
								// Outputs fed from a buffer-mode input skip the frequency
								// comparison and are not recorded.
								if (inputForOutput == null || inputForOutput.Input_Use != Si533xInputUseType.Buffer)
								{
									FreqPlanOutputFrequency output_freq_info = new FreqPlanOutputFrequency(output, output_freq_solved);
									// Each validation call appends to Output_Frequencies, so
									// validating twice records an output twice.
									this_cfg.Output_Frequencies.Add(output_freq_info);

									// Reports when the relative error from FreqPlanOutputFrequency
									// exceeds 0.02.
									if (output_freq_info.Error > 0.02)
									{
										errors.E("{0}: The desired frequency ({1}) doesn't match what was calculated ({2}) by more than {3}.",
											output.User_Name, output.Frequency.ToFreqString(), output_freq_solved.ToFreqString(), 2d);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Assigns each result property from a whole plan onto one profile config. Legacy_Plan and
		/// Loop_Bandwidth are not copied.
		/// </summary>
		private void Copy(Si533xFreqPlan from, Si5335FreqPlanConfig to)
		{
			to.N = from.N;
			to.Fpfd = from.Fpfd;
			to.Fvco = from.Fvco;
			to.M = from.M;
			to.M_Desired = from.M_Desired;
			to.Output_Frequencies = from.Output_Frequencies;
			to.P = from.P;
			to.R = from.R;
		}

		private void Work_On_Alternate_Config(Si533xDesign design, Si5335FreqPlan plan, string profile, int pi)
		{

			// Solving on a clone keeps the alternate profile's work out of the caller's design.
			var cloned = design.Clone();
			var design_solver = new Si5335FreqPlanSolver(cloned, profile, pi) { Alternate_Solver = true };  // An alternate solver does not solve further profiles itself.
			// Do_Solve is called directly. The alternate solver builds its own plan on the clone
			// and fills the config at index pi.
			design_solver.Do_Solve();

			var config2 = design_solver.This_Plan.Configs.First(c => c.Profile == profile);

			// Replaces the primary plan's config at that index with the object from the alternate
			// plan.
			plan.Configs[pi] = config2;

		}
	}
}
