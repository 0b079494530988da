/*
 * Holds a Si55xx design's reference clock settings: the reference type, the input clock it wraps,
 * VCXO tuning voltage and gain, crystal offset and loop bandwidth percent, each with a fixed
 * allowed range. Values are stored through the base class by key, and changing Type or
 * ILBW_Percent asks the attached design to recalculate its frequency plan. Check validates the
 * entries against the ranges, the design's topology and its outputs; Write puts them into a
 * PyCBProDictionary; Write_Summary logs them. Design and Clock must be set before Write,
 * Write_Summary or a full Check, which read them.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using static Com.ValmeRix.Timing.Device.PyDesign.PyCBProEngine;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
	[Serializable]
	[A.VT]
	public class Si55xxReferenceConfig : Si55xxNotifyPropertyChanged, IDesignCheck, IDefineConfig
	{
		public static string Clock_Key;

		public static string Type_Key;

		public static string VCXO_Fullscale_Tuning_Voltage_Key;

		public static string VCXO_Fullscale_Tuning_Gain_Key;

		public static string XTAL_Offset_Key;

		public static string ILBW_Percent_Key;

		public Si55xxInputConfig Clock
		{
			get
			{
				return base.SLZ<Si55xxInputConfig>(A.FNF.ZZ(50010));
			}
			set
			{
				base.OLZ(A.FNF.ZZ(50010), value);
			}
		}

		public Si55xxRefType? Type
		{
			get
			{
				return base.SLZ<Si55xxRefType?>(A.FNF.ZZ(19152));
			}
			set
			{
				// The update runs inside Run_Without_Resetting_Unadjustables on the design, and
				// the null-conditional call skips the frequency-plan recalculation when no design
				// is attached.
				Si55xxUtils.Run_Without_Resetting_Unadjustables(base.Design, delegate
				{
					this.TLZ(A.FNF.ZZ(19152), value);
					this.Design?.OnFreqPlanNeedsCalc(A.FNF.ZZ(55233), new object[0]);
				});
			}
		}

		public bool Is_TCXO_OCXO
		{
			get
			{
				return this.Type == Si55xxRefType.OCXO || this.Type == Si55xxRefType.TCXO;
			}
		}

		/// <summary>
		/// Every type but XTAL counts as having a format, including an unset Type, so Write then
		/// requires a CMOS or Differential buffer mode.
		/// </summary>
		public bool Has_Format
		{
			get
			{
				return this.Type != Si55xxRefType.XTAL;
			}
		}

		public string Input_Pin_Label
		{
			get
			{
				if (this.Type == Si55xxRefType.XTAL)
				{
					return A.FNF.ZZ(50034);
				}
				return A.FNF.ZZ(50021);
			}
		}

		public double VCXO_Fullscale_Tuning_Voltage
		{
			get
			{
				return base.SLZ<double>(A.FNF.ZZ(50045));
			}
			set
			{
				base.TLZ(A.FNF.ZZ(50045), value);
			}
		}

		public RangeDouble VCXO_Fullscale_Tuning_Voltage_Range
		{
			get
			{
				return new RangeDouble(1.8, 3.3);
			}
		}

		public double VCXO_Fullscale_Tuning_Gain
		{
			get
			{
				return base.SLZ<double>(A.FNF.ZZ(50104));
			}
			set
			{
				base.TLZ(A.FNF.ZZ(50104), value);
			}
		}

		public RangeDouble VCXO_Fullscale_Tuning_Gain_Range
		{
			get
			{
				return new RangeDouble(10.0, 100.0);
			}
		}

		public double XTAL_Offset
		{
			get
			{
				return base.SLZ<double>(A.FNF.ZZ(50157));
			}
			set
			{
				base.TLZ(A.FNF.ZZ(50157), value);
			}
		}

		public RangeDouble XTAL_Offset_Range
		{
			get
			{
				return new RangeDouble(-150.0, 150.0);
			}
		}

		public double ILBW_Percent
		{
			get
			{
				return base.SLZ<double>(A.FNF.ZZ(50180));
			}
			set
			{
				// A recalculation is requested only when TLZ returns true and an attached design
				// is not constructing or deserializing. The constructor's default assignment
				// therefore triggers none, because Design is still null at that point.
				if (base.TLZ(A.FNF.ZZ(50180), value))
				{
					Si55xxDesign design = base.Design;
					if (design != null && !design.Is_Constructing_Or_Deserializing)
					{
						base.Design.OnFreqPlanNeedsCalc(A.FNF.ZZ(50205), new object[0]);
					}
				}
			}
		}

		public RangeDouble ILBW_Percent_Range
		{
			get
			{
				return new RangeDouble(10.0, 250.0);
			}
		}

		/// <summary>
		/// ILBW_Percent defaults to 100 and XTAL_Offset to -87.5, both inside their ranges. Clock
		/// is left unset here, and Attach_Design calls into Clock, so Clock must be assigned first.
		/// </summary>
		public Si55xxReferenceConfig()
		{
			this.ILBW_Percent = 100.0;
			this.XTAL_Offset = -87.5;
		}

		public Si55xxReferenceConfig(Si55xxDesign design) : this()
		{
			base.Design = design;
			this.Clock = new Si55xxInputConfig(design, -1, A.FNF.ZZ(7377));
			this.Clock.Mode = ClockConfigMode.Enabled;
			// The VCXO voltage and gain start as NaN, so they hold no value inside their ranges
			// until entered.
			this.VCXO_Fullscale_Tuning_Gain = double.NaN;
			this.VCXO_Fullscale_Tuning_Voltage = double.NaN;
		}

		public IEnumerable<Si55xxRefType> Valid_Types()
		{
			yield return Si55xxRefType.XO;
			// TCXO and OCXO are offered only when Dual_Reference equals false; otherwise the
			// sequence is XO, VCXO, XTAL.
			if (base.Design.Config.Topology.Dual_Reference == false)
			{
				yield return Si55xxRefType.TCXO;
				yield return Si55xxRefType.OCXO;
			}
			yield return Si55xxRefType.VCXO;
			yield return Si55xxRefType.XTAL;
		}

		/// <summary>The full check, incomplete data entry counted as errors.</summary>
		public DesignCheckResult Check() { return Check(false); }

		public DesignCheckResult Check(bool ignore_incomplete_data_entry)
		{
			DesignCheckResult res = new DesignCheckResult();
			// The XTAL warning is added even when incomplete data entry is ignored.
			if (this.Type == Si55xxRefType.XTAL)
			{
				res.Add_Warning(PlanCalc.Input, A.FNF.ZZ(50232), new object[0]);
			}
			if (!ignore_incomplete_data_entry)
			{
				// A missing buffer mode is an error for every type except XTAL. This matches
				// Write, which reads Buffer_Mode only for types that have a format.
				if (!this.Clock.Buffer_Mode.HasValue && this.Type != Si55xxRefType.XTAL)
				{
					res.Add_Error(PlanCalc.Input, A.FNF.ZZ(50440), new object[0]);
				}
				// An unset Type gives one error, and a set Type outside Valid_Types gives another,
				// for example TCXO in a dual-reference topology.
				if (!this.Type.HasValue)
				{
					res.Add_Error(PlanCalc.Input, A.FNF.ZZ(50517), new object[0]);
				}
				else if (!this.Valid_Types().Contains(this.Type.Value))
				{
					res.Add_Error(PlanCalc.Input, string.Format(A.FNF.ZZ(50590), this.Type), new object[0]);
				}
				if (this.Type == Si55xxRefType.VCXO)
				{
					res.Check_In_Range(PlanCalc.Input, A.FNF.ZZ(50669), this.VCXO_Fullscale_Tuning_Voltage, this.VCXO_Fullscale_Tuning_Voltage_Range, "", (double voltage) => Units.QZ(voltage));
					res.Check_In_Range(PlanCalc.Input, A.FNF.ZZ(50738), this.VCXO_Fullscale_Tuning_Gain, this.VCXO_Fullscale_Tuning_Gain_Range, "", (double gain) => gain.ToString() + A.FNF.ZZ(55276));
				}
				// A false result from OZ on the 10 to 250 range adds a Variable error with the
				// percent formatted into the message.
				if (!this.ILBW_Percent_Range.OZ(this.ILBW_Percent))
				{
					res.Add_Error(PlanCalc.Variable, string.Format(A.FNF.ZZ(50801), this.ILBW_Percent), new object[0]);
				}
				// The clock's own check is merged in with the same flag.
				res.Add(this.Clock.Check(ignore_incomplete_data_entry));
				// The CMOS speed test is skipped while the clock frequency is invalid, since the
				// error message prints that frequency.
				if (this.Type == Si55xxRefType.VCXO && this.Clock.Is_Freq_Valid)
				{
					// Any output flagged by the helper adds a single error that names the
					// reference frequency and the CMOS maximum.
					if (base.Design.Config.Outputs.Items.Any(this.Is_VCXO_CMOS_Output_Too_Fast))
					{
						string max_cmos_fout = Units.CZ(base.Design.Meta.Max_CMOS_Fout);
						res.Add_Error(PlanCalc.Variable, A.FNF.ZZ(50884) + this.Clock.Frequency.ToFreqString(RationalFraction.FormatMode.Fixed_Width, RationalFraction.HOL.Auto, 16) + A.FNF.ZZ(50925) + max_cmos_fout, new object[0]);
					}
				}
			}
			return res;
		}

		public void Write(PyCBProDictionary vars)
		{
			string pyvariant;
			// An unset Type falls to the default branch and throws, so Write needs Type set. XO,
			// TCXO and OCXO share one variant string.
			switch (this.Type)
			{
			case Si55xxRefType.XO:
			case Si55xxRefType.TCXO:
			case Si55xxRefType.OCXO:
				pyvariant = A.FNF.ZZ(51177);
				break;
			case Si55xxRefType.VCXO:
				pyvariant = A.FNF.ZZ(51190);
				break;
			case Si55xxRefType.XTAL:
				pyvariant = A.FNF.ZZ(51199);
				break;
			default:
				throw new NotSupportedException();
			}
			vars.Set(A.FNF.ZZ(51208), pyvariant);
			if (this.Type == Si55xxRefType.VCXO)
			{
				vars.Set(A.FNF.ZZ(51235), this.VCXO_Fullscale_Tuning_Voltage);
				// The gain is scaled by 1E-06 on output, so a gain of 50 is written as 5E-05.
				vars.Set(A.FNF.ZZ(51252), this.VCXO_Fullscale_Tuning_Gain * 1E-06);
			}
			// This flag is written for every type and is true only for VCXO.
			vars.Set(A.FNF.ZZ(51267), this.Type == Si55xxRefType.VCXO);
			if (this.Has_Format)
			{
				string text;
				string pyvalue;
				// Only CMOS and Differential can be written; any other buffer mode, including none,
				// throws.
				switch (this.Clock.Buffer_Mode)
				{
				case Si55xxInputBufferMode.CMOS:
					text = A.FNF.ZZ(42092);
					pyvalue = A.FNF.ZZ(51306);
					break;
				case Si55xxInputBufferMode.Differential:
					text = A.FNF.ZZ(51311);
					pyvalue = A.FNF.ZZ(51320);
					break;
				default:
					throw new NotSupportedException();
				}
				vars.Set(A.FNF.ZZ(51325), text);
				vars.Set(A.FNF.ZZ(51362), pyvalue);
			}
			if (this.Type == Si55xxRefType.XTAL)
			{
				vars.Set(A.FNF.ZZ(51413), this.XTAL_Offset);
			}
			// Frequency and loop bandwidth percent are written for every type.
			vars.Set(A.FNF.ZZ(51440), this.Clock.Frequency);
			vars.Set(A.FNF.ZZ(51459), this.ILBW_Percent);
		}

		internal void Attach_Design(Si55xxDesign design)
		{
			// The design is forwarded to Clock with index -1, the same index the design
			// constructor gives the clock.
			base.Design = design;
			this.Clock.Attach_To_Design(design, -1);
		}

		internal void Write_Summary(A.MGL log)
		{
			// The topology line picks its label by whether Dual_Reference equals true.
			log.GZ(A.FNF.ZZ(51494), new object[1]
			{
				(base.Design.Config.Topology.Dual_Reference == true) ? A.FNF.ZZ(51564) : A.FNF.ZZ(51551)
			});
			// The triple-loop line is logged only when A.ZRL.CZ returns true for
			// A.WXK.Triple_Loop.
			if (A.ZRL.CZ(A.WXK.Triple_Loop))
			{
				log.GZ(A.FNF.ZZ(51573), new object[1]
				{
					base.Design.Config.Topology.Triple_Loop ? A.FNF.ZZ(51625) : A.FNF.ZZ(51596)
				});
			}
			// An unset Type is logged with a fallback string instead of going through A.HRL.GA.
			log.GZ(A.FNF.ZZ(51646), new object[2]
			{
				base.Design.Format_Freq(this.Clock),
				(!this.Type.HasValue) ? A.FNF.ZZ(10806) : A.HRL.GA(this.Type)
			});
			if (this.Clock.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
			{
				log.GZ(A.FNF.ZZ(51661), new object[1] { this.Clock.Frequency_User });
			}
			log.GZ(A.FNF.ZZ(51674), new object[1] { this.Clock.Buffer_Mode_Label });
			if (this.Type == Si55xxRefType.VCXO)
			{
				log.GZ(A.FNF.ZZ(51679), new object[1] { Units.QZ(this.VCXO_Fullscale_Tuning_Voltage) });
				log.GZ(A.FNF.ZZ(51746), new object[1] { this.VCXO_Fullscale_Tuning_Gain });
			}
			log.GZ();
		}

		/// <summary>
		/// Returns true only for an output that is in the frequency plan, uses the VCXO divider and
		/// has an LVCMOS format, and then only if RationalFraction.FA on its frequency and the
		/// design's Max_CMOS_Fout is true. A null divider fails the HasValue test.
		/// </summary>
		private bool Is_VCXO_CMOS_Output_Too_Fast(Si55xxOutputConfig x)
		{
			if (x.Include_In_Freq_Plan)
			{
				Si55xxOutputDividerID? divider = x.Divider;
				Si55xxOutputDividerID si55xxOutputDividerID = Si55xxOutputDividerID.VCXO;
				if (divider.GetValueOrDefault() == si55xxOutputDividerID && divider.HasValue && x.Format.Is_LVCMOS)
				{
					return RationalFraction.FA(x.Frequency, base.Design.Meta.Max_CMOS_Fout);
				}
			}
			return false;
		}
	}
}
