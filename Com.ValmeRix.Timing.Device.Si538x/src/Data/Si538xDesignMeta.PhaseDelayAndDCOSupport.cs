/*
 * Answers capability and display questions about the current design: how many N dividers a part
 * has, its divide-by-10 mode, phase delay visibility, DCO scheme, gapped clock support and P-like
 * grade restrictions. Every property recomputes its answer from Design.Part_ID, Arch_ID, die
 * revision and Config on each read, so nothing is cached. Several properties build on each other.
 * Show_Phase_Delay uses Static_Phase_Delay_Support and Has_Non_Zero_Static_Phase_Delay_Configured,
 * the delay labels use Show_Enhanced_Static_Delay, and the DCO FINC/FDEC properties use
 * DCO_Scheme.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.Data {
	public partial class Si538xDesignMeta : DesignMeta<Si538xDesign, Si538xConfig, ISi538xRefOrInputConfig, Si538xClockOutputConfig, Si538xPLLID, DummyDesignProfiles> {
		/// <summary>
		/// Maps each part to its N divider count. Any part ID not listed throws, so a new PartID
		/// must be given a case here.
		/// </summary>
		public int Max_Num_N_Dividers {
			get {
				int result;
				switch (Design.Part_ID) {
					case PartID.SI5375A:
					case PartID.SI5375B:
					case PartID.SI5375C:
					case PartID.SI5347A:
					case PartID.SI5347B:
					case PartID.SI5347C:
					case PartID.SI5347D:
					case PartID.SI5348B:
					case PartID.SI5348A:
					case PartID.SI5348C:
					case PartID.SI5348D:
					case PartID.SI5394S1S9:
					case PartID.SI5387E:
					case PartID.SI5375D: {
							result = 5;
							break;
						}
					case PartID.SI5341A:
					case PartID.SI5345A:
					case PartID.SI5383B:
					case PartID.SI5394A:
					case PartID.SI5394B:
					case PartID.SI5394C:
					case PartID.SI5383D:
					case PartID.SI5394D:
					case PartID.SI5387A:
					case PartID.SI5392A:
					case PartID.SI5387B:
					case PartID.SI5387C: {
							result = 4;
							break;
						}
					case PartID.SI5382A: {
							result = 3;
							break;
						}
					case PartID.SI5357A:
					case PartID.SI5358A: {
							// For example, an SI5357A whose Si5388 config is in GM mode gets 5,
							// and one without that config gets 4.
							result = ((!Is_Multi_PLL_That_Supports_45_Like_DSPLLB) ? 4 : 5);
							break;
						}
					case PartID.SI5390P2: {
							result = 10;
							break;
						}
					case PartID.SI5342A:
					case PartID.SI5383A:
					case PartID.SI5342B:
					case PartID.SI5383C:
					case PartID.SI5342C:
					case PartID.SI5342D:
					case PartID.SI5382B: {
							result = 2;
							break;
						}
					default: throw new Exception("Si538xDesignMeta.Num_N_Dividers unhandled Part_ID: " + Design.Part_ID);
				}
				return result;
			}
		}

		/// <summary>
		/// Only H parts (SI5383A–D) whose die revision is below B1, or is not recorded at all, use
		/// N=10/R=1. Every other part uses N=5/R=2.
		/// </summary>
		public Si538xDivideBy10Mode Divide_By_10_Mode {
			get {
				if (Is_H_Part) {
					Si538xDieRevision? die_Revision = Design.Die_Revision;
					Si538xDieRevision si538xDieRevision = Si538xDieRevision.B1;
					// A lifted comparison against null yields false, so the HasValue test is what
					// catches a missing revision.
					if ((die_Revision < si538xDieRevision) | !die_Revision.HasValue) {
						return Si538xDivideBy10Mode.NEquals10REquals1;
					}
				}
				return Si538xDivideBy10Mode.NEquals5REquals2;
			}
		}

		/// <summary>
		/// On Si5381 the count is the number of N dividers assignable to PLL index 1. Other
		/// architectures report the full Max_Num_N_Dividers.
		/// </summary>
		public int Num_Non_PLL_N_Dividers {
			get {
				if (Design.Arch_ID == Si538xArchID.Si5381) {
					return Assignable_N_Dividers(1).Count();
				}
				return Max_Num_N_Dividers;
			}
		}

		/// <summary>
		/// Parts with enhanced phase delay count only when Static_Enable is true and at least one
		/// divider entry is Enabled. Other parts count when any divider has a non-zero
		/// Phase_Delay_I or Phase_Delay_N. A missing config gives false.
		/// </summary>
		public bool Has_Non_Zero_Static_Phase_Delay_Configured {
			get {
				if (Static_Phase_Delay_Support == Si538xStaticPhaseDelaySupport.Never) {
					return false;
				}
				if (Supports_Enhanced_Phase_Delay) {
					// A null Enhanced_Phase_Delay makes this null, and null == true is false.
					bool? static_Enable = base.Config.Enhanced_Phase_Delay?.Static_Enable;
					if (static_Enable == true) {
						Si538xEnhancedPhaseDelayConfig enhanced_Phase_Delay = base.Config.Enhanced_Phase_Delay;
						if (enhanced_Phase_Delay == null) {
							return false;
						}
						return enhanced_Phase_Delay.Delays.Any((Si538xEnhancedPhaseDelayForDivider r) => r.Enabled);
					}
					return false;
				}
				Si538xPhaseDelayConfig phase_Delay = base.Config.Phase_Delay;
				if (phase_Delay == null) {
					return false;
				}
				return phase_Delay.Delays.Any((Si538xPhaseDelayForDivider r) => r.Phase_Delay_I != 0 || r.Phase_Delay_N != 0);
			}
		}

		/// <summary>
		/// These four capability checks delegate to Si538xUtils, keyed on the part and the die
		/// revision used for writing.
		/// </summary>
		public Si538xStaticPhaseDelaySupport Static_Phase_Delay_Support => Si538xUtils.Static_Phase_Delay_Support(Design.Part_ID, Design.Die_Revision_For_Write);

		public bool Supports_Phase_Delay => Si538xUtils.Supports_Phase_Delay(Design.Part_ID, Design.Die_Revision_For_Write);

		public bool Supports_Enhanced_Phase_Delay => Si538xUtils.Supports_Enhanced_Phase_Delay(Design.Part_ID, Design.Die_Revision_For_Write);

		public bool Supports_Dynamic_Phase_Delay => Si538xUtils.Supports_Dynamic_Phase_Delay(Design.Part_ID, Design.Die_Revision_For_Write);

		/// <summary>
		/// Dynamic support wins first, then static support of Always or Never decides. For any
		/// other static support level, the delay is shown when the Show_Hex flag is on or a
		/// non-zero static delay is already configured, so existing settings stay visible.
		/// </summary>
		public bool Show_Phase_Delay {
			get {
				if (Supports_Dynamic_Phase_Delay) {
					return true;
				}
				if (Static_Phase_Delay_Support == Si538xStaticPhaseDelaySupport.Always) {
					return true;
				}
				if (Static_Phase_Delay_Support == Si538xStaticPhaseDelaySupport.Never) {
					return false;
				}
				return SFR.Is_Set(SFR.Flag.Show_Hex, SFRLevel.On) | Has_Non_Zero_Static_Phase_Delay_Configured;
			}
		}

		/// <summary>
		/// Requires static delay to be enabled or always supported, static delay not to be Never,
		/// and a write die revision whose numeric value is at least 6.
		/// </summary>
		public bool Show_Enhanced_Static_Delay {
			get {
				Si538xEnhancedPhaseDelayConfig enhanced_Phase_Delay = base.Config.Enhanced_Phase_Delay;
				bool static_Enabled;
				if (enhanced_Phase_Delay == null) {
					static_Enabled = false;
				}
				else {
					static_Enabled = enhanced_Phase_Delay.Static_Enable == true;
				}
				if (static_Enabled || Static_Phase_Delay_Support == Si538xStaticPhaseDelaySupport.Always) {
					if (Static_Phase_Delay_Support != Si538xStaticPhaseDelaySupport.Never) {
						return (int)Design.Die_Revision_For_Write >= 6;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// The "Static" wording needs both enhanced phase delay support and the enhanced static
		/// delay view.
		/// </summary>
		public override string IO_Delay_Label_Short {
			get {
				if (Supports_Enhanced_Phase_Delay && Show_Enhanced_Static_Delay) {
					return "Static Delay";
				}
				return "Delay";
			}
		}

		public override string IO_Delay_Label_Long {
			get {
				if (Supports_Enhanced_Phase_Delay && Show_Enhanced_Static_Delay) {
					return "Static Clock Delay";
				}
				return "Clock Delay";
			}
		}

		public bool Show_HSW_Helper {
			get {
				if (Supports_HSW_Helper) {
					return true;
				}
				return false;
			}
		}

		public bool Supports_IO_Delay {
			get {
				return Design.Arch_ID == Si538xArchID.Si5347;
			}
		}

		/// <summary>
		/// Compares the numeric value of the write die revision.
		/// </summary>
		public bool Supports_Precision_OOF_Extension => (int)Design.Die_Revision_For_Write >= 4;

		/// <summary>
		/// The checks run in order, so a single-PLL PiCal design is NotSupported even if it is an H
		/// part. Otherwise H parts use MInner and the W part has no DCO. Si5345/Si5341 use N,
		/// Si5347/Si5348/Si5381 use MOuter, and all other architectures have no DCO.
		/// </summary>
		public Si538xDCOScheme DCO_Scheme {
			get {
				if (Num_PLLs_Avail == 1 && Inner_Loop_Cal == InnerLoopCalibration.PiCal) {
					return Si538xDCOScheme.NotSupported;
				}
				if (Is_H_Part) {
					return Si538xDCOScheme.MInner;
				}
				if (Is_W_Part) {
					return Si538xDCOScheme.NotSupported;
				}
				Si538xDCOScheme result = ((Design.Arch_ID != Si538xArchID.Si5345 && Design.Arch_ID != Si538xArchID.Si5341) ? ((Design.Arch_ID == Si538xArchID.Si5347 || Design.Arch_ID == Si538xArchID.Si5348 || Design.Arch_ID == Si538xArchID.Si5381) ? Si538xDCOScheme.MOuter : Si538xDCOScheme.NotSupported) : Si538xDCOScheme.N);
				return result;
			}
		}

		public bool Supports_DCO => DCO_Scheme != Si538xDCOScheme.NotSupported;

		public bool Supports_DCO_FINC_FDEC_Pin {
			get {
				bool result;
				switch (Design.Part_ID) {
					case PartID.SI5375A:
					case PartID.SI5375B:
					case PartID.SI5375C:
					case PartID.SI5394A:
					case PartID.SI5394B:
					case PartID.SI5394C:
					case PartID.SI5394D:
					case PartID.SI5387A:
					case PartID.SI5357A:
					case PartID.SI5358A:
					case PartID.SI5387E:
					case PartID.SI5375D:
					case PartID.SI5387B:
					case PartID.SI5387C: {
							result = true;
							break;
						}
					default: {
							result = false;
							break;
						}
				}
				return result;
			}
		}

		/// <summary>
		/// Only the MOuter and N schemes qualify here, so H parts (MInner) get FINC/FDEC only
		/// through the pin list above.
		/// </summary>
		public bool Supports_DCO_FINC_FDEC_Registers => Supports_DCO && (DCO_Scheme == Si538xDCOScheme.MOuter || DCO_Scheme == Si538xDCOScheme.N);

		public bool Supports_DCO_FINC_FDEC => Supports_DCO_FINC_FDEC_Registers || Supports_DCO_FINC_FDEC_Pin;

		public bool Supports_High_Resolution_Phase_Delay => !(Design.Part.ID == PartID.SI5348A);

		public bool Supports_Gapped_Clock {
			get {
				if (Design.Variant_ID == Si538xVariantID.Si5349) {
					return true;
				}
				Si538xArchID arch_ID = Design.Arch_ID;
				// Unsigned subtraction puts arch values 4, 5 and 6 into 0..2. Values below 4 wrap
				// to a large uint and fail, so only those three arch values reject gapped clocks
				// here.
				if ((uint)(arch_ID - 4) <= 2u) {
					return false;
				}
				// Gapped clocks are also unavailable on second-generation or later PiCal designs.
				if (Design.Gen >= Si538xGenerationID.Second && Inner_Loop_Cal == InnerLoopCalibration.PiCal) {
					return false;
				}
				return true;
			}
		}

		public bool Has_Gapped_Clock_Or_Frac_P(int pll_i) {
			return Gapped_Or_Frac_P_Clocks(pll_i).Any();
		}

		/// <summary>
		/// Takes the inputs assigned to the PLL (with false as the second argument) that either use
		/// a gapped clock or are clock inputs under P-like mode restrictions.
		/// </summary>
		public IEnumerable<ISi538xRefOrInputConfig> Gapped_Or_Frac_P_Clocks(int pll_i) {
			return Assigned_Inputs(pll_i, false).Where((ISi538xRefOrInputConfig r) => r.Uses_Gapped_Clock || (r is Si538xClockInputConfig c && Enforce_P_Like_Input_Mode_Restrictions(c)));
		}

		/// <summary>
		/// Always true on Si5381. Other architectures qualify only when an Si5388 config exists and
		/// its mode is GM.
		/// </summary>
		public bool Is_Multi_PLL_That_Supports_45_Like_DSPLLB {
			get {
				if (Design.Arch_ID != Si538xArchID.Si5381) {
					Si5388MCUConfig si = Design.Config.Si5388;
					if (si == null) {
						return false;
					}
					return si.Mode == Si5388ModeID.GM;
				}
				return true;
			}
		}

		/// <summary>
		/// Multi-PLL designs like DSPLLB put multiple N dividers on PLL 1, and single-PLL designs
		/// use PLL 0. A return of -1 means no PLL holds multiple N dividers.
		/// </summary>
		public int PLL_Index_That_Multiple_N_Dividers_Are_On {
			get {
				if (Is_Multi_PLL_That_Supports_45_Like_DSPLLB) {
					return 1;
				}
				if (Num_PLLs_Avail == 1) {
					return 0;
				}
				return -1;
			}
		}

		public bool Is_H_Part {
			get {
				PartID id = Design.Part_ID;
				bool result;
				switch (id) {
					case PartID.SI5383A:
					case PartID.SI5383B:
					case PartID.SI5383C:
					case PartID.SI5383D: {
							result = true;
							break;
						}
					default: {
							result = false;
							break;
						}
				}
				return result;
			}
		}

		public bool Is_W_Part => Design.Part_ID == PartID.SI5382A;

		/// <summary>
		/// A P-like grade is a gen-2 part that has both PiCal and GainCal variants and is running
		/// with PiCal.
		/// </summary>
		public bool Is_P_Like_Grade => Is_Gen2_Mixed_PICAL_And_GAINCAL_Part && Inner_Loop_Cal == InnerLoopCalibration.PiCal;

		/// <summary>
		/// The Everything unlock mode lifts the rule, input mode, N divider and P divider
		/// restrictions. Frequency restrictions apply only under None, so any intermediate unlock
		/// mode lifts just those.
		/// </summary>
		public bool Enforce_P_Like_Rule_Restrictions => Is_P_Like_Grade && Design.Config.Si539xP_Unlock_Mode != Si539xPUnlockMode.Everything;

		public bool Enforce_P_Like_Input_Frequency_Restrictions => Is_P_Like_Grade && Design.Config.Si539xP_Unlock_Mode == Si539xPUnlockMode.None;

		/// <summary>
		/// The result depends only on the grade and the unlock mode, and is the same for every
		/// input passed in.
		/// </summary>
		public bool Enforce_P_Like_Input_Mode_Restrictions(Si538xClockInputConfig input) {
			if (Is_P_Like_Grade) {
				return Design.Config.Si539xP_Unlock_Mode != Si539xPUnlockMode.Everything;
			}
			return false;
		}

		public bool Enforce_P_Like_N_Divider_Restrictions => Is_P_Like_Grade && Design.Config.Si539xP_Unlock_Mode != Si539xPUnlockMode.Everything;

		public bool Enforce_P_Like_Input_P_Divider_Restrictions => Is_P_Like_Grade && Design.Config.Si539xP_Unlock_Mode != Si539xPUnlockMode.Everything;

		public bool Supports_DSPLLB_DCO_Only_With_Password {
			get {
				return Design.Arch_ID == Si538xArchID.Si5381;
			}
		}

		public bool Part_Supports_Advanced_Wireless => Design.Part.ID == PartID.SI5394S1S9;

		/// <summary>
		/// Shown only on SI5394S1S9, and then when the Advanced_Wireless flag is on or the config's
		/// wireless unlock mode is not Off.
		/// </summary>
		public bool Show_Advanced_Wireless_Option {
			get {
				if (Part_Supports_Advanced_Wireless) {
					if (!SFR.Is_Set(SFR.Flag.Advanced_Wireless, SFRLevel.On)) {
						return Design.Config.Wireless_Unlock_Mode != Si538xWirelessUnlockMode.Off;
					}
					return true;
				}
				return false;
			}
		}
	}
}
