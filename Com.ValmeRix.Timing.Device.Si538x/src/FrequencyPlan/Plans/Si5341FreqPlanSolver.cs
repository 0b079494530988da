/*
 * Solves the phase-detector frequency (Fpfd) and the inner feedback divider M_Inner for a multi-N
 * frequency plan, then derives the crystal pre-divider Pxo and validates the plan. With no
 * included inputs, the crystal path sets Fpfdi through Assign_Pxo. Otherwise candidate Fpfd
 * quotients are scanned, and any that no allowed pxo can reach from the crystal frequency are
 * excluded first. A strict pass wants an integer, storable M_Inner at or below 30 MHz; a fallback
 * needs only storability. Validation checks Pxo, exact MAXAB, and whether each input has a P and a
 * reachable frequency.
 */
using InternalException = Com.ValmeRix.Timing.Misc.InternalErrorException;
using QuotientOrder = A.FidSolveOrder;
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using ErrorList = A.MultiLineText;
namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans {
	[Serializable]
	public class Si5341FreqPlanSolver : Si538xMultiNFreqPlanSolver {
		public Si5341FreqPlanSolver(Si538xDesign design)
			: base(design) {
		}

		// The actual solution that was found.
		public new Si5341FreqPlan Solution { get { return (Si5341FreqPlan)base.Solution; } set { base.Solution = value; } }

		/// <summary>
		/// The _For_CQ bounds reuse the Fpfdi limits unchanged.
		/// </summary>
		protected override RationalFraction Fpfd_Min_For_CQ { get { return Fpfdi_Min; } }
		protected override RationalFraction Fpfd_Max_For_CQ { get { return Fpfdi_Max; } }

		protected override Si538xMultiNFreqPlan Do_Create_Plan() {
			return new Si5341FreqPlan(Design);
		}

		protected override void Solve_Fpfd() {
			if(this.Design.Config.Inputs.Num_Included_In_Freq_Plan == 0) {
				// Without included inputs the crystal is the only reference, so a zero frequency
				// or mode None leaves nothing to lock to.
				if(this.Design.Config.XA_XB.Frequency_Double == 0 || this.Design.Config.XA_XB.Mode == Si538xXAXBConfig.ModeID.None)
					throw new Exception("no input");
				Assign_Pxo();
				// Fpfd[0] is copied from Fpfdi so that the shared tail below copies the same value
				// back.
				Solution.Fpfd[0] = Solution.Fpfdi;
				Solution.M_Inner = Solution.Fvco / Solution.Fpfdi;
			} else {
				HashSet<RationalFraction> unacceptable_Fpfds = new HashSet<RationalFraction>();

				if(Design.Meta.Is_XAXB_Used) {
					// Only the first 1000 quotients are examined; both later scans use the same
					// cap and order, so the exclusion set lines up with them.
					foreach(RationalFraction fpfd in Fpfd_Quotients.Enumerate(QuotientOrder.Default).Take(1000)) {
						bool is_good = false;
						foreach(Int32 pxo in Pxo_Values) {
							RationalFraction fxo = Design.Config.XA_XB.Frequency / pxo;
							if(fpfd == fxo) {
								is_good = true;
								break;
							}
						}
						if(!is_good) {
							unacceptable_Fpfds.Add(fpfd);
						}
					}
					// Between XAXB and pxo quantization, there isn't a valid FPFD.  Stop trying.
					if((Int64)unacceptable_Fpfds.Count == Fpfd_Quotients.Count) {
						throw new FrequencyPlanUnrealizableException("Crystal Frequency {0} is incompatible with selected P_XO options {1}.",
							Design.Config.XA_XB.Frequency, Pxo_Values.ToDelimitedString(","));
					}
				}

				foreach(RationalFraction fpfd in Fpfd_Quotients.Enumerate(QuotientOrder.Default).Take(1000)) {
					if(unacceptable_Fpfds.Contains(fpfd))
						continue;
					RationalFraction m_inner = Solution.Fvco / fpfd;
					if(!m_inner.Is_Integer())
						continue;
					if(!M_Inner_Limits.Can_Store(m_inner, DividerLimitCheckMode.CanStore))
						continue;
					// Candidates above 30 MHz are skipped here and are left to the fallback pass.
					if(fpfd <= 30000000.0) {
						Assign_Fpfd_And_M_Inner(fpfd, m_inner);
						break;
					}
				}
				if(Solution.M_Inner == null) {
					// The fallback drops the integer and 30 MHz checks and keeps only the divider
					// storage limit.
					foreach(RationalFraction fpfd in Fpfd_Quotients.Enumerate(QuotientOrder.Default).Take(1000)) {
						if(unacceptable_Fpfds.Contains(fpfd))
							continue;
						RationalFraction m_inner = Solution.Fvco / fpfd;
						if(M_Inner_Limits.Can_Store(m_inner, DividerLimitCheckMode.CanStore)) {
							Assign_Fpfd_And_M_Inner(fpfd, m_inner);
							break;
						}
					}
				}
				if(Solution.M_Inner == null) {
					throw new FrequencyPlanUnrealizableException("Attempted frequency plan failed, M_Inner could not be solved for.");
				}
			}
			// Both branches leave the chosen value in Fpfd[0], and Fpfdi mirrors it.
			Solution.Fpfdi = Solution.Fpfd[0];
			if(Design.Meta.Is_XAXB_Used) {
				// For example, a 48 MHz crystal with an Fpfd of 12 MHz gives K = 4, which becomes
				// Pxo.
				RationalFraction k = Design.Config.XA_XB.Frequency / Solution.Fpfd[0];
				if(!k.Is_Integer())
					throw new InternalException("XOA_XOB error:  K must be an integer.  It is {0}.", k);
				Solution.Pxo = (Int32)k;
			}
		}

		/// <summary>
		/// P is computed only for the winning candidate, from its Fpfd.
		/// </summary>
		void Assign_Fpfd_And_M_Inner(RationalFraction fpfd, RationalFraction m_inner) {
			Solution.Fpfd[0] = fpfd;
			Solution.M_Inner = m_inner;
			Calc_And_Assign_P(fpfd);
		}

		protected override void Do_Validate(ErrorList errors) {
			base.Do_Validate(errors);
			if(Design.Meta.Is_XAXB_Used) {
				if(!Pxo_Values.Contains(Solution.Pxo))
					throw new InternalException("Internal error:  pxo {0} is not in list {1}.", Pxo_Values.ToDelimitedString(","),
						Solution.Pxo);
			}

			Validate_Exact_MAXAB(errors);

			foreach(Si538xClockInputConfig ic in Inputs) {
				RationalFraction p = Solution.P[ic];
				if(p == null) {
					errors.Add("Not enough inputs connected to device.  Available input {0} cannot reach the final frequency target.",
						ic.Name);
				} else {
					// Fvco/M_Inner equals Fpfd, so fck is Fpfd·p. For example, Fpfd 10 MHz and p 2
					// give 20 MHz, and a 25 MHz input is then reported as an error.
					RationalFraction fck = (Solution.Fvco / Solution.M_Inner) * p;
					if(fck < ic.Frequency) {
						errors.Add("Cannot test against available input {0} because its frequency {1} is higher than the available actual frequency {2}.",
							ic.Name, ic.Frequency.ToFreqString(), fck.ToFreqString());
					}
				}
			}
		}
	}
}
