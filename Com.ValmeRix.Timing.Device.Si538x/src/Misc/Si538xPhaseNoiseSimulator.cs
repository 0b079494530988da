/*
 * Estimates output phase noise for a clock design by choosing one of two calculation schemes per
 * output and combining tabulated noise curves. Before_Calc checks the design for the chosen
 * scheme, loads an embedded-resource curve into PN_Interpolator and stores a noise floor for the
 * output frequency in Noise_Floor_dB. Calc_Phase_Noise and Offset_Frequencies then read that
 * shared state for each offset. The ACD scheme uses the resource curve plus the floor, while the B
 * scheme also adds the input's measured phase noise, low-pass shaped around the PLL bandwidth. All
 * parts are summed as linear power densities and turned back into dB.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Misc;
using MathNet.Numerics;
using MathNet.Numerics.Interpolation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc {
	public class Si538xPhaseNoiseSimulator : PhaseNoiseSimulator<Si538xDesign, Si538xClockInputConfig, Si538xClockOutputConfig> {
		public enum SchemeID : int {
			Si5381_DSPLL_ACD = 0,
			Si5381_DSPLL_B = 1
		}
		public enum ReferenceID : int {
			Not_Supported = 0,
			XO_TXC_54MHz = 1
		}
		/// <summary>
		/// Describes one embedded noise curve for the B scheme; Before_Calc keeps only rows whose
		/// Scheme, Reference and OLPD_Gain match the current design.
		/// </summary>
		private class Bandwidth_PN_Table {
			public SchemeID Scheme;
			public ReferenceID Reference;
			public string Resource;
			public int OLPD_Gain;
			public double Bandwidth;
		}
		/// <summary>
		/// Multiplier for the third filter pole in Calc_PN_B, so the pole sits at 17 × bandwidth;
		/// it is static and public, so changing it affects every simulator instance.
		/// </summary>
		public static double IIR2_Pole_Den = 17;
		/// <summary>
		/// Every row here is scheme B, reference XO_TXC_54MHz and OLPD gain 8, so any other OLPD
		/// gain reaches the "no tables" exception in Before_Calc.
		/// </summary>
		private static List<Bandwidth_PN_Table> Bandwidth_PN_Tables = new List<Bandwidth_PN_Table> {
			new Bandwidth_PN_Table {
				Resource = XDF.ZZ(123757),
				Bandwidth = 11.0,
				OLPD_Gain = 8,
				Scheme = SchemeID.Si5381_DSPLL_B,
				Reference = ReferenceID.XO_TXC_54MHz
			},
			new Bandwidth_PN_Table {
				Resource = XDF.ZZ(123882),
				Bandwidth = 179.0,
				OLPD_Gain = 8,
				Scheme = SchemeID.Si5381_DSPLL_B,
				Reference = ReferenceID.XO_TXC_54MHz
			},
			new Bandwidth_PN_Table {
				Resource = XDF.ZZ(124009),
				Bandwidth = 22.0,
				OLPD_Gain = 8,
				Scheme = SchemeID.Si5381_DSPLL_B,
				Reference = ReferenceID.XO_TXC_54MHz
			},
			new Bandwidth_PN_Table {
				Resource = XDF.ZZ(124134),
				Bandwidth = 45.0,
				OLPD_Gain = 8,
				Scheme = SchemeID.Si5381_DSPLL_B,
				Reference = ReferenceID.XO_TXC_54MHz
			},
			new Bandwidth_PN_Table {
				Resource = XDF.ZZ(124259),
				Bandwidth = 89.0,
				OLPD_Gain = 8,
				Scheme = SchemeID.Si5381_DSPLL_B,
				Reference = ReferenceID.XO_TXC_54MHz
			}
		};
		/// <summary>
		/// Set only in Before_Calc and read by the calculation and offset methods, so those must
		/// run after Before_Calc.
		/// </summary>
		private Interpolator PN_Interpolator;
		private double Noise_Floor_dB;
		private GXK Offset_Range = new GXK(12.0e+3, 20.0e+6);
		private GXK Bandwidth_Range = new GXK(10, 200);
		/// <summary>
		/// The bounds of Bandwidth_Range are combined with the largest and smallest entries of PLL
		/// B's Bandwidth_Values at construction.
		/// </summary>
		public Si538xPhaseNoiseSimulator(Si538xDesign design) : base(design) {
			Bandwidth_Range.ZZ = KOL.KZ(design.Config.PLLs[Si538xPLLID.B].Bandwidth_Values.Max(), Bandwidth_Range.ZZ);
			Bandwidth_Range.WZ = KOL.LZ(design.Config.PLLs[Si538xPLLID.B].Bandwidth_Values.Min(), Bandwidth_Range.WZ);
		}
		private int Multi_N_PLL_Index => Design.Meta.PLL_Index_That_Multiple_N_Dividers_Are_On;
		private Si538xXAXBConfig XAXB => Design.Config.XA_XB;
		/// <summary>
		/// Si5380 always maps to scheme B; Si5381 maps to B only for PLL_Index 1, and any other
		/// index, null included, gives ACD; other variants throw.
		/// </summary>
		public SchemeID Scheme(Si538xClockOutputConfig output) {
			var variantID = output.Design.Variant_ID;
			switch (variantID) {
				case Si538xVariantID.Si5380:
					return SchemeID.Si5381_DSPLL_B;
				case Si538xVariantID.Si5381:
					if (output.PLL_Index == 1) {
						return SchemeID.Si5381_DSPLL_B;
					} else {
						return SchemeID.Si5381_DSPLL_ACD;
					}
				default:
					throw new NotImplementedException();
			}
		}
		public SchemeID Scheme() {
			return Scheme(Output);
		}
		/// <summary>
		/// XO_TXC_54MHz can come only from the ExtClock branch; any other XA/XB mode gives
		/// Not_Supported, which makes Before_Calc throw.
		/// </summary>
		public ReferenceID Reference() {
			if (XAXB.Mode == Si538xXAXBConfig.ModeID.ExtClock) {
				if (RationalFraction.KA(XAXB.Frequency, RationalFraction.OA(54.0e+6))) {
					return ReferenceID.XO_TXC_54MHz;
				}
			}
			return ReferenceID.Not_Supported;
		}
		public override bool Requires_Input_Phase_Noise_CSV(Si538xClockOutputConfig output) {
			switch (Scheme(output)) {
				case SchemeID.Si5381_DSPLL_ACD:
					return false;
				case SchemeID.Si5381_DSPLL_B:
					return true;
			}
			throw new NotImplementedException();
		}
		/// <summary>
		/// Returns null for ACD, whose noise comes from the table alone; for B it returns the
		/// inputs assigned to the output's PLL that are also in the frequency plan.
		/// </summary>
		public override IEnumerable<IDesignClockInputConfig> Inputs_For_Output(Si538xClockOutputConfig output) {
			switch (Scheme(output)) {
				case SchemeID.Si5381_DSPLL_ACD:
					return null;
				case SchemeID.Si5381_DSPLL_B:
				return Design.Config.Inputs.Items.Where(input => input.Is_Assigned_To_PLL(output.PLL_Index.Value) && input.Include_In_Freq_Plan);
			}
			throw new NotImplementedException();
		}
		public override string Format_Output_Frequency(Si538xClockOutputConfig output) {
			if (Design.Meta.Num_PLLs_Avail > 1) {
				return Format_Clock_Frequency(output.Frequency) + XDF.ZZ(121655) + output.PLL_Config.User_Name;
			} else {
				return Format_Clock_Frequency(output.Frequency);
			}
		}
		/// <summary>
		/// Each call adds another handler to every PLL, so registering twice makes recalc run twice
		/// per matching property change.
		/// </summary>
		public override void Register_Recalc_Callback(Action recalc) {
			foreach (var PLL in Design.Config.PLLs) {
				PLL.PropertyChanged += new PropertyChangedEventHandler((sender, e) => {
					if (e.PropertyName == Si538xPLLConfig.Bandwidth_Actual_Key ||
				e.PropertyName == XDF.ZZ(290301)) {
						recalc();
					}
				});
			}
		}
		public override IEnumerable<ExtraReportSummaryRow> Define_Extra_Report_Summary_Rows(ReportSummaryTablePosition pos) {
			if (pos == ReportSummaryTablePosition.AfterOutput) {
				yield return Design.VN();
			}
		}
		/// <summary>
		/// Checks run in order, so the reference and output-frequency errors come before any
		/// scheme-specific error.
		/// </summary>
		protected override void Before_Calc(SimConfig config, Result result) {
			if (Reference() == ReferenceID.Not_Supported) {
				throw new Exception(XDF.ZZ(121660) + QGL.LZ(Design.VN().ZZ, XDF.ZZ(105962)) + XDF.ZZ(121739));
			}
			double fOut_max = 10.0e+6;
			if (RationalFraction.WA(config.Output.Frequency, fOut_max)) {
				throw new AGL(XDF.ZZ(121760), Units.CZ(fOut_max));
			}
			var bw = Output.PLL_Config.Bandwith;
			var bw_actual = Output.PLL_Config.Bandwidth_Actual;
			var olpd_gain = Output.PLL_Config.OLPD_Gain_Actual;

			double[] NZ_Fout;
			double[] NZ_Fout_PNOut;
			switch (Scheme()) {
				case SchemeID.Si5381_DSPLL_ACD:

					{
						PN_Interpolator = Interpolator_For(XDF.ZZ(121902));
						// With a bandwidth over 400 the note quotes bandwidth × 30, e.g. 500 gives
						// 15000.
						if (bw_actual > 400) {
							var fBW = bw_actual * 30;
							result.Notes.Add(XDF.ZZ(121949) + Units.CZ(fBW, 0) + XDF.ZZ(122060) +
									Output.PLL_Config.User_Name +
									XDF.ZZ(122091));
						}
						result.Notes.Add(XDF.ZZ(122152),
							Units.CZ(Offset_Range.WZ),
							Units.CZ(Offset_Range.ZZ));
							result.Notes.Add(XDF.ZZ(122251));
						break;
					}
				case SchemeID.Si5381_DSPLL_B:
					{
						if (RationalFraction.WA(Design.Plan.Fpfd[Multi_N_PLL_Index], 1.9e+6)) {
							throw new Exception(XDF.ZZ(122453));
						}
						// A null P counts as false, so that input passes this check.
						if (Input.P?.IZ() ?? false) {
							throw new AGL(String.Format(XDF.ZZ(122589), Input.Index));
						}
						if (!Bandwidth_Range.FZ(bw)) {
							throw new AGL(XDF.ZZ(122907), Units.CZ(Bandwidth_Range.WZ), Units.CZ(Bandwidth_Range.ZZ));
						}

						{
							NDivider divider = Design.Plan.N.Find(Output);
							if (!divider.Is_Low_Jitter) {
								throw new AGL(XDF.ZZ(123085), Output.Name, divider.Name, divider.Value.ToDividerString((RationalFraction.HOL)1, 16));
							}
						}
						// Scheme() and Reference() are re-evaluated for each table row inside the
						// filter.
						var tables = Bandwidth_PN_Tables.Where(table => table.Scheme == Scheme() &&
												table.Reference == Reference() &&
												table.OLPD_Gain == olpd_gain);
						if (!tables.Any()) {
							throw new AGL(XDF.ZZ(123243));
						}

						{
							// The deviation below is taken relative to the chosen row's bandwidth:
							// an actual bandwidth of 30 against the 22 row gives 8/22 ≈ 36%, which
							// adds a note; 100 against 89 gives about 12.4%, which does not.
							var nearest = QGL.DZ(tables, table => Math.Abs(table.Bandwidth - bw_actual));
							PN_Interpolator = Interpolator_For(nearest.Resource);
							if (Math.Abs(nearest.Bandwidth - bw_actual) / nearest.Bandwidth * 100.0 >= 15.0) {
								result.Notes.Add(XDF.ZZ(123419),
									Units.CZ(bw_actual, 3),
									Units.CZ(nearest.Bandwidth, 3));
							}
						}
						break;
					}
			}

			#region Reference
			if (Reference() == ReferenceID.XO_TXC_54MHz) {
				result.Notes.Add(XDF.ZZ(123583));
			} else {
				throw new NotImplementedException();
			}
			#endregion

			#region AMS_TXC_FA_201
			// The noise floor depends only on output frequency and is linearly interpolated
			// between these points; e.g. 276.48 MHz lies midway between 245.76 MHz (−166.0) and
			// 307.2 MHz (−163.8), giving −164.9 dB.
			NZ_Fout = new double[] {
				122.88e+6,
				153.6e+6,
				184.32e+6,
				230.4e+6,
				245.76e+6,
				307.2e+6,
				368.64e+6,
				491.52e+6,
				983.04e+6
			};
			NZ_Fout_PNOut = new double[] {
				-166.4,
				-166.7,
				-166.0,
				-166.0,
				-166.0,
				-163.8,
				-164.0,
				-163.8,
				-162.8
			};
			IInterpolation ON_10MHz_AMS_TXC_FA_201 = Interpolate.Linear(NZ_Fout, NZ_Fout_PNOut);
			Noise_Floor_dB = ON_10MHz_AMS_TXC_FA_201.Interpolate(Output.Frequency_Double);
			#endregion
		}
		protected override double Calc_Phase_Noise(double f, double input_pn) {
			switch (Scheme()) {
				case SchemeID.Si5381_DSPLL_ACD:
					return Calc_PN_ACD(f);
				case SchemeID.Si5381_DSPLL_B:
					return Calc_PN_B(f, input_pn);
			}
			throw new NotImplementedException();
		}
		private Interpolator Interpolator_For(string resource) {
			return Interpolater_For_Resource(Assembly.GetExecutingAssembly(), resource);
		}
		private double Interpolate_Resource(string resource, double f) {
			return Interpolater_For_Resource(Assembly.GetExecutingAssembly(), resource).Interpolate(f);
		}
		/// <summary>
		/// The table curve is rescaled from its 1.47456 GHz reference to the output frequency, then
		/// power-summed with the floor; two equal −150 dB terms give about −147.0 dB.
		/// </summary>
		double Calc_PN_ACD(double f) {
			double PN_out_dB = PN_Interpolator.Interpolate(f);
			PN_out_dB = Scale_PN(PN_out_dB, 1.47456e+9, Output.Frequency_Double);
			double sum = Math.Pow(10, PN_out_dB / 10) + Math.Pow(10, Noise_Floor_dB / 10);
			PN_out_dB = 10 * Math.Log10(sum);
			return PN_out_dB;
		}
		/// <summary>
		/// Input noise is scaled from input to output frequency and shaped by three first-order
		/// poles at bw, 5·bw and IIR2_Pole_Den·bw. At f = bw these add −3.01, −0.17 and −0.015 dB,
		/// about −3.2 dB in all. The filtered input noise, the table noise and the floor are then
		/// added as linear densities.
		/// </summary>
		double Calc_PN_B(double f, double input_pn) {
			double f_out = Output.Frequency_Double;
			double f_in = Input.Frequency_Double;
			double bw = Output.PLL_Config.Bandwidth_Actual;
			double PN_B_dB = PN_Interpolator.Interpolate(f);
			PN_B_dB = Scale_PN(PN_B_dB, 1.47456e+9, f_out);
			double PN_B_DEN = Math.Pow(10, PN_B_dB / 10);
			
			double PN_A_dB = Scale_PN(input_pn, f_in, f_out);
			double dA =
			 20*Math.Log10(1/Math.Sqrt(1+Math.Pow(f/bw,2))) +
			 20*Math.Log10(1/Math.Sqrt(1+Math.Pow(f/(5*bw),2))) +
			 20*Math.Log10(1/Math.Sqrt(1+Math.Pow(f/(IIR2_Pole_Den*bw),2)));
			double PN_A_dB_Filtered = PN_A_dB + dA;
			double PN_A_DEN = Math.Pow(10,PN_A_dB_Filtered / 10);
var PN_out_dB_sum_dens = PN_A_DEN + PN_B_DEN + Math.Pow(10, Noise_Floor_dB/10);
			double PN_out_dB = 10 * Math.Log10(PN_out_dB_sum_dens);
			return PN_out_dB;
		}
		/// <summary>
		/// ACD keeps only table frequencies that pass In_Offset_Range; B uses the input curve's own
		/// frequencies when one is given, or else the table's full frequency list.
		/// </summary>
		protected override IEnumerable<double> Offset_Frequencies(PointData input_phase_noise) {
			switch (Scheme()) {
				case SchemeID.Si5381_DSPLL_ACD:
					return PN_Interpolator.Orig_Frequencies.Where(In_Offset_Range);
				case SchemeID.Si5381_DSPLL_B:
					if (input_phase_noise == null) {
						return PN_Interpolator.Orig_Frequencies;
					} else {
						return input_phase_noise.Freq;
					}
			}
			throw new NotImplementedException();
		}
		private bool In_Offset_Range(double f) {
			return Offset_Range.FZ(f);
		}
	}
}
