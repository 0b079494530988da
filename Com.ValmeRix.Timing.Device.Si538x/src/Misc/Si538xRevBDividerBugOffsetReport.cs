/*
 * Works out, for every clock output, the largest offset that fractional divider dither can cause
 * on parts before revision B, and prints it as a table. The constructor does all the work and
 * fills Offset_Max, which Create_Report then reads, so a report always matches the plan given at
 * construction. Si5380 and Si5341 designs, and revision B or later, get zero for every output.
 * Otherwise each assigned PLL gets one value, built from its input pin frequencies, PFD and DCO or
 * VCO frequencies, and the divider bug checks, and every output on that PLL gets the same value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	public class Si538xRevBDividerBugOffsetReport
	{
		public readonly Si538x.Data.Si538xDesign Design;
		public readonly Si538x.FrequencyPlan.Core.Si538xFreqPlan Plan;
		public readonly bool Ignore_Dither;
		public readonly List<RationalFraction> Offset_Max;
		public Si538xRevBDividerBugOffsetReport(Si538xDeviceRevision rev, Si538x.FrequencyPlan.Core.Si538xFreqPlan plan, bool ignore_dither)
		{
			this.Plan = plan;
			this.Design = plan.Design;
			this.Ignore_Dither = ignore_dither;
			int N_out = this.Design.Part.Num_Outputs;
			// One entry per part output, indexed by output Index; outputs on no assigned PLL keep
			// the entry Fill gives, which Fmt_Offset shows as N/A when it is null.
			this.Offset_Max = new List<RationalFraction>().Fill(N_out);
			if (this.Design.Arch_ID == Si538xArchID.Si5380 || this.Design.Arch_ID == Si538xArchID.Si5341 || rev >= Si538xDeviceRevision.B) { //' there's no bug
				foreach (int iOut in this.Offset_Max.Indices()) {
					this.Offset_Max[iOut] = RationalFraction.Create(0);
				}
			}
			else {
				bool isA36 = plan.Design.Arch_ID == Si538xArchID.Si5347 || plan.Design.Arch_ID == Si538xArchID.Si5348;
				foreach(Si538xPLLConfig pll in this.Design.Meta.Assigned_PLLs(true, false)) {
					// Only inputs with a hardware P divider count toward the lowest and highest
					// pin frequency.
					var Pins = this.Design.Meta.Assigned_Inputs(pll.Index).Where(cfg => cfg.Has_Hardware_P_Divider);
					RationalFraction FPin_min = Pins.Min(cfg => cfg.Frequency);
					RationalFraction FPin_max = Pins.Max(cfg => cfg.Frequency);
					RationalFraction FPFD = plan.Fpfd[pll.Index];
					RationalFraction FDCO = plan.Fdco[pll.Index];
					RationalFraction M_Outer = plan.M_Outer[pll.Index];
					bool Has_inpin_Pdiv = this.Has_Px(pll.Index);
					bool Has_NS2_Pdiv = this.Has_NS2(pll.Index);
					bool Has_Pxmx_bug = this.Pxmx_Pins(pll.Index).Any();
					bool Has_NS2_Pxmx_bug = Si538xFreqPlan.Has_Px_Mx_Bug(M_Outer);
					RationalFraction DitherOffset_inpin_Pmin = RationalFraction.Create(0);
					RationalFraction DitherOffset_inpin_Pmax = RationalFraction.Create(0);
					RationalFraction DitherOffset_NS2_P = RationalFraction.Create(0);
					if (Has_inpin_Pdiv) {
						// Offset is Fpin * 2^-33 / FPFD; with Fpin equal to FPFD this is 2^-33,
						// about 1.164e-10, which the report shows as 116.415322.
						DitherOffset_inpin_Pmin = (FPin_min * RationalFraction.Create(Math.Pow(2, -33))) / FPFD;
						DitherOffset_inpin_Pmax = (FPin_max * RationalFraction.Create(Math.Pow(2, -33))) / FPFD;
					}
					if (Has_NS2_Pdiv) {
						// Si5347 and Si5348 scale by FPFD/FDCO; other architectures use 5*FPFD
						// over the plan's single Fvco.
						DitherOffset_NS2_P = isA36 ? (FPFD * RationalFraction.Create(Math.Pow(2, -33))) / FDCO
							: (RationalFraction.Create(5)*FPFD * RationalFraction.Create(Math.Pow(2, -33))) / plan.Fvco;
					}
					RationalFraction UI_Px=RationalFraction.Create(0), UI_Mx = RationalFraction.Create(0), UI_P_NS2 = RationalFraction.Create(0), toleranceF = RationalFraction.Create(0);
					// With Ignore_Dither the base terms stay zero, but the bug terms below are
					// still added, since the dither offsets themselves were computed.
					if (!this.Ignore_Dither) {
						UI_Px += DitherOffset_inpin_Pmin;
						UI_Mx += DitherOffset_inpin_Pmax;
						toleranceF += DitherOffset_NS2_P;
						UI_P_NS2 += DitherOffset_NS2_P;
					}
					if (Has_Pxmx_bug) {
						UI_Mx += RationalFraction.Create(2) * DitherOffset_inpin_Pmax;
					}
					if (Has_NS2_Pxmx_bug) {
						UI_P_NS2 += RationalFraction.Create(2) * DitherOffset_NS2_P;
					}
					// Example without Ignore_Dither and with both bugs: the P term is |3*NS2 -
					// Pmin| and the Mx term is |NS2 - 3*Pmax|; the larger one is kept.
					RationalFraction P_UI_Rfmax = (UI_P_NS2 - UI_Px).Abs();
					RationalFraction Mx_UI_Rfmax = (toleranceF - UI_Mx).Abs();
					RationalFraction UI_Rfmax = RationalFraction.Max(P_UI_Rfmax, Mx_UI_Rfmax);
					foreach(Si538xClockOutputConfig cfgOut in pll.Assigned_Outputs) {
						this.Offset_Max[cfgOut.Index] = UI_Rfmax;
					}
				}
			}
		}

		public string Create_Report(LineOutputFormat format) {
			// The PLL column appears only when the part has more than one PLL.
			bool showPLL = this.Design.Meta.Num_PLLs_Avail > 1;
			var report = new Document1(Document1.TableBorder.None, format);
			var hdr = new TableRow(new string[] { "Output", "Frequency" });
			if (showPLL) { hdr.Add("PLL"); }
			hdr.Add("UI_max");
			report.Add_Table_Header(hdr);
			foreach(var cfgOut in this.Design.Config.Outputs) {
				var row = new TableRow(new string[] {cfgOut.Name});
				if (cfgOut.Mode == ClockConfigMode.Disabled) {
					// Disabled rows fill each later column with an empty cell so the row lines up
					// with the header.
					row.Add("Disabled", "");
					if (showPLL) { row.Add(""); }
				}
				else {
					row.Add(cfgOut.Frequency.ToFreqString());
					if (showPLL) {
						if (cfgOut.PLL_Config != null) {
							row.Add(cfgOut.PLL_Config.Name);
						}
					}
					// Indexed by output Index, the same key the constructor used.
					row.Add(this.Fmt_Offset(this.Offset_Max[cfgOut.Index]));
				}
				report.Add_Table_Row(row);
			}
			report.End_Table();
			return report.ToString();
		}

		#region helpers
		IEnumerable<RationalFraction> Fin_Pins(int pll) {
			return this.Design.Meta.Assigned_Inputs(pll).Where(cfg => cfg.Has_Hardware_P_Divider).Select(cfg => this.Px(cfg));
		}

		IEnumerable<Si538x.Data.ISi538xRefOrInputConfig> Pxmx_Pins(int pll) {
			return this.Design.Meta.Assigned_Inputs(pll).Where(cfg => this.Has_Pxmx(cfg));
		}

		Si538x.Data.ISi538xRefOrInputConfig Worst_Pin(int pll) {
			return this.Design.Meta.Assigned_Inputs(pll).Where(cfg => this.Has_Pxmx_Unchecked(cfg)).OrderByDescending(cfg => cfg.Frequency).FirstOrDefault();
		}

		/// <summary>
		/// True when any input assigned to the PLL has a hardware P divider with a fractional
		/// value.
		/// </summary>
		bool Has_Px(int pll) {
			return this.Design.Meta.Assigned_Inputs(pll).Any(cfg => this.Is_Fractional_Px(cfg));
		}

		bool Has_NS2(int pll) {
			return this.Plan.M_Outer[pll].Is_Fractional();
		}

		/// <summary>
		/// Multiplies by 1E12 and prints six decimals; a null offset prints N/A.
		/// </summary>
		string Fmt_Offset(RationalFraction r) {
			if (r != null) {
				return (r*RationalFraction.Create(1E12)).To_Decimal_String(6, true);
			}
			return "N/A";
		}

		RationalFraction Px(Data.ISi538xRefOrInputConfig cfg) {
			return this.Plan.P[cfg.Index];
		}
		bool Has_Pxmx(Si538x.Data.ISi538xRefOrInputConfig cfg) {
			if (cfg.Has_Hardware_P_Divider) {
				// Checks P for null before the bug test, so inputs with no P value count as
				// bug-free.
				return this.Plan.P[cfg.Index] != null && Si538xFreqPlan.Has_Px_Mx_Bug(this.Plan.P[cfg.Index]);
			}
			return false;
		}

		bool Has_Pxmx_Unchecked(Si538x.Data.ISi538xRefOrInputConfig cfg) {
			if (cfg.Has_Hardware_P_Divider) {
				return Si538xFreqPlan.Has_Px_Mx_Bug(this.Plan.P[cfg.Index]);
			}
			return false;
		}

		bool Is_Fractional_Px(Si538x.Data.ISi538xRefOrInputConfig cfg) {
			if (cfg.Has_Hardware_P_Divider) {
				return this.Plan.P[cfg.Index] != null && this.Plan.P[cfg.Index].Is_Fractional();
			}
			return false;
		}
		#endregion
	}
}
