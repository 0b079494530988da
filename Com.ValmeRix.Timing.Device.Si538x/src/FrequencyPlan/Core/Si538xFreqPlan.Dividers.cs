using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core {
	public abstract partial class Si538xFreqPlan: FreqPlan<Si538xDesign, Si538xEstimatedPowerSet, Si538xEasyDUT> {

		public Si538xLoopBandwidthCoeffTableEntry Coeff_Table_Entry( Si538xLoopBandwidthTableUse use, int pll_index ) {
			if ( Fpfd.Count <= pll_index || RationalFraction.Is_Null( Fpfd[pll_index] ) || Bandwidth_Nominal[pll_index] == null ) {
				return null;
			}
			return Si538xLoopBandwidthCoeffTable.Table( this, use, pll_index ).Find( (double) Fpfd[pll_index].GHz, Bandwidth_Nominal[pll_index].Actual_Bandwidth );
		}

		/// <summary>
		/// A divider shows the erratum when dividing it by Px_Mx_Step leaves a fractional result. This is a
		/// different test from plain Is_Frac on the divider itself.
		/// </summary>
		public static bool Has_Px_Mx_Bug( RationalFraction divider ) => ( divider / Px_Mx_Step ).Is_Frac;

		public StringList Buggy_RevB_Dividers() {
			var ret = new StringList();
			foreach ( ISi538xRefOrInputConfig input in Design.Meta.Assigned_Inputs() ) {
				if ( input.Has_Hardware_P_Divider ) {
					switch ( Design.Arch_ID ) {
					default:
						if ( Has_Px_Mx_Bug( this.P[input] ) ) {
							ret.Add( $"Hardware divider P[{input.Index}] has frequency control word bug." );
						}
						break;
					}
				}
			}
			// Si5341 is excluded from the M divider check, so only P dividers can be reported for
			// it.
			if ( Design.Arch_ID != Si538xArchID.Si5341 ) {
					foreach ( var pll in Design.Meta.Assigned_PLLs( true, false ) ) {
						if ( Has_Px_Mx_Bug( this.M_Outer[pll.Index] ) ) {
							// The PLL name is added only when there is more than one PLL. A
							// single-PLL plan reports plain "M".
							if ( this.Num_PLLs > 1 ) {
								ret.Add( $"PLL {pll.Name} M has frequency control word bug." );
							} else {
								ret.Add( "M has frequency control word bug." );
							}
						}
					}
			}
			return ret;
		}
		public bool Has_RevB_Px_Mx_Bug() => this.Buggy_RevB_Dividers().Count > 0;

		public bool Has_Frac_Px_Or_Mx() {
			foreach ( ISi538xRefOrInputConfig input in Design.Meta.Assigned_Inputs() ) {
				if ( input.Has_Hardware_P_Divider ) {
					var divider = this.P[input];
					// A null P divider is skipped here, while Buggy_RevB_Dividers passes P without
					// a null check.
					if ( divider != null ) {
						switch ( Design.Arch_ID ) {
						default:
							if ( divider.Is_Frac ) {
								return true;
							}
							break;
						}
					}
				}
			}
			if ( Design.Arch_ID != Si538xArchID.Si5341 ) {
				foreach ( var pll in Design.Meta.Assigned_PLLs( true, false ) ) {
					var divider = this.M_Outer[pll.Index];
					if ( divider != null && divider.Is_Frac ) {
						return true;
					}
				}
			}
			return false;
		}

		public bool Has_FracP( int pll_i ) {
			return Design.Meta.Assigned_Inputs( pll_i ).Any( Is_Frac_P_Input );
		}

		public static Si538xFreqPlan Create_Empty_Plan( Si538xDesign design ) {
			switch ( design.Arch_ID ) {
			case Si538xArchID.Si5341:
				return new Si5341FreqPlan( design );
			case Si538xArchID.Si5345:
				return new Si5345FreqPlan( design );
			case Si538xArchID.Si5347:
				return new Si5347FreqPlan( design );
			case Si538xArchID.Si5348:
				return new Si5348FreqPlan( design );
			case Si538xArchID.Si5380:
				return new Si5380FreqPlan( design );
			case Si538xArchID.Si5381:
				return new Si5381FreqPlan( design );
			default:
				// Any architecture without a case here throws.
				throw new Exception( "Unknown architecture" );
			}
		}

		public RationalFraction Effective_R( int output_index ) {
				// An output enabled for 1 Hz is divided after the fanout output's R. Its effective
				// divider is therefore the fanout R multiplied by its own R.
				foreach ( var one_hertz_output in Design.Meta.One_Hertz_Enabled_Outputs ) {
					if ( one_hertz_output.Index == output_index ) {
						return R[Design.Meta.One_Hertz_Fanout_Output] * R[one_hertz_output];
					}
				}
			return R[output_index];
		}

		public RationalFraction Effective_M_Outer( int pll_i ) {
			var ret = M_Outer[pll_i];
			// An Fpfd of exactly 1 Hz turns on the extra divide-by-256 stage after M_Outer. For
			// example, an M_Outer of 512 gives an effective 2.
			if ( Is_Divide_By_256_After_M_Outer_Enabled( pll_i ) ) {
				ret = ret / new RationalFraction( 256, 1 );
			}
			return ret;
		}

		public bool Is_Divide_By_256_After_M_Outer_Enabled( int pll_i ) {
			return Fpfd[pll_i] == new RationalFraction( 1, 1 );
		}

		public SimpleDivider M_Outer_Left_Shifted( int pll_i ) {
			return TimingUtils.Left_Shift_Divider( M_Outer[pll_i], Si538xGlobals.Divider_Limits[Si538xDividerCategory.MOuter] );
		}

		public static OIDToneFrac[] Tone_Fracs( ToneScoreVersion ver, ToneSource source ) => All_Tone_Fracs[new ToneFracsKey( ver, source )];

		public override void Post_Deserialize( Si538xDesign design ) {
			this.Design = design;
			this.Meta = new Si538xFreqPlanMeta( this );
			this.R.Post_Deserialize();
			this.Fpfd.Post_Deserialize();
			this.M_Outer.Post_Deserialize();
			this.P.Post_Deserialize();
			// A deserialized Pxo of 0 is treated as absent and replaced by 1.
			if ( this.Pxo == 0 ) {
				this.Pxo = 1;
			}
			// N may be absent after deserialization, so it is post-processed only when present.
			this.N?.Post_Deserialize( design );
			this.Extra_Post_Deserialize( design );
			// Meta is rebuilt before the divider collections and the arch-specific hook run, since
			// they may read it through this plan.
			this.Finish_Post_Deserialize();
		}

		public MultiNDividerSettings N_Divider_Settings_When_Outside_PLL( NDivider n ) {
			// Si5345 and Si5380 can have both Px and NX.
			// But keep in mind that "connections" can be user set arbitrarily.
			// Ex: Px -> N0 -> PLL A -> N1 -> FSOUT.
			// free_mode = (PLLo_EN == 0) || ( NDH3_EN == 1 || NDH2_EN == 1 ).
			// pll_source = NDH3_EN ? Down Source N1 :
			//               NDH2_EN ? Down Source N0 : Pre Divider Source P1;

			// You could have a case where a Px (set by PRIMARYSCR) does not
			// connect to N!  Ex: PRIMARYSRC=P1, EXTSYNC_EN=0, PLLPD=1, FSIN=11 Mhz
			// So you always write and check the NDFB dividers, even though the
			// register's semantic is ambiguous.  The "default" may or may not
			// be configured as N.
			var edut = new Si538xEasyDUT( this.Design );
			// The N-related baseline registers are filtered once and cached in N_Baseline. Later
			// calls replay the same list instead of rescanning every baseline setting.
			if ( this.N_Baseline == null ) {
				this.N_Baseline = new List<KeyValuePair<string, ulong>>();
				foreach ( var pair in this.Design.Baseline().Settings ) {
					string key = pair.Key;
					if ( key.StartsWith( "NDIV" ) || key.StartsWith( "ND_DIVNR_" ) || key.StartsWith( "ND_DROOP_" ) ) {
						this.N_Baseline.Add( pair );
					}
				}
			}
			// Seeding a fresh DUT with baseline N registers first means a divider that is not used
			// still reads back its baseline values instead of whatever Write_N_Divider leaves
			// unset.
			foreach ( var pair in this.N_Baseline ) {
				edut.Set( pair.Key, pair.Value );
			}
			this.Write_N_Divider( edut, n );
			string n_index = n.Index.ToString();
			// The register values are read back from the DUT after the write, so the returned
			// settings reflect everything Write_N_Divider set, including the droop bit.
			return new MultiNDividerSettings {
				Nx_NUM = edut.Reg( "NDIV" + n_index + "_NUM" ),
				Nx_DEN = edut.Reg( "NDIV" + n_index + "_DEN" ),
				ID_OID_PIBYP = edut.Field( Si5380Field.ID_OID_PIBYP, n.Index ),
				ID_OID_DIV15 = edut.Field( Si5380Field.ID_OID_DIV15, n.Index ),
				OIDx_KILL_CLK_EN = edut.Reg( "ND_DROOP_" + n_index + "_1" ) == 1,
				ID_OID_EN_VDD = edut.Field( Si5380Field.ID_OID_EN_VDD, n.Index ), // Really is NDn_VDD_EN
				ID_OID_CLKOUT_EN = edut.Field( Si5380Field.ID_OID_CLKOUT_EN, n.Index ), // Really is NDn_CLK_EN
				OID_CLK_DIS = edut.Field( Si5380Field.OID_CLK_DIS, n.Index ), // Really is PLL_ND_CLK_DIS
			};
		}

		public virtual void Write_N_Divider( Si538xEasyDUT edut, NDivider n ) {
			if ( n == null ) {
				// Callers must pass a non-null N divider, otherwise this throws.
				throw new Exception( "Error: Plan has no N divider." );
			}
			if ( n.Is_Used ) {
				edut.Set_N_Divider( n.Index, n.Value, Design.Meta.Is_DCO_Enabled( n.Index ) );
				if ( n.Outputs.Any( q => q is Si538xClockOutputConfig ) ) {
					// An N value of exactly 10 driving a clock output clears that index's
					// PLLSCR_GPOUT_GDIS bit.
					if ( n.Value == 10.0 ) {
						// PLLSCR_GPOUT_GDIS_n_DIF
						edut.Set_Bit( "PLLSCR_GPOUT_GDIS", n.Index, 0 );
					}
				}
			}
			// But keep in mind that "connections" can be user set arbitrarily.
			// Ex: Px -> N0 -> PLL A -> N1 -> FSOUT.
			edut.Set_N_Divider_Is_Used( n.Index, n.Is_Used );
			// On Si5341, not listed as invalid. But on Si5341 rev A1 the low-
			// jitter xtal does not work when ND_BYP=0.
			bool has_0_bug = false;
			if ( Design.Arch_ID != Si538xArchID.Si5380 ) {
				if ( Design.Planner_Config.Has( Si538xFreqPlannerPropertyID.Min_N ) || Design.Meta.Is_41_45_Extended_Frequency_Part ) {
					// Devices hit by the zero-droop issue get ND_DROOP_n_1 set only for a used,
					// low-jitter N divider whose value is at least 10. All other N dividers get it
					// cleared.
					has_0_bug = true;
				}
			}
			if ( Design.Meta.Is_H_Part || Design.Part_ID == PartID.Si5386 || (int) Design.Gen >= 2 ) {
				has_0_bug = true;
			}
			if ( has_0_bug ) {
				edut.Set(
					"ND_DROOP_" + n.Index + "_1",
					n.Is_Used && n.Value.Is_Ge( 10 ) && n.Is_Low_Jitter
				);
			}
		}
	}
}
