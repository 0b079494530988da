/*
 * Holds one input clock's settings in a Si538xDesign and derives, on each read, what the frequency
 * plan, the checks and the device writer need from the design's arch, revision, meta flags and
 * plan. Buffer_Mode and Gapped_Clock are stored under string keys through SLZ and TLZ, but the
 * Buffer_Mode getter can override the stored value for W parts and CMOS-only inputs. PLL
 * assignment questions all go through Helper, which the index constructor and Post_Deserialize
 * each build, together with a subscription to the design's PropertyChanged. Check gathers errors
 * and warnings into one result, and Write pushes input state, buffer mode, hysteresis and divider
 * settings to a Si538xEasyDUT in that order.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using A;
using ERF = A.ClockInputHelper;
using Si538xInnerLoopCal = Com.ValmeRix.Timing.Device.Si538x.Data.InnerLoopCalibration;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
	[Serializable]
	[VT]
	public partial class Si538xClockInputConfig : DesignClockInputConfig<Si538xDesign>, ISi538xDesignComponent, ISi538xRefOrInputConfig, IDesignClockInputConfig, IClockIndexedConfig, IDesignClockConfig, IClockConfig, IClock, IClockFrequency, MAL, INotifyPropertyChanged, ICollectionNotifier, IWeakPropertyChanged, IDesignCheck, IValidatable, IPostDeserializeIndexedClock, ISi538xInputPortClock, ISi538xClockInputHelper, ISi538xInputBufferMode
	{
		/// <summary>
		/// Built only in the three-argument constructor and in Post_Deserialize; the PLL queries
		/// used by Check, ToString and Frequency_Ranges need it to be set first.
		/// </summary>
		private ERF Helper;

		public static readonly string Buffer_Mode_Key = XDF.ZZ(267466);

		public static readonly string Gapped_Clock_Key = XDF.ZZ(267489);

		/// <summary>
		/// True only when ZDB is enabled and this input's index equals the ZDB input index; such an
		/// input is left out of parent list checks and passes Check untouched when incomplete data
		/// is ignored.
		/// </summary>
		public bool Is_Assigned_To_ZDB
		{
			get
			{
				if (base.Design.Meta.Is_ZDB_Enabled)
				{
					return base.Index == base.Design.Config.ZDB.Input_Index;
				}
				return false;
			}
		}

		public Si538xInputPortID Port_ID => (Si538xInputPortID)base.Index;

		public Si538xInputPortType Port_Type => Si538xInputPortType.IN;

		/// <summary>
		/// On Si538xArchID.Si5348, inputs 3 and above have no OOF slot and return -1, which OOF
		/// turns into null; every other input uses its own index.
		/// </summary>
		public int OOF_Index
		{
			get
			{
				if (base.Design.Arch_ID == Si538xArchID.Si5348 && base.Index >= 3)
				{
					return -1;
				}
				return base.Index;
			}
		}

		public Si538xOOFConfig.InputConfig OOF
		{
			get
			{
				if (OOF_Index != -1)
				{
					return base.Design.Config.Monitor.OOF.Inputs[OOF_Index];
				}
				return null;
			}
		}

		/// <summary>
		/// On Si538xArchID.Si5348, inputs from 3 up use their own LOS numbering from revision D on
		/// (index 3 gives 0, index 4 gives 1) and return -1 on earlier revisions; other inputs use
		/// their own index.
		/// </summary>
		public int LOS_Index
		{
			get
			{
				if (base.Design.Arch_ID == Si538xArchID.Si5348 && base.Index >= 3)
				{
					if (base.Design.Device_Revision_For_Write >= Si538xDeviceRevision.D)
					{
						return base.Index - 3;
					}
					return -1;
				}
				return base.Index;
			}
		}

		/// <summary>
		/// Null when there is no plan, the plan has an error, or the input is disabled. Si5348
		/// inputs 3 and above return Frequency unchanged; the rest pass Frequency and the plan's P
		/// entry for this index to RationalFraction.HZ.
		/// </summary>
		public RationalFraction Fpfd
		{
			get
			{
				if (base.Design.Plan == null || base.Design.Plan.Has_Error || base.Mode == ClockConfigMode.Disabled)
				{
					return null;
				}
				if (base.Design.Arch_ID == Si538xArchID.Si5348)
				{
					if (base.Index >= 3)
					{
						return Frequency;
					}
				}
				return RationalFraction.HZ(Frequency, base.Design.Plan.P[base.Index]);
			}
		}

		/// <summary>
		/// W parts always read Differential and CMOS-only inputs always Fixed_CMOS, whatever is
		/// stored. The setter stores unconditionally, so a value set on those inputs is kept but
		/// hidden by this getter.
		/// </summary>
		public Si538xInputBufferMode Buffer_Mode
		{
			get
			{
				if (base.Design.Meta.Is_W_Part)
				{
					return Si538xInputBufferMode.Differential;
				}
				if (Is_CMOS_Only)
				{
					return Si538xInputBufferMode.Fixed_CMOS;
				}
				return SLZ<Si538xInputBufferMode>(Buffer_Mode_Key);
			}
			set
			{
				bool flag = TLZ(Buffer_Mode_Key, value);
			}
		}

		public bool Is_Buffer_Mode_Differential => Buffer_Mode == Si538xInputBufferMode.Differential;

		/// <summary>
		/// True for the four CMOS modes; Differential and None give false.
		/// </summary>
		public bool Is_Buffer_Mode_CMOS
		{
			get
			{
				if (Buffer_Mode != Si538xInputBufferMode.Pulsed_CMOS && Buffer_Mode != Si538xInputBufferMode.Standard_CMOS && Buffer_Mode != Si538xInputBufferMode.Non_Standard_CMOS)
				{
					return Buffer_Mode == Si538xInputBufferMode.Fixed_CMOS;
				}
				return true;
			}
		}

		/// <summary>
		/// CMOS-only means Si5348 arch inputs with index 3 or above, the same condition that makes
		/// the mode non-editable and caps their range at 2,048,000.
		/// </summary>
		public bool Is_CMOS_Only
		{
			get
			{
				if (base.Design.Arch_ID == Si538xArchID.Si5348)
				{
					return base.Index >= 3;
				}
				return false;
			}
		}

		/// <summary>
		/// Needs Differential mode first. Inputs 0 to 2 then need RationalFraction.KA to hold
		/// against 25 MHz, 156.25 MHz or 312.5 MHz; higher inputs accept only the last two.
		/// </summary>
		public bool Is_P_Grade_Like_100fs_Compatible
		{
			get
			{
				if (!Is_Buffer_Mode_Differential)
				{
					return false;
				}
				if (base.Index <= 2)
				{
					if (!RationalFraction.KA(Frequency, RationalFraction.OA(25000000.0)) && !RationalFraction.KA(Frequency, RationalFraction.OA(156250000.0)))
					{
						return RationalFraction.KA(Frequency, RationalFraction.OA(312500000.0));
					}
					return true;
				}
				if (!RationalFraction.KA(Frequency, RationalFraction.OA(156250000.0)))
				{
					return RationalFraction.KA(Frequency, RationalFraction.OA(312500000.0));
				}
				return true;
			}
		}

		/// <summary>
		/// Disabled inputs get their own label before the mode is looked at. From R_D_Prime every
		/// mode has its own label; on older revisions Standard_CMOS shares the Fixed_CMOS label,
		/// Differential's label depends on Is_W_Part, and Non_Standard_CMOS reaches the default and
		/// throws.
		/// </summary>
		public string Buffer_Mode_Label
		{
			get
			{
				if (base.Mode == ClockConfigMode.Disabled)
				{
					return XDF.ZZ(146083);
				}
				if (base.Design.Device_Revision_For_Write >= Si538xDeviceRevision.R_D_Prime)
				{
					return Buffer_Mode switch
					{
						Si538xInputBufferMode.Fixed_CMOS => XDF.ZZ(265137), 
						Si538xInputBufferMode.Pulsed_CMOS => XDF.ZZ(265150), 
						Si538xInputBufferMode.Standard_CMOS => XDF.ZZ(265173), 
						Si538xInputBufferMode.Non_Standard_CMOS => XDF.ZZ(265200), 
						Si538xInputBufferMode.Differential => XDF.ZZ(265235), 
						Si538xInputBufferMode.None => XDF.ZZ(265312), 
						_ => throw new Exception(XDF.ZZ(265343)), 
					};
				}
				switch (Buffer_Mode)
				{
				case Si538xInputBufferMode.Fixed_CMOS:
					return XDF.ZZ(265137);
				case Si538xInputBufferMode.Pulsed_CMOS:
					return XDF.ZZ(265150);
				case Si538xInputBufferMode.Standard_CMOS:
					return XDF.ZZ(265137);
				case Si538xInputBufferMode.Differential:
					if (!base.Design.Meta.Is_W_Part)
					{
						return XDF.ZZ(265396);
					}
					return XDF.ZZ(265413);
				case Si538xInputBufferMode.None:
					return XDF.ZZ(265312);
				default:
					throw new Exception(XDF.ZZ(265343));
				}
			}
		}

		/// <summary>
		/// False in exactly the cases where the Buffer_Mode getter ignores the stored value: W
		/// parts and CMOS-only inputs.
		/// </summary>
		public bool Is_Buffer_Mode_Editable
		{
			get
			{
				if (base.Design.Meta.Is_W_Part)
				{
					return false;
				}
				if (base.Design.Arch_ID == Si538xArchID.Si5348 && base.Index >= 3)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// An input whose mode is None is not ready for frequency entry even when the base says it
		/// is.
		/// </summary>
		public override bool Is_Ready_For_Frequency_Entry
		{
			get
			{
				if (base.Is_Ready_For_Frequency_Entry)
				{
					return Buffer_Mode != Si538xInputBufferMode.None;
				}
				return false;
			}
		}

		public bool Supports_LOS => base.Design.Meta.Supports_LOS(base.Index);

		public bool Supports_OOF => base.Design.Meta.Supports_OOF(base.Index);

		public bool Supports_HSW => base.Design.Meta.Supports_HSW(base.Index);

		/// <summary>
		/// Check reports an error when this is set and RationalFraction.WA holds for the frequency
		/// against a 10,000,000 limit.
		/// </summary>
		public bool Gapped_Clock
		{
			get
			{
				return SLZ<bool>(Gapped_Clock_Key);
			}
			set
			{
				bool flag = TLZ(Gapped_Clock_Key, value);
			}
		}

		/// <summary>
		/// Looked up in the plan by this config object, whereas Fpfd and Write index Plan.P by
		/// Index.
		/// </summary>
		public RationalFraction P
		{
			get
			{
				if (base.Design.Plan == null || base.Design.Plan.Has_Error)
				{
					return null;
				}
				return base.Design.Plan.P[this];
			}
		}

		public bool Has_Hardware_P_Divider => base.Design.Meta.Input_Has_Hardware_P_Divider(base.Index);

		public override bool Include_In_Parent_List_Checks => !Is_Assigned_To_ZDB;

		/// <summary>
		/// Precedence: the part-grade PICAL list when it exists and P-like frequency restrictions
		/// are enforced, then the Si5380 list for that part, then the base list. Any non-empty
		/// result replaces the ranges built in Frequency_Ranges.
		/// </summary>
		public override IEnumerable<RationalFraction> Fixed_Frequencies
		{
			get
			{
				if (base.Design.Part_Grade_Fixed_Info?.Input_Frequencies_PICAL != null && base.Design.Meta.Enforce_P_Like_Input_Frequency_Restrictions)
				{
					return base.Design.Part_Grade_Fixed_Info.Input_Frequencies_PICAL;
				}
				if (base.Design.Part_ID == PartID.Si5380)
				{
					return Si538xGlobals.Si5380_Input_Frequencies;
				}
				return base.Fixed_Frequencies;
			}
		}

		Si538xDesign ISi538xInputPortClock.Design2 => base.Design;

		public Si538xClockInputConfig()
		{
		}

		public Si538xClockInputConfig(Si538xDesign design, int index, string name)
			: base(design, index, name)
		{
			// The stored mode starts as Standard_CMOS on CMOS-only positions and Differential
			// elsewhere.
			if (design.Arch_ID == Si538xArchID.Si5348 && index >= 3)
			{
				Buffer_Mode = Si538xInputBufferMode.Standard_CMOS;
			}
			else
			{
				Buffer_Mode = Si538xInputBufferMode.Differential;
			}
			// Post_Deserialize repeats both steps; without them the PLL queries fail and revision
			// changes are not seen.
			Helper = new ERF(this);
			base.Design.PropertyChanged += Design_PropertyChanged;
		}

		public Si538xClockInputPLLConfig PLL_Config(int pll_index)
		{
			return Helper.PLL_Config(pll_index);
		}

		public MultiLineText PLLs_Assigned_To_Names()
		{
			return Helper.PLLs_Assigned_To_Names();
		}

		public List<Si538xPLLConfig> PLLs_Assigned_To()
		{
			return Helper.PLLs_Assigned_To();
		}

		public bool Is_Assigned_To_PLL(int pll_i)
		{
			return Helper.Is_Assigned_To_PLL(pll_i);
		}

		public bool Is_Assigned_To_PLL()
		{
			return Helper.Is_Assigned_To_PLL();
		}

		/// <summary>
		/// On parts with more than one PLL, inputs in HS_Buffer or HS_LSW mode get the names of
		/// their assigned PLLs, passed through AZ, appended to the base text.
		/// </summary>
		public override string ToString(RationalFraction.FormatMode frac_mode, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.Limit_To_Max_Decimal_Places, int max_decimal_places = 16)
		{
			string text = base.ToString(frac_mode, repeating_decimal_mode, max_decimal_places);
			if (base.Design.Part.Num_PLLs != 1 && (base.Mode == ClockConfigMode.HS_Buffer || base.Mode == ClockConfigMode.HS_LSW))
			{
				text = text + XDF.ZZ(234448) + PLLs_Assigned_To_Names().AZ(XDF.ZZ(105962));
			}
			return text;
		}

		/// <summary>
		/// With P-like grades and enforced restrictions, inputs 2 and above allow only
		/// Differential. Otherwise Fixed_CMOS needs a CMOS-only input, Non_Standard_CMOS needs
		/// R_D_Prime or later, and Pulsed_CMOS needs a non-P-like grade. None or any other value
		/// throws, so Check calls this only once the mode is known not to be None.
		/// </summary>
		public bool Supports_Buffer_Mode(Si538xInputBufferMode mode)
		{
			if (base.Design.Meta.Is_P_Like_Grade && base.Index >= 2 && mode != Si538xInputBufferMode.Differential && base.Design.Meta.Enforce_P_Like_Input_Mode_Restrictions(this))
			{
				return false;
			}
			return mode switch
			{
				Si538xInputBufferMode.Differential => true, 
				Si538xInputBufferMode.Fixed_CMOS => Is_CMOS_Only, 
				Si538xInputBufferMode.Standard_CMOS => true, 
				Si538xInputBufferMode.Non_Standard_CMOS => base.Design.Device_Revision_For_Write >= Si538xDeviceRevision.R_D_Prime, 
				Si538xInputBufferMode.Pulsed_CMOS => !base.Design.Meta.Is_P_Like_Grade, 
				_ => throw new NotSupportedException(), 
			};
		}

		/// <summary>
		/// ZDB inputs return an empty result when incomplete data is ignored. The further checks
		/// run only if the base found no errors and the input is enabled, and all add to the same
		/// result, so several problems can be reported at once.
		/// </summary>
		public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
		{
			if (Is_Assigned_To_ZDB && ignore_incomplete_data_entry)
			{
				return new DesignCheckResult();
			}
			DesignCheckResult designCheckResult = base.Check(ignore_incomplete_data_entry);
			if (designCheckResult.Num_Errors == 0)
			{
				if (base.Is_Enabled)
				{
					if (base.Design.Arch_ID != Si538xArchID.Si5341 && !Is_Assigned_To_PLL() && !ignore_incomplete_data_entry)
					{
						_ = designCheckResult.Add_Error(PlanCalc.SubDesign, Name + XDF.ZZ(265438));
					}
					// An input at exactly 1.0 may feed only the PLL with index 3; any other
					// assigned PLL is an error.
					if (Frequency_Double == 1.0 && PLLs_Assigned_To().Any((Si538xPLLConfig pll) => pll.Index != 3))
					{
						_ = designCheckResult.Add_Error(PlanCalc.SubDesign, Name + XDF.ZZ(265509));
					}
					// 1.0 with a Differential buffer is an error, while a CMOS mode at 1.0 on a
					// non-CMOS-only input only raises the warning below.
					if (Frequency_Double == 1.0 && Buffer_Mode == Si538xInputBufferMode.Differential)
					{
						designCheckResult.Add_Error(PlanCalc.INCALG, XDF.ZZ(265598));
					}
					if (Buffer_Mode == Si538xInputBufferMode.None && !ignore_incomplete_data_entry)
					{
						designCheckResult.Add_Error(PlanCalc.INCALG, Name + XDF.ZZ(265669));
					}
					if (Buffer_Mode != Si538xInputBufferMode.None && !ignore_incomplete_data_entry && !Supports_Buffer_Mode(Buffer_Mode))
					{
						_ = designCheckResult.Add_Error(PlanCalc.INCALG, Name + XDF.ZZ(265740) + Buffer_Mode_Label + XDF.ZZ(265781));
					}
					// The same limit value is formatted into the error text.
					RationalFraction gapped_clock_max = RationalFraction.OA(10000000.0);
					if (Gapped_Clock && RationalFraction.WA(Frequency, gapped_clock_max))
					{
						_ = designCheckResult.Add_Error(PlanCalc.SubDesign, Name + XDF.ZZ(265838) + gapped_clock_max.ToFreqString() + XDF.ZZ(265899));
					}
					if (Buffer_Mode == Si538xInputBufferMode.Pulsed_CMOS && Supports_Buffer_Mode(Si538xInputBufferMode.Pulsed_CMOS))
					{
						// The warning detail depends on whether the part supports 1 Hz input.
						string str = (base.Design.Meta.Supports_1Hz_Input ? XDF.ZZ(265920) : XDF.ZZ(12769));
						designCheckResult.Add_Warning(PlanCalc.INCALG, XDF.ZZ(265971), str);
					}
					if (Is_Buffer_Mode_CMOS && Frequency_Double == 1.0 && !Is_CMOS_Only)
					{
						_ = designCheckResult.Add_Warning(PlanCalc.INCALG, XDF.ZZ(266813));
					}
				}
			}
			return designCheckResult;
		}

		public void Write(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xEasyDUT edut)
		{
			// Si5341 parts and the ZDB input are written as Differential regardless of
			// Buffer_Mode.
			edut.Set_Input_Clock_State(base.Index, (base.Mode == ClockConfigMode.Disabled) ? Com.ValmeRix.Timing.Device.Si538x.IO.Si538xEasyDUT.InputClockState.Unused : Com.ValmeRix.Timing.Device.Si538x.IO.Si538xEasyDUT.InputClockState.Enabled);
			if (base.Design.Arch_ID == Si538xArchID.Si5341)
			{
				edut.Set_Input_Buffer_Mode(base.Index, Si538xInputBufferMode.Differential);
			}
			else
			{
				edut.Set_Input_Buffer_Mode(base.Index, Is_Assigned_To_ZDB ? Si538xInputBufferMode.Differential : Buffer_Mode);
			}
			// Hysteresis select is written only for HS_Buffer inputs 0 to 3 from revision D: 1 for
			// Standard, Non_Standard and Pulsed CMOS, and for Differential 2 or 1 depending on
			// RationalFraction.WA against 1,000,000; other modes throw NotSupportedException.
			if (base.Mode == ClockConfigMode.HS_Buffer && base.Index <= 3 && base.Design.Device_Revision_For_Write >= Si538xDeviceRevision.D)
			{
				int REFCLK_HYS_SEL = Buffer_Mode switch
				{
					Si538xInputBufferMode.Non_Standard_CMOS => 1, 
					Si538xInputBufferMode.Standard_CMOS => 1, 
					Si538xInputBufferMode.Pulsed_CMOS => 1, 
					Si538xInputBufferMode.Differential => RationalFraction.WA(Frequency, 1000000.0) ? 2 : 1, 
					_ => throw new NotSupportedException(), 
				};
				edut.Set_REFCLK_HYS_SEL(base.Index, (byte)REFCLK_HYS_SEL);
			}
			// Skipped without a plan; the LOS enable is always false on Si5341.
			if (base.Design.Plan != null)
			{
				edut.Set_Input_Other(base.Index, base.Mode != ClockConfigMode.Disabled, base.Design.Plan.P[base.Index], base.Design.Arch_ID != Si538xArchID.Si5341 && base.Design.Config.Monitor.LOS.Clocks[base.Index].Enable);
			}
		}

		public override FrequencyRangeList Frequency_Ranges()
		{
			// Steps below edit the first and last range in place, so they expect a non-empty list;
			// fixed frequencies replace the ranges entirely and skip all later narrowing.
			FrequencyRangeList rangeDoubleList = base.Frequency_Ranges();
			if (base.Design == null)
			{
				return rangeDoubleList;
			}
			if (Fixed_Frequencies.Any())
			{
				return FrequencyRangeList.GZ(Fixed_Frequencies);
			}
			// For ZDB on Si5345 the minimum comes from the multi-N solver's Fpfd_Min_With_ZDB
			// through KZ; if creating or casting the solver throws, the exception is swallowed and
			// the ranges stay as they were.
			if (base.Design.Meta.Is_ZDB_Enabled && base.Design.Arch_ID == Si538xArchID.Si5345)
			{
				try
				{
					Si538xMultiNFreqPlanSolver si538xMultiNFreqPlanSolver = (Si538xMultiNFreqPlanSolver)Si538xFreqPlanSolver.Create_Solver(base.Design);
					rangeDoubleList = rangeDoubleList.KZ((double)RationalFraction.GA(si538xMultiNFreqPlanSolver.Fpfd_Min_With_ZDB));
				}
				catch
				{
				}
			}
			// A leading range starting at 1.0 is dropped when the part lacks 1 Hz support, so the
			// minimum edits below act on the next range.
			if (!base.Design.Meta.Supports_1Hz_Input && rangeDoubleList.First().Min == 1.0)
			{
				rangeDoubleList.RemoveAt(0);
			}
			// Upper limit becomes 2,048,000 for Si5348 inputs 3 and above, otherwise 250,000,000
			// for any CMOS mode.
			if (base.Design.Arch_ID == Si538xArchID.Si5348 && base.Index >= 3)
			{
				rangeDoubleList.Last().Max = 2048000.0;
			}
			else if (Is_Buffer_Mode_CMOS)
			{
				rangeDoubleList.Last().Max = 250000000.0;
			}
			// The advanced wireless minimum takes precedence. Otherwise a Si5381 input on PLL 1,
			// outside the Si5349 variant, gets 10,000,000 with Cal_BW inner-loop calibration and
			// 7,680,000 without it.
			if (base.Design.Meta.Enable_Advanced_Wireless)
			{
				rangeDoubleList.First().Min = base.Design.Meta.Advanced_Wireless_Fin_Min;
			}
			else if (base.Design.Arch_ID == Si538xArchID.Si5381 && Is_Assigned_To_PLL(1) && base.Design.Variant_ID != Si538xVariantID.Si5349)
			{
				rangeDoubleList.First().Min = ((base.Design.Meta.Inner_Loop_Cal == Si538xInnerLoopCal.Cal_BW) ? 10000000 : 7680000);
			}
			return rangeDoubleList;
		}

		/// <summary>
		/// When the revision changes to one below R_D_Prime, a Standard_CMOS or Non_Standard_CMOS
		/// mode on a non-CMOS-only input is reset to None, which Check then reports as a missing
		/// mode.
		/// </summary>
		private void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!(e.PropertyName == SingleDeviceDesign.Device_Revision_Key) || base.Design.Device_Revision_For_Write >= Si538xDeviceRevision.R_D_Prime)
			{
				return;
			}
			if (Buffer_Mode != Si538xInputBufferMode.Standard_CMOS && Buffer_Mode != Si538xInputBufferMode.Non_Standard_CMOS)
			{
				return;
			}
			if (!Is_CMOS_Only)
			{
				Buffer_Mode = Si538xInputBufferMode.None;
			}
		}

		protected internal override void Post_Deserialize(Si538xDesign design, int index)
		{
			// After the base step, the name is taken from the part's input list, a stored None
			// becomes Differential on non-CMOS-only inputs, and Helper and the event subscription
			// are rebuilt.
			base.Post_Deserialize(design, index);
			Name = design.Part.Inputs[index].Name;
			if (Buffer_Mode == Si538xInputBufferMode.None && !Is_CMOS_Only)
			{
				Buffer_Mode = Si538xInputBufferMode.Differential;
			}
			Helper = new ERF(this);
			base.Design.PropertyChanged += Design_PropertyChanged;
		}

		public override void OnPropertyChanged(string property)
		{
			base.OnPropertyChanged(property);
			// On Si5348, inputs 3 and 4 share one user frequency: a change to either is copied to
			// the other.
			if (base.Design != null && property == ClockFrequency.Frequency_User_Key && base.Design.Arch_ID == Si538xArchID.Si5348)
			{
				if (base.Index == 3)
				{
					base.Design.Config.Inputs[4].Frequency_User = Frequency_User;
				}
				else if (base.Index == 4)
				{
					base.Design.Config.Inputs[3].Frequency_User = Frequency_User;
				}
			}
		}

		protected override void Name_Changed(string new_name)
		{
			// That one name sets a fixed Suffix instead of going through the base handling.
			if (new_name == XDF.ZZ(131436))
			{
				base.Suffix = XDF.ZZ(267463);
			}
			else
			{
				base.Name_Changed(new_name);
			}
		}

		Si538xDesign ISi538xDesignComponent.Design => base.Design;

		public Si538xInputPortID Input_Port_ID => Port_ID;
		public bool Uses_Gapped_Clock => Gapped_Clock;
		public double Freq_Setting_Frequency => Frequency_Double;

		/// <summary>
		/// The input the clock is on, by kind (Si5348 monitors IN0 to IN3).
		/// </summary>
		public new Si538xClockInputConfigType Type
		{
			get
			{
				// Ports beyond IN3 give None.
				switch (Port_ID)
				{
					case Si538xInputPortID.IN0: return Si538xClockInputConfigType.IN0a;
					case Si538xInputPortID.IN1: return Si538xClockInputConfigType.IN1a;
					case Si538xInputPortID.IN2: return Si538xClockInputConfigType.IN2a;
					case Si538xInputPortID.IN3: return Si538xClockInputConfigType.IN3a;
					default: return Si538xClockInputConfigType.None;
				}
			}
		}

		/// <summary>
		/// Whether the input is in the frequency plan other than as the ZDB feedback.
		/// </summary>
		public bool Included_As_Non_ZDB_In_Freq_Plan() => Include_In_Freq_Plan && !Is_Assigned_To_ZDB;

		/// <summary>
		/// Whether the input's OOF monitor is on, precise or fast.
		/// </summary>
		public bool Using_OOF => Supports_OOF && OOF != null && (OOF.Precision_OOF_Enable || OOF.Fast_OOF_Enable);
	}
}
