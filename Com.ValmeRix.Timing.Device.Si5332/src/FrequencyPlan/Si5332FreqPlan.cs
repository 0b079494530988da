/*
 * Holds one computed frequency plan for an Si5332 design: the PFD and VCO frequencies, the P, M,
 * N, O and R dividers, and the resulting output frequencies. A plan is built from a design, or
 * comes back from XML and must then go through Post_Deserialize, which restores Design and Meta
 * before anything else uses them. Write programs an Si5332EasyDUT in a fixed order: bank sources
 * and PLL shutdown first, then P with Fpfd, M, the N dividers (with spread spectrum), the O
 * dividers, and finally the source and R divider of each output. Check reports missed output
 * frequencies, an M mismatch and spread-spectrum register overflows. ToString and ToGradeString
 * render text summaries and part-number grade tables.
 */
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using IncludeState = A.WXK;
namespace Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan
{
	[Serializable]
	public class Si5332FreqPlan : FreqPlan<Si5332Design, Si5332EstimatedPowerSet, Si5332EasyDUT>
	{
		public static bool Detailed_Tone_Logging;

		/// <summary>
		/// Leaves Design, Meta and every list unset, so a plan made this way is unusable until
		/// Post_Deserialize runs.
		/// </summary>
		protected Si5332FreqPlan()
		{
		}

		/// <summary>
		/// N and O are built with twice the design's maximum N and O divider counts. Meta is
		/// created last because it is given this plan.
		/// </summary>
		internal Si5332FreqPlan(Si5332Design design)
		{
			base.Design = design;
			P = new DividerList(1);
			N = new NDividerList(design, design.Meta.Max_Num_N_Dividers * 2);
			O = new ODividerList(design, design.Meta.Max_Num_O_Dividers * 2);
			R = new DividerList(design.Config.Outputs);
			Output_Frequencies = new List<FreqPlanOutputFrequency>();
			Meta = new Si5332FreqPlanMeta(this);
		}

		public RationalFraction Fpfd { get; set; }

		public RationalFraction Fvco { get; set; }

		public RationalFraction M { get; set; }

		public RationalFraction M_Desired { get; set; }

		[XmlArrayItem(ElementName = "Div", IsNullable = true)]
		public DividerList P { get; set; }

		[XmlArrayItem(ElementName = "Div", IsNullable = true)]
		public NDividerList N { get; set; }

		[XmlArrayItem(ElementName = "Div", IsNullable = true)]
		public ODividerList O { get; set; }

		/// <summary>
		/// N dividers come first, then O dividers; Union drops duplicates. Write_Bank_Sources
		/// searches this sequence for the divider that feeds a given output.
		/// </summary>
		public IEnumerable<IOutputDivider> N_O => N.Cast<IOutputDivider>().Union(O);

		[XmlArrayItem(ElementName = "Div", IsNullable = true)]
		public DividerList R { get; set; }

		public bool Use_Embedded_Crystal { get; set; }

		/// <summary>
		/// Not serialized; it is rebuilt in the constructor and in Post_Deserialize.
		/// </summary>
		[XmlIgnore]
		public Si5332FreqPlanMeta Meta { get; private set; }

		public List<FreqPlanOutputFrequency> Output_Frequencies { get; set; }

		public override int Planner_Version => Si5332FreqPlanSolver.Version;

		public override string ToString()
		{
			return ToString(IncludeState.None);
		}

		public override string ToString(IncludeState include_protected)
		{
			LineBuilder lineBuilder = new LineBuilder();
			lineBuilder.Append_Line("Fpfd: {0}", Fpfd.ToFreqString());
			lineBuilder.Append_Line("Fvco: {0}", Fvco.ToFreqString());
			lineBuilder.Append_Line();
			// P may be empty, so the pre-divider line appears only when the list has an entry.
			if (P.Any())
			{
				lineBuilder.Append_Line("Pre-Divider (P): {0}", P[0].ToDividerString());
			}
			lineBuilder.Append_Line("Outer M-Divider: {0}", (M == null) ? "Not Used" : M.ToDividerString());
			lineBuilder.Append_Line("N-Dividers:");
			foreach (NDivider item in N)
			{
				lineBuilder.Append_Text("\t" + item.ToString());
			}
			lineBuilder.Append_Line();
			lineBuilder.Append_Line("O-Dividers:");
			foreach (ODivider item2 in O)
			{
				lineBuilder.Append_Text("\t" + item2.ToString());
			}
			lineBuilder.Append_Line();
			lineBuilder.Append_Line("Clock Output R-Dividers:");
			foreach (Si5332ClockOutputConfig output in base.Design.Config.Outputs)
			{
				// An output whose index lies past the end of R gets null here and is printed as
				// Not Used.
				RationalFraction rationalFraction = (output.Index >= R.Count) ? null : R[output.Index];
				if (output.Input_Source == Si5332InputSource.Input || output.Input_Source == Si5332InputSource.PLL)
				{
					// For example, an included output whose R numerator is 4 prints "4", a
					// numerator of 0 prints Not Used, and an output excluded from the plan prints
					// n/a.
					lineBuilder.Append_Line("\t{0} R-Divider: {1}", output.Suffix, output.Include_In_Freq_Plan ? ((rationalFraction != null) ? ((rationalFraction.N == 0) ? "Not Used" : rationalFraction.N.ToString()) : "Not Used") : "n/a");
					continue;
				}
				// Outputs fed from any other source report no R divider, whatever R holds.
				lineBuilder.Append_Line("\t{0} R-Divider: Not Used", output.Suffix);
			}
			return lineBuilder.ToString();
		}

		public override void Plan_Calc_Successful()
		{
			base.Design.Config.Refresh_After_Plan();
		}

		public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
		{
			DesignCheckResult designCheckResult = new DesignCheckResult();
			// A fresh solver is created on each call and passed to the virtual Do_Check, so
			// subclasses can add checks that use it.
			Si5332FreqPlanSolver solver = Si5332FreqPlanSolver.Create_Solver(base.Design);
			Do_Check(designCheckResult, solver, ignore_incomplete_data_entry);
			return designCheckResult;
		}

		protected virtual void Do_Check(DesignCheckResult result, Si5332FreqPlanSolver solver, bool ignore_incomplete_data_entry)
		{
			foreach (FreqPlanOutputFrequency output_Frequency in Output_Frequencies)
			{
				// Frequency errors are reported as warnings, not errors, so they do not fail the
				// check on their own.
				if (output_Frequency.Has_Error)
				{
					result.Add_Warning(PlanCalc.MISC, "Output {0}, Desired {1}, Actual {2}, {3}", output_Frequency.Name, output_Frequency.Desired.ToFreqString(), output_Frequency.Actual.ToFreqString(), output_Frequency.ToErrorString());
				}
			}
			if (M != M_Desired)
			{
				result.Add_Warning(PlanCalc.MISC, "Desired M-Divider '{0}' was not achievable, '{1}' was configured instead", M.ToDividerString(), M_Desired.ToDividerString());
			}
			Check_Spread_Spectrum_Limits(result);
		}

		/// <summary>
		/// Checks only N dividers that are in use and have a spread-spectrum entry; the first entry
		/// with a matching N_Divider_Index is taken.
		/// </summary>
		private void Check_Spread_Spectrum_Limits(DesignCheckResult result)
		{
			foreach (NDivider item in N)
			{
				NDivider nd = item;
				if (!nd.Is_Used)
				{
					continue;
				}
				Si5332SpreadSpectrumConfig si5332SpreadSpectrumConfig = base.Design.Config.Misc.Spread_Spectrum_Configuration.FirstOrDefault((Si5332SpreadSpectrumConfig c) => c.N_Divider_Index == nd.Index);
				if (si5332SpreadSpectrumConfig == null)
				{
					continue;
				}
				// Profile A is checked when it is enabled, and also whenever the control state is
				// anything other than Static.
				if (si5332SpreadSpectrumConfig.Profile1.Enabled || si5332SpreadSpectrumConfig.Control_State != Si5332SpreadSpectrumControlState.Static)
				{
					Check_SS_Params(result, nd.Index, nd.Value, nd.Fid, si5332SpreadSpectrumConfig.Profile1, forA: true);
				}
				Si5332ClockOutputConfig si5332ClockOutputConfig = nd.Outputs.FirstOrDefault();
				// Profile B is checked against Backup_Value, and only when the first output on
				// this divider has FSel enabled.
				if (si5332ClockOutputConfig != null && si5332ClockOutputConfig.Is_FSel_Enabled && (si5332SpreadSpectrumConfig.Profile2.Enabled || si5332SpreadSpectrumConfig.Control_State != Si5332SpreadSpectrumControlState.Static))
				{
					Check_SS_Params(result, nd.Index, nd.Backup_Value, nd.Fid, si5332SpreadSpectrumConfig.Profile2, forA: false);
				}
			}
		}

		private void Check_SS_Params(DesignCheckResult result, int N_Div_Index, RationalFraction N, RationalFraction FID, Si5332SpreadSpectrumProfile profile, bool forA)
		{
			// These settings come from the same calculation as Write_Spread_Spectrum, so the
			// limits tested here match what would be written.
			Si5332EasyDUT.SpreadSpectrumSettings spreadSpectrumSettings = Si5332Utils.Calc_Spread_Spectrum_Settings(N, FID, profile.Modulation, profile.Frequency_Modulation, profile.Direction == Si5332SpreadSpectrumDirection.Center_Spread);
			string text = forA ? "A" : "B";
			// Register names combine the divider index and the profile letter; index 2 with
			// profile B gives CMP_2B_SSUPD_STEP and CMP_2B_NUM.
			Si5332RegmapSetting obj = base.Design.Reg_Map[$"CMP_{N_Div_Index}{text}_SSUPD_STEP"];
			Si5332RegmapSetting settingInfo = base.Design.Reg_Map[$"CMP_{N_Div_Index}{text}_NUM"];
			// The step count is tested against the SSUPD_STEP maximum and the step resolution
			// against the NUM maximum; exceeding either adds an error.
			if (spreadSpectrumSettings.SS_Step_Num > (double)obj.Max_Value || spreadSpectrumSettings.SS_Step_Res > (double)settingInfo.Max_Value)
			{
				result.Add_Error(PlanCalc.CALC, "N-Divider Index {0}: The specified spread spectrum parameters cause the design to violate setting limitations", N_Div_Index);
			}
		}

		public static string Base_Part_Grade_String(Si5332Design design, Si5332FreqPlanMeta meta)
		{
			LineBuilder lineBuilder = new LineBuilder();
			string text = ((double)design.Meta.Max_Fout_No_Overrides).ToString().PadRight(9);
			// Whether any input is an embedded crystal chooses which set of part suffixes is
			// listed.
			bool flag = design.Config.Inputs.Items.Any((Si5332ClockInputConfig c) => c.Clock_Input_Type == Si5332ClockInputType.Enabled_Embedded_Xtal);
			lineBuilder.Append_Line("Valid xxxxxEA Base Part Numbers:");
			lineBuilder.Append_Line("Max  ---------------------------");
			lineBuilder.Append_Line("Fout Si5332EA-G-BM   G = All Grades");
			string suffix = flag ? "300" : "212";
			// The maximum Fout, padded to 9 characters, starts the A and C lines and the extra
			// embedded-crystal line; the other lines are indented 9 spaces to keep the columns
			// aligned.
			lineBuilder.Append_Line("{1}{0}-G-BM", Graded_Part_Name(suffix, design, PlanGrade.A, meta), text);
			suffix = flag ? "600" : "350";
			lineBuilder.Append_Line("         {0}-G-BM", Graded_Part_Name(suffix, design, PlanGrade.B, meta));
			suffix = flag ? "808" : "625";
			lineBuilder.Append_Line("{1}{0}-G-BM", Graded_Part_Name(suffix, design, PlanGrade.C, meta), text);
			suffix = flag ? "1800" : "1400";
			lineBuilder.Append_Line("         {0}-G-BM", Graded_Part_Name(suffix, design, PlanGrade.D, meta));
			if (flag)
			{
				// The embedded-crystal table gets a fifth line, a second grade B part with suffix
				// 700.
				lineBuilder.Append_Line("{1}{0}-G-BM", Graded_Part_Name("700", design, PlanGrade.B, meta), text);
			}
			return lineBuilder.ToString();
		}

		public override string ToGradeString(bool for_base_part = false)
		{
			LineBuilder lineBuilder = new LineBuilder();
			if (for_base_part)
			{
				// Base-part mode returns only the grade table, without the Fmax, mode and
				// part-number lines.
				lineBuilder.Append_Text(Base_Part_Grade_String(base.Design, Meta));
			}
			else
			{
				lineBuilder.Append_Line("Fmax: {0} MHz", base.Design.Config.Outputs.Max_Frequency().ToFreqString(RationalFraction.FormatMode.LFM_OTHER_PF, RationalFraction.HOL.Specify_Output_Type, 16));
				lineBuilder.Append_Line("Synthesis Mode: {0}", Meta.Synthesis_Mode);
				// With an OPN the grade marker is left out of the table, and both the base and the
				// full part number are shown.
				if (!base.Design.Has_OPN)
				{
					lineBuilder.Append_Line("Grade Letter: {0}", Meta.Grade_Letter);
				}
				if (base.Design.Has_OPN)
				{
					lineBuilder.Append_Line("Base Part Number: {0}\t(Grade {1})", base.Design.Part_Name_Ungraded, Meta.Grade_Letter);
					lineBuilder.Append_Line("Full Part Number: {0}", base.Design.Part_Name_Graded);
				}
				else
				{
					lineBuilder.Append_Line("Part Number: {0}\t(Grade {1})", base.Design.Part_Name_Ungraded, Meta.Grade_Letter);
				}
				lineBuilder.Append_Line();
				lineBuilder.Append_Text(Base_Part_Grade_String(base.Design, Meta));
				if (!base.Design.Has_OPN)
				{
					lineBuilder.Append_Line();
					// The grade is read from the design's current plan, not from this plan's Meta.
					if (base.Design.Plan.Meta.Grade != PlanGrade.A)
					{
						// The suffix list here depends on the design's embedded-crystal flag,
						// while Base_Part_Grade_String looks at the input configuration.
						bool flag = base.Design?.Meta.Is_Embedded_Crystal ?? false;
						lineBuilder.Append_Line(Pad_To_Full_Width(string.Format("Current Part: {0}-{1}-BM   {2} = {3}{4}", base.Design.Part_Name_Ungraded, Meta.Grade_Letter, "xxxxx", base.Design.Part_Name_Ungraded, flag ? "300|600|700|808|1800" : "212|350|625|1400")));
					}
					else
					{
						lineBuilder.Append_Line(Pad_To_Full_Width(string.Format("Current Part:   (Grade Optimized Plan)   {0}-{1}-GM", base.Design.Part_Name_Ungraded, Meta.Grade_Letter)));
					}
				}
			}
			// Trailing whitespace and newlines are trimmed, so the result always ends with exactly
			// one newline.
			return lineBuilder.ToString().TrimEnd() + Environment.NewLine;
		}

		public override void Write(Si5332EasyDUT edut)
		{
			// Bank sources and the PLL shutdown state are written before any divider.
			Write_Bank_Sources(edut);
			// P, M, N and O are written only when the design uses the PLL; output sources and R
			// dividers below are written either way.
			if (base.Design.Meta.Use_PLL())
			{
				// The P divider and Fpfd are written together, and only when the single P slot
				// holds a value.
				if (P.Any() && P[0] != null)
				{
					edut.Set_P_Divider(P[0]);
					edut.Set_Fpfd(Fpfd);
				}
				edut.Set_M_Divider(M);
				Write_N_Dividers(edut);
				foreach (ODivider item in O)
				{
					// Force_Used dividers get their values written even when unused. The
					// power-down line below still follows Is_Used, so such a divider is programmed
					// but powered down.
					if (item.Is_Used || item.Force_Used)
					{
						edut.Set_O_Divider(item.Index, item.Value, Si5332EasyDUT.ProfileConfiguration.A);
						if (item.Backup_Value != null)
						{
							edut.Set_O_Divider(item.Index, item.Backup_Value, Si5332EasyDUT.ProfileConfiguration.B);
						}
					}
					edut.Set_O_Power_Down(item.Index, !item.Is_Used);
				}
			}
			foreach (Si5332ClockOutputConfig output in base.Design.Config.Outputs)
			{
				// An OFF output still gets its source selected, except when the target is an EVB.
				if (output.Mode != ClockConfigMode.OFF || base.Design.Target != DeviceTarget.EVB)
				{
					edut.Select_Source(output.Name, output.Mode);
				}
				if (output.Mode != ClockConfigMode.OFF)
				{
					if (output.Input_Source == Si5332InputSource.PLL)
					{
						// PLL-fed outputs take the numerator of their plan R value, cast to uint;
						// all other outputs use their static R divider.
						edut.Set_R_Divider(output.Name, (uint)R[output.Index].N);
					}
					else
					{
						edut.Set_R_Divider(output.Name, output.Static_R_Divider);
					}
				}
			}
		}

		public override void Post_Deserialize(Si5332Design design)
		{
			// Design must be restored before Meta is rebuilt and before the N and O lists are
			// given the design.
			base.Design = design;
			Meta = new Si5332FreqPlanMeta(this);
			((RationalFractionList)R).Post_Deserialize();
			((RationalFractionList)P).Post_Deserialize();
			N.Post_Deserialize(design);
			O.Post_Deserialize(design);
			// Hook for subclasses; it runs after all base state has been restored.
			Extra_Post_Deserialize(design);
		}

		protected virtual void Extra_Post_Deserialize(Si5332Design design)
		{
		}

		private static string Graded_Part_Name(string suffix, Si5332Design design, PlanGrade grade, Si5332FreqPlanMeta meta)
		{
			string text = design.Part_Name_Ungraded;
			text += suffix;
			// The plan's own grade is marked with a two-character marker only when the design has
			// no OPN; otherwise three spaces are appended.
			if (!design.Has_OPN && meta != null && meta.Grade == grade)
			{
				text += "±†";
			}
			else
			{
				text += "   ";
			}
			return text;
		}

		private string Pad_To_Full_Width(string part_number_across_full_width)
		{
			// Pads the line to 76 characters so it lines up with the width of the grade table.
			return part_number_across_full_width.PadRight(76);
		}

		protected static void Log_Plan(string msg_fmt, params object[] msg_fmt_args)
		{
			// Plan messages go to the misc log under the Si5332EasyDUT_Plan source.
			TimingLogger.OnMiscMessage(LogSource.Si5332EasyDUT_Plan, null, msg_fmt, msg_fmt_args);
		}

		protected override Si5332EasyDUT Create_Offline_DUT()
		{
			// The offline DUT is keyed only by the design's part ID.
			return new Si5332EasyDUT(base.Design.Part_ID);
		}

		private void Write_N_Dividers(Si5332EasyDUT edut)
		{
			foreach (NDivider item in N)
			{
				NDivider nd = item;
				if (nd.Is_Used || nd.Force_Used)
				{
					Si5332SpreadSpectrumConfig si5332SpreadSpectrumConfig = base.Design.Config.Misc.Spread_Spectrum_Configuration.FirstOrDefault((Si5332SpreadSpectrumConfig c) => c.N_Divider_Index == nd.Index);
					// Each flag records whether spread spectrum has already written the N value
					// for profile A or B, so the plain write is skipped for that profile.
					bool flag = false;
					bool flag2 = false;
					Si5332ClockOutputConfig si5332ClockOutputConfig = nd.Outputs.FirstOrDefault();
					// Spread spectrum is written only when a config exists and the divider's first
					// output has a Divider value.
					if (si5332SpreadSpectrumConfig != null && si5332ClockOutputConfig != null && si5332ClockOutputConfig.Divider.HasValue)
					{
						if (si5332SpreadSpectrumConfig.Profile1.Enabled)
						{
							Write_Spread_Spectrum(edut, nd, si5332SpreadSpectrumConfig.Profile1, forA: true);
							flag = true;
						}
						if (si5332ClockOutputConfig.Is_FSel_Enabled && si5332SpreadSpectrumConfig.Profile2.Enabled)
						{
							Write_Spread_Spectrum(edut, nd, si5332SpreadSpectrumConfig.Profile2, forA: false);
							flag2 = true;
						}
					}
					if (!flag)
					{
						edut.Set_N_Divider(nd.Index, nd.Value, Si5332EasyDUT.ProfileConfiguration.A);
					}
					// A plain profile B value needs a backup value and FSel enabled on the first
					// output.
					if (!flag2 && nd.Backup_Value != null && si5332ClockOutputConfig != null && si5332ClockOutputConfig.Is_FSel_Enabled)
					{
						edut.Set_N_Divider(nd.Index, nd.Backup_Value, Si5332EasyDUT.ProfileConfiguration.B);
					}
				}
				// The power-down state is written for every N divider, including ones skipped
				// above.
				edut.Set_N_Power_Down(nd.Index, !nd.Is_Used);
			}
		}

		private void Write_Spread_Spectrum(Si5332EasyDUT edut, NDivider nd, Si5332SpreadSpectrumProfile p, bool forA = true)
		{
			Si5332EasyDUT.ProfileConfiguration profile;
			RationalFraction n;
			if (forA)
			{
				profile = Si5332EasyDUT.ProfileConfiguration.A;
				// Profile A uses the divider's main value and profile B its Backup_Value.
				n = nd.Value;
			}
			else
			{
				profile = Si5332EasyDUT.ProfileConfiguration.B;
				n = nd.Backup_Value;
			}
			Si5332EasyDUT.SpreadSpectrumSettings spreadSpectrumSettings = Si5332Utils.Calc_Spread_Spectrum_Settings(n, nd.Fid, p.Modulation, p.Frequency_Modulation, p.Direction == Si5332SpreadSpectrumDirection.Center_Spread);
			// The profile starts enabled when Default_Enabled is set or when the spread spectrum
			// is pin-controlled.
			edut.Set_SS_Enable(nd.Index, p.Default_Enabled || p.Config.Control_State == Si5332SpreadSpectrumControlState.Pin_Controlled, profile);
			// The N divider is written as integer, residue and denominator from the
			// spread-spectrum result, replacing the plain rational value.
			edut.Set_N_Divider(nd.Index, spreadSpectrumSettings.N_Int, spreadSpectrumSettings.N_Res, spreadSpectrumSettings.N_Den, profile);
			// The SS divider uses a zero integer part and shares the N denominator.
			// p.Config.N_Divider_Index equals nd.Index, since the config was chosen by that index.
			edut.Set_SS_Divider(p.Config.N_Divider_Index, 0u, spreadSpectrumSettings.SS_Step_Res, spreadSpectrumSettings.N_Den, profile);
			edut.Set_SS_Step_Num(p.Config.N_Divider_Index, spreadSpectrumSettings.SS_Step_Num, profile);
		}

		private void Write_Bank_Sources(Si5332EasyDUT edut)
		{
			List<int> list = new List<int>();
			foreach (Si5332ClockOutputConfig item in base.Design.Meta.Assigned_Outputs())
			{
				Si5332ClockOutputConfig co = item;
				// Only the first assigned output seen in each bank programs that bank's muxes;
				// later outputs in the same bank are skipped.
				if (!list.Contains(co.Bank))
				{
					list.Add(co.Bank);
					edut.Select_Bank_Source(co.Bank, Si5332Utils.Mux_Sel0_From_Input_Source(co.Input_Source));
					// Finds the N or O divider whose output list contains this output's index; if
					// none does, root is null.
					IOutputDivider root = N_O.FirstOrDefault((IOutputDivider div) => div.Outputs.FirstOrDefault((IDesignClockOutputConfig outp) => outp.Index == co.Index) != null);
					if (co.Input_Source == Si5332InputSource.PLL)
					{
						edut.Select_Bank_PLL_Source(co.Bank, Si5332Utils.Mux_Sel1_From_Output(root));
					}
					else
					{
						edut.Select_Bank_PLL_Source(co.Bank, Si5332EasyDUT.OutputMuxSel1Options.Mux_Sel0);
					}
				}
			}
			// A clock buffer always turns off auto bypass and auto VCO shutdown and shuts the PLL
			// down, then skips the check below.
			if (base.Design.Meta.Is_Clock_Buffer)
			{
				edut.Set_Auto_PBypass_Enabled(value: false);
				edut.Set_Auto_VCO_Shutdown_Enabled(value: false);
				edut.Set_PLL_Shutdown(shutdown: true);
				return;
			}
			// The PLL is shut down when no active output uses it. With every output OFF, All
			// returns true, so the PLL is shut down as well.
			bool value = base.Design.Config.Outputs.Where((Si5332ClockOutputConfig c) => c.Mode != ClockConfigMode.OFF).All((Si5332ClockOutputConfig o) => o.Input_Source != Si5332InputSource.PLL);
			edut.Set_Auto_PBypass_Enabled(value: false);
			edut.Set_Auto_VCO_Shutdown_Enabled(value: false);
			edut.Set_PLL_Shutdown(value);
		}
	}
}
