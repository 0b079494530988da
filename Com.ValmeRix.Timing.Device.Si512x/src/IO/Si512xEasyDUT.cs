/*
 * Exposes the Si512x clock device's register fields as typed setters, turning frequencies, divider
 * ratios, pad choices and loop settings into field codes written through the base class's Set and
 * Set_Bit. Several methods first check base.Part_ID and throw before writing anything if the
 * chosen part does not support the feature. Some fields are written by more than one method:
 * PLL_CTRL_SEL is cleared by Set_Freq_Select_Mode on parts other than Si5340_D and set by
 * Set_SS_Mode, and XTAL_GAIN_CFG is zeroed by Set_Input_State and set by Set_Input_Crystal_Freq.
 * Because of this, the order of calls decides the final register image. Profile-specific methods
 * pick the _1 or _2 copy of a field from a bool flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Misc;
namespace Com.ValmeRix.Timing.Device.Si512x.IO
{
	/// <summary>
	/// Offline device model for the Si512x family, built on the register map that
	/// Si512xGlobals.Reg_Map returns for the part. A method that throws on a check does so before
	/// any Set call, so the register image is left untouched.
	/// </summary>
	public class Si512xEasyDUT : CommonOfflineDUT1<Si512xRegmapRevision, Si512xField, Si512xDieRevision, StandardRegmapSetting, StandardRegmapRegister>
	{
		public enum InputClockState
		{
			Crystal,
			Clock,
			Unused
		}

		public enum OutputClockState
		{
			Enabled,
			Disabled,
			Unused
		}

		/// <summary>
		/// Declared order matches the codes 0 to 3 that Set_Drive_Strength writes.
		/// </summary>
		public enum DriveStrength
		{
			x1,
			x1_5,
			x2,
			x3
		}

		public enum MuxSelection
		{
			Ref,
			CLK1A,
			CLK2A,
			CLK1B,
			Fin,
			Fvco
		}

		public enum Mux
		{
			VCO_CLKIN,
			Pad2,
			Pad3,
			Pad9
		}

		public enum Pad
		{
			Pad2,
			Pad3,
			Pad9
		}

		/// <summary>
		/// Off, On and From_Pin_Input become SS_SEL codes 1, 0, and 2 or 3 in Set_SS_Mode.
		/// </summary>
		public enum FunctionMode
		{
			Off,
			On,
			From_Pin_Input
		}

		/// <summary>
		/// Set_SS_Mode writes code 0 for both None and Plus_Minus_25, so the two cannot be told
		/// apart afterwards from SS_PERCENT_CFG.
		/// </summary>
		public enum SpreadSpectrumPercentage
		{
			None,
			Plus_Minus_25,
			Plus_Minus_5,
			Plus_Minus_1,
			Minus_5
		}

		public enum PinMode
		{
			Input,
			Output
		}

		public enum PadInversion
		{
			Low,
			High
		}

		public enum PadPullMode
		{
			Up,
			Down,
			Disabled
		}

		public enum PfdBandwidth
		{
			Low,
			Mid,
			High,
			SSON
		}

		/// <summary>
		/// Loop settings per bandwidth: list entry 0 holds the _1 fields and entry 1 the _2 fields,
		/// with identical values in both. For example, Mid gives CP_CUR_SEL 83, LPF_CAP_SEL 15 and
		/// LPF_RES_SEL 7. Set_Pfd_Bandwidth writes entry 1 only on parts other than Si5340_D.
		/// </summary>
		private Dictionary<Si512xEasyDUT.PfdBandwidth, List<Dictionary<Si512xField, byte>>> pfdBandwidthSettings = new Dictionary<Si512xEasyDUT.PfdBandwidth, List<Dictionary<Si512xField, byte>>> {
			{
				Si512xEasyDUT.PfdBandwidth.Low,
				new List<Dictionary<Si512xField, byte>> {
					new Dictionary<Si512xField, byte> {
						{
							Si512xField.CP_CUR_SEL_1,
							7
						},
						{
							Si512xField.LPF_CAP_SEL_1,
							2
						},
						{
							Si512xField.LPF_RES_SEL_1,
							1
						}
					},
					new Dictionary<Si512xField, byte> {
						{
							Si512xField.CP_CUR_SEL_2,
							7
						},
						{
							Si512xField.LPF_CAP_SEL_2,
							2
						},
						{
							Si512xField.LPF_RES_SEL_2,
							1
						}
					}
				}
			},
			{
				Si512xEasyDUT.PfdBandwidth.Mid,
				new List<Dictionary<Si512xField, byte>> {
					new Dictionary<Si512xField, byte> {
						{
							Si512xField.CP_CUR_SEL_1,
							83
						},
						{
							Si512xField.LPF_CAP_SEL_1,
							15
						},
						{
							Si512xField.LPF_RES_SEL_1,
							7
						}
					},
					new Dictionary<Si512xField, byte> {
						{
							Si512xField.CP_CUR_SEL_2,
							83
						},
						{
							Si512xField.LPF_CAP_SEL_2,
							15
						},
						{
							Si512xField.LPF_RES_SEL_2,
							7
						}
					}
				}
			},
			{
				Si512xEasyDUT.PfdBandwidth.High,
				new List<Dictionary<Si512xField, byte>> {
					new Dictionary<Si512xField, byte> {
						{
							Si512xField.CP_CUR_SEL_1,
							31
						},
						{
							Si512xField.LPF_CAP_SEL_1,
							1
						},
						{
							Si512xField.LPF_RES_SEL_1,
							6
						}
					},
					new Dictionary<Si512xField, byte> {
						{
							Si512xField.CP_CUR_SEL_2,
							31
						},
						{
							Si512xField.LPF_CAP_SEL_2,
							1
						},
						{
							Si512xField.LPF_RES_SEL_2,
							6
						}
					}
				}
			},
			{
				Si512xEasyDUT.PfdBandwidth.SSON,
				new List<Dictionary<Si512xField, byte>> {
					new Dictionary<Si512xField, byte> {
						{
							Si512xField.CP_CUR_SEL_1,
							16
						},
						{
							Si512xField.LPF_CAP_SEL_1,
							15
						},
						{
							Si512xField.LPF_RES_SEL_1,
							2
						}
					},
					new Dictionary<Si512xField, byte> {
						{
							Si512xField.CP_CUR_SEL_2,
							16
						},
						{
							Si512xField.LPF_CAP_SEL_2,
							15
						},
						{
							Si512xField.LPF_RES_SEL_2,
							2
						}
					}
				}
			}
		};

		/// <summary>
		/// Every constructor hands the base the register map chosen by part_id; the other overloads
		/// add an explicit die revision or an existing Si512xDUT.
		/// </summary>
		public Si512xEasyDUT(PartID part_id) : base(part_id, Si512xGlobals.Reg_Map(part_id))
		{
		}

		public Si512xEasyDUT(PartID part_id, Si512xDieRevision rev) : base(part_id, rev, Si512xGlobals.Reg_Map(part_id))
		{
		}

		public Si512xEasyDUT(PartID part_id, Si512xDUT dut) : base(part_id, dut, Si512xGlobals.Reg_Map(part_id))
		{
		}

		/// <summary>
		/// Fixed at A0 whatever the part.
		/// </summary>
		protected override Si512xDieRevision Default_Die_Revision
		{
			get
			{
				return Si512xDieRevision.A0;
			}
		}

		/// <summary>
		/// CMODE is true only for Clock, so Crystal and Unused both leave it false. A clock input
		/// also forces XTAL_GAIN_CFG to 0. A later Set_Input_Crystal_Freq call overwrites that
		/// zero.
		/// </summary>
		public void Set_Input_State(Si512xEasyDUT.InputClockState state)
		{
			bool flag = state == Si512xEasyDUT.InputClockState.Clock;
			base.Set(Si512xField.CMODE, flag);
			if (flag)
			{
				base.Set(Si512xField.XTAL_GAIN_CFG, checked((ulong)0L));
			}
		}

		/// <summary>
		/// Sorts the crystal frequency into one of five bands with edges at 0, 9, 15, 28, 34 and 48
		/// MHz, and writes gain codes 1, 2, 5, 7 or 12 in that order. For example, 25 MHz falls in
		/// the 15–28 MHz band and writes 5. A frequency outside every band throws ArgumentException
		/// without writing.
		/// </summary>
		public void Set_Input_Crystal_Freq(RationalFraction frequency)
		{
			bool flag = RationalFraction.FA(frequency, 0.0) && RationalFraction.WA(frequency, 9000000.0);
			if (flag)
			{
				base.Set(Si512xField.XTAL_GAIN_CFG, checked((ulong)1L));
			}
			else
			{
				bool flag2 = RationalFraction.AA(frequency, 9000000.0) && RationalFraction.WA(frequency, 15000000.0);
				if (flag2)
				{
					base.Set(Si512xField.XTAL_GAIN_CFG, checked((ulong)2L));
				}
				else
				{
					bool flag3 = RationalFraction.AA(frequency, 15000000.0) && RationalFraction.WA(frequency, 28000000.0);
					if (flag3)
					{
						base.Set(Si512xField.XTAL_GAIN_CFG, checked((ulong)5L));
					}
					else
					{
						bool flag4 = RationalFraction.AA(frequency, 28000000.0) && RationalFraction.WA(frequency, 34000000.0);
						if (flag4)
						{
							base.Set(Si512xField.XTAL_GAIN_CFG, checked((ulong)7L));
						}
						else
						{
							bool flag5 = RationalFraction.AA(frequency, 34000000.0) && RationalFraction.ZA(frequency, 48000000.0);
							if (!flag5)
							{
								// Reached only when all five band tests have failed.
								throw new ArgumentException(AntiDebugging.StringDecoder.GetString(9770));
							}
							base.Set(Si512xField.XTAL_GAIN_CFG, checked((ulong)12L));
						}
					}
				}
			}
		}

		/// <summary>
		/// PUPD_EN is on unless pull_mode is Disabled, and PUPD_SEL is true only for Up, so Down
		/// gives enable true with select false. INV_PAD_2 is true when pad_inversion is Low.
		/// </summary>
		public void Set_Pad2_Attributes(Si512xEasyDUT.PadPullMode pull_mode, Si512xEasyDUT.PadInversion pad_inversion)
		{
			base.Set(Si512xField.PUPD_EN_PAD_2, pull_mode != Si512xEasyDUT.PadPullMode.Disabled);
			base.Set(Si512xField.PUPD_SEL_PAD_2, pull_mode == Si512xEasyDUT.PadPullMode.Up);
			base.Set(Si512xField.INV_PAD_2, pad_inversion == Si512xEasyDUT.PadInversion.Low);
		}

		/// <summary>
		/// Only pads 2 and 9 have an input-enable field here. IE is true for Input and false for
		/// Output, and any other pad number throws InvalidOperationException.
		/// </summary>
		public void Set_Pad_IO_Mode(int pad_number, Si512xEasyDUT.PinMode mode)
		{
			bool flag = pad_number == 2;
			if (flag)
			{
				base.Set(Si512xField.IE_PAD_2, mode == Si512xEasyDUT.PinMode.Input);
			}
			else
			{
				bool flag2 = pad_number == 9;
				if (!flag2)
				{
					throw new InvalidOperationException(AntiDebugging.StringDecoder.GetString(9902));
				}
				base.Set(Si512xField.IE_PAD_9, mode == Si512xEasyDUT.PinMode.Input);
			}
		}

		/// <summary>
		/// FREQ_SEL becomes 2 for pad 2, 3 for pad 9, and 0 for the default or any other number.
		/// </summary>
		public void Set_Freq_Select_Mode(int input_pad_Number = 0)
		{
			int num = 0;
			bool flag = input_pad_Number == 2;
			if (flag)
			{
				num = 2;
			}
			else
			{
				bool flag2 = input_pad_Number == 9;
				if (flag2)
				{
					num = 3;
				}
			}
			base.Set(Si512xField.FREQ_SEL, checked((ulong)num));
			// On parts other than Si5340_D this also clears PLL_CTRL_SEL and M_DIV_EN. That undoes
			// the PLL_CTRL_SEL value a prior Set_SS_Mode(From_Pin_Input) wrote, so call this
			// first.
			bool flag3 = base.Part_ID == PartID.Si5340_D;
			if (!flag3)
			{
				base.Set(Si512xField.PLL_CTRL_SEL, checked((ulong)0L));
				base.Set(Si512xField.M_DIV_EN, checked((ulong)0L));
			}
		}

		/// <summary>
		/// Both checks run before any write. Si5340_D is rejected outright, and From_Pin_Input
		/// needs a non-zero pad number.
		/// </summary>
		public void Set_SS_Mode(Si512xEasyDUT.FunctionMode mode, int input_pad_number = 0, Si512xEasyDUT.SpreadSpectrumPercentage ss_percentage = Si512xEasyDUT.SpreadSpectrumPercentage.None)
		{
			bool flag = base.Part_ID == PartID.Si5340_D;
			if (flag)
			{
				throw new InvalidOperationException(AntiDebugging.StringDecoder.GetString(9953));
			}
			bool flag2 = mode == Si512xEasyDUT.FunctionMode.From_Pin_Input && input_pad_number == 0;
			if (flag2)
			{
				throw new ArgumentException(AntiDebugging.StringDecoder.GetString(10050));
			}
			int num = 0;
			Si512xEasyDUT.FunctionMode functionMode = mode;
			Si512xEasyDUT.FunctionMode functionMode2 = functionMode;
			// SS_SEL codes: Off becomes 1 and On becomes 0. From_Pin_Input becomes 2 for pad 2, 3
			// for pad 9 and 0 for any other pad, and it alone sets PLL_CTRL_SEL to 1.
			if (functionMode2 != Si512xEasyDUT.FunctionMode.Off)
			{
				if (functionMode2 != Si512xEasyDUT.FunctionMode.On)
				{
					bool flag3 = input_pad_number == 2;
					if (flag3)
					{
						num = 2;
					}
					else
					{
						bool flag4 = input_pad_number == 9;
						if (flag4)
						{
							num = 3;
						}
					}
					base.Set(Si512xField.PLL_CTRL_SEL, checked((ulong)1L));
				}
				else
				{
					num = 0;
				}
			}
			else
			{
				num = 1;
			}
			int num2 = 0;
			Si512xEasyDUT.SpreadSpectrumPercentage spreadSpectrumPercentage = ss_percentage;
			Si512xEasyDUT.SpreadSpectrumPercentage spreadSpectrumPercentage2 = spreadSpectrumPercentage;
			// Percentage codes: None or Plus_Minus_25 becomes 0, Plus_Minus_5 becomes 1,
			// Plus_Minus_1 becomes 2 and Minus_5 becomes 3.
			if (spreadSpectrumPercentage2 != Si512xEasyDUT.SpreadSpectrumPercentage.None && spreadSpectrumPercentage2 != Si512xEasyDUT.SpreadSpectrumPercentage.Plus_Minus_25)
			{
				if (spreadSpectrumPercentage2 != Si512xEasyDUT.SpreadSpectrumPercentage.Plus_Minus_5)
				{
					if (spreadSpectrumPercentage2 != Si512xEasyDUT.SpreadSpectrumPercentage.Plus_Minus_1)
					{
						if (spreadSpectrumPercentage2 == Si512xEasyDUT.SpreadSpectrumPercentage.Minus_5)
						{
							num2 = 3;
						}
					}
					else
					{
						num2 = 2;
					}
				}
				else
				{
					num2 = 1;
				}
			}
			else
			{
				num2 = 0;
			}
			// Both codes are written together at the end, after the mode and percentage have been
			// decoded.
			base.Set(Si512xField.SS_SEL, checked((ulong)num));
			base.Set(Si512xField.SS_PERCENT_CFG, checked((ulong)num2));
		}

		/// <summary>
		/// The divider values are written as given, with no range check. The bool picks which copy
		/// of M_DIV_CFG and N_DIV_CFG receives them.
		/// </summary>
		public void Set_Pll_Dividers(uint input_divider, uint vco_divider, bool is_profile1)
		{
			bool flag = !is_profile1;
			if (flag)
			{
				base.Set(Si512xField.M_DIV_CFG_1, (ulong)input_divider);
				base.Set(Si512xField.N_DIV_CFG_1, (ulong)vco_divider);
			}
			else
			{
				base.Set(Si512xField.M_DIV_CFG_2, (ulong)input_divider);
				base.Set(Si512xField.N_DIV_CFG_2, (ulong)vco_divider);
			}
			// N_DIV_SEL has no _1/_2 copy, so the last call sets it for both profiles. It is 1 for
			// vco_divider 2 through 16 and 0 otherwise, including 0, 1 and anything above 16.
			bool flag2 = vco_divider > 1u && vco_divider <= 16u;
			if (flag2)
			{
				base.Set(Si512xField.N_DIV_SEL, checked((ulong)1L));
			}
			else
			{
				base.Set(Si512xField.N_DIV_SEL, checked((ulong)0L));
			}
		}

		/// <summary>
		/// Sorts the VCO frequency into eight bands with edges at 80, 110, 170, 210, 230, 280, 315,
		/// 345 and 380 MHz, giving a band index from 0 to 7. Out-of-band values throw
		/// ArgumentException before KVCO_CFG is touched.
		/// </summary>
		public void Set_Vco(RationalFraction frequency)
		{
			int num;
			bool flag = RationalFraction.AA(frequency, 80000000.0) && RationalFraction.WA(frequency, 110000000.0);
			if (flag)
			{
				num = 0;
			}
			else
			{
				bool flag2 = RationalFraction.AA(frequency, 110000000.0) && RationalFraction.WA(frequency, 170000000.0);
				if (flag2)
				{
					num = 1;
				}
				else
				{
					bool flag3 = RationalFraction.AA(frequency, 170000000.0) && RationalFraction.WA(frequency, 210000000.0);
					if (flag3)
					{
						num = 2;
					}
					else
					{
						bool flag4 = RationalFraction.AA(frequency, 210000000.0) && RationalFraction.WA(frequency, 230000000.0);
						if (flag4)
						{
							num = 3;
						}
						else
						{
							bool flag5 = RationalFraction.AA(frequency, 230000000.0) && RationalFraction.WA(frequency, 280000000.0);
							if (flag5)
							{
								num = 4;
							}
							else
							{
								bool flag6 = RationalFraction.AA(frequency, 280000000.0) && RationalFraction.WA(frequency, 315000000.0);
								if (flag6)
								{
									num = 5;
								}
								else
								{
									bool flag7 = RationalFraction.AA(frequency, 315000000.0) && RationalFraction.WA(frequency, 345000000.0);
									if (flag7)
									{
										num = 6;
									}
									else
									{
										bool flag8 = RationalFraction.AA(frequency, 345000000.0) && RationalFraction.ZA(frequency, 380000000.0);
										if (!flag8)
										{
											throw new ArgumentException(AntiDebugging.StringDecoder.GetString(10175));
										}
										num = 7;
									}
								}
							}
						}
					}
				}
			}
			// The BitArray is built from a one-element int array, so index 0 is the least
			// significant bit of num.
			BitArray bitArray = new BitArray(new int[] { num });
			// Bits 0–2 of num go to positions 1–3 of KVCO_CFG, and position 0 is written as 0. For
			// example, 250 MHz gives band 4, binary 100, so only position 3 receives a 1.
			base.Set_Bit(Si512xField.KVCO_CFG, 1, bitArray[0]);
			base.Set_Bit(Si512xField.KVCO_CFG, 2, bitArray[1]);
			base.Set_Bit(Si512xField.KVCO_CFG, 3, bitArray[2]);
			base.Set_Bit(Si512xField.KVCO_CFG, 0, 0);
		}

		/// <summary>
		/// Returns the figure for the VCO band: 92, 195.5, 226, 280, 314, 359 or 370, from the
		/// lowest band to the highest. It covers the band edges 80 through 345 MHz, and anything
		/// else throws ArgumentException.
		/// </summary>
		public RationalFraction Get_Kvco_Value(RationalFraction frequency)
		{
			bool flag = RationalFraction.AA(frequency, 80000000.0) && RationalFraction.WA(frequency, 110000000.0);
			RationalFraction result;
			if (flag)
			{
				result = RationalFraction.OA(92);
			}
			else
			{
				bool flag2 = RationalFraction.AA(frequency, 110000000.0) && RationalFraction.WA(frequency, 170000000.0);
				if (flag2)
				{
					result = RationalFraction.OA(195.5);
				}
				else
				{
					bool flag3 = RationalFraction.AA(frequency, 170000000.0) && RationalFraction.WA(frequency, 210000000.0);
					if (flag3)
					{
						result = RationalFraction.OA(226);
					}
					else
					{
						bool flag4 = RationalFraction.AA(frequency, 210000000.0) && RationalFraction.WA(frequency, 230000000.0);
						if (flag4)
						{
							result = RationalFraction.OA(280);
						}
						else
						{
							bool flag5 = RationalFraction.AA(frequency, 230000000.0) && RationalFraction.WA(frequency, 280000000.0);
							if (flag5)
							{
								result = RationalFraction.OA(314);
							}
							else
							{
								bool flag6 = RationalFraction.AA(frequency, 280000000.0) && RationalFraction.WA(frequency, 315000000.0);
								if (flag6)
								{
									result = RationalFraction.OA(359);
								}
								else
								{
									bool flag7 = RationalFraction.AA(frequency, 315000000.0) && RationalFraction.WA(frequency, 345000000.0);
									if (!flag7)
									{
										throw new ArgumentException(AntiDebugging.StringDecoder.GetString(10175));
									}
									result = RationalFraction.OA(370);
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A false is_profile1 selects CP_CTR_CFG_1 and true selects CP_CTR_CFG_2. The two low bits
		/// are written as 0 before the whole field is written.
		/// </summary>
		public void Set_CP_CUR(RationalFraction current, bool is_profile1)
		{
			Si512xField regName = (!is_profile1) ? Si512xField.CP_CTR_CFG_1 : Si512xField.CP_CTR_CFG_2;
			base.Set_Bit(regName, 0, 0);
			base.Set_Bit(regName, 1, 0);
			// The current is combined with the constants 5E-07 and 1.25E-07, then with 4, to get a
			// step count.
			RationalFraction num = RationalFraction.HZ(RationalFraction.PZ(current, RationalFraction.OA(5E-07)), RationalFraction.OA(1.25E-07));
			int val = 4;
			// Multiplying by 4 keeps the two low bits of the written value at zero, in line with
			// the two bits cleared above.
			base.Set(regName, checked((ulong)((long)(RationalFraction.GA(RationalFraction.UZ(RationalFraction.OA(val), num)) * 4u))));
		}

		/// <summary>
		/// Tries all 16 combinations of four capacitor bits and keeps the best one, tracked in
		/// rationalFraction (null until the first candidate) and bestSetting.
		/// </summary>
		public void Set_PLL_Cap(RationalFraction capacitance, bool is_profile1)
		{
			Si512xField regName = (!is_profile1) ? Si512xField.FB_CAP_CFG_1 : Si512xField.FB_CAP_CFG_2;
			RationalFraction castField = RationalFraction.MZ(capacitance, RationalFraction.OA(Math.Pow(10.0, 12.0)));
			RationalFraction rationalFraction = null;
			int bestSetting = 0;
			for (int i = 0; i < 2; i++)
			{
				for (int j = 0; j < 2; j++)
				{
					for (int k = 0; k < 2; k++)
					{
						for (int m = 0; m < 2; m++)
						{
							// Each candidate is m*20 + k*10 + j*5 + 2.5*i + 1.6 compared with the
							// scaled capacitance. For example, i=1, j=1, k=0, m=0 gives 9.1.
							RationalFraction rationalFraction2 = RationalFraction.BA(RationalFraction.PZ(RationalFraction.OA((double)(m * 20 + k * 10 + j * 5) + 2.5 * (double)i + 1.6), castField));
							bool flag = RationalFraction.KA(rationalFraction, null) || RationalFraction.WA(rationalFraction2, rationalFraction);
							if (flag)
							{
								// The setting packs i as bit 0, j as bit 1, k as bit 2 and m as
								// bit 3. The 9.1 combination above is setting 3, and m=1 alone is
								// setting 8.
								bestSetting = m * 8 + k * 4 + j * 2 + i;
								rationalFraction = rationalFraction2;
							}
						}
					}
				}
			}
			base.Set(regName, checked((ulong)bestSetting));
		}

		/// <summary>
		/// A ratio of 1 is refused. Any other non-zero ratio is stored minus one, so 4 writes
		/// REF_DIV_SEL 3 and sets REF_DIV_EN. A value of 0 writes 0 and leaves the divider
		/// disabled.
		/// </summary>
		public void Set_Ref_Out_Divider(uint value)
		{
			bool flag = value == 1u;
			if (flag)
			{
				throw new ArgumentException(AntiDebugging.StringDecoder.GetString(10266));
			}
			bool flag2 = value != 0u;
			if (flag2)
			{
				value -= 1u;
			}
			bool flag3 = value < 0u;
			if (flag3)
			{
				throw new ArgumentException(AntiDebugging.StringDecoder.GetString(10337));
			}
			base.Set(Si512xField.REF_DIV_SEL, checked((ulong)((long)value)));
			base.Set(Si512xField.REF_DIV_EN, value != 0u);
		}

		/// <summary>
		/// Only Si5340_D takes this chain of three dividers. Each stage is range-checked before any
		/// write: 2–32, 1–2047 and 1–8.
		/// </summary>
		public void Set_Ref_Out_Long_Divider(uint divider_1, uint divider_2, uint divider_3)
		{
			bool flag = base.Part_ID != PartID.Si5340_D;
			if (flag)
			{
				throw new InvalidOperationException(AntiDebugging.StringDecoder.GetString(10394));
			}
			bool flag2 = divider_1 < 2u || divider_1 > 32u;
			if (flag2)
			{
				throw new ArgumentOutOfRangeException(AntiDebugging.StringDecoder.GetString(10463));
			}
			bool flag3 = divider_2 < 1u || divider_2 > 2047u;
			if (flag3)
			{
				throw new ArgumentOutOfRangeException(AntiDebugging.StringDecoder.GetString(10590));
			}
			bool flag4 = divider_3 < 1u || divider_3 > 8u;
			if (flag4)
			{
				throw new ArgumentOutOfRangeException(AntiDebugging.StringDecoder.GetString(10722));
			}
			// Each stage stores its ratio minus one. The first stage's bypass is always cleared,
			// and the other two are bypassed when their ratio is 1. For example, (32, 1, 8) writes
			// DIV_32_CFG 31, DIV_2048_BP 1 with CFG 0, and DIV_8_BP 0 with CFG 7.
			base.Set(Si512xField.DIV_32_CFG, checked((ulong)((long)(divider_1 - 1u))));
			base.Set(Si512xField.DIV_32_BP, checked((ulong)0L));
			base.Set(Si512xField.DIV_2048_BP, (divider_2 != 1u) ? 0ul : 1ul);
			base.Set(Si512xField.DIV_2048_CFG, checked((ulong)((long)(divider_2 - 1u))));
			base.Set(Si512xField.DIV_8_BP, (divider_3 != 1u) ? 0ul : 1ul);
			base.Set(Si512xField.DIV_8_CFG, checked((ulong)((long)(divider_3 - 1u))));
			base.Set(Si512xField.OUT_32K_DIV_EN, checked((ulong)1L));
		}

		/// <summary>
		/// Same encoding as Set_Ref_Out_Divider: 1 throws, other non-zero ratios are stored minus
		/// one and 0 stays 0. There is no separate enable field here.
		/// </summary>
		public void Set_Sel_Out_Divider(uint value)
		{
			bool flag = value == 1u;
			if (flag)
			{
				throw new ArgumentException(AntiDebugging.StringDecoder.GetString(10847));
			}
			bool flag2 = value != 0u;
			if (flag2)
			{
				value -= 1u;
			}
			bool flag3 = value < 0u;
			if (flag3)
			{
				throw new ArgumentException(AntiDebugging.StringDecoder.GetString(10337));
			}
			base.Set(Si512xField.OUT_DIV_SEL, checked((ulong)((long)value)));
		}

		/// <summary>
		/// Rejected on Si5340_A and Si5340_C. Otherwise a ratio of 1 throws, and other values are
		/// stored minus one, with 0 kept as 0.
		/// </summary>
		public void Set_IO_Divider(uint value)
		{
			bool flag = base.Part_ID == PartID.Si5340_A || base.Part_ID == PartID.Si5340_C;
			if (flag)
			{
				throw new InvalidOperationException(AntiDebugging.StringDecoder.GetString(10918));
			}
			bool flag2 = value == 1u;
			if (flag2)
			{
				throw new ArgumentException(AntiDebugging.StringDecoder.GetString(11001));
			}
			bool flag3 = value != 0u;
			if (flag3)
			{
				value -= 1u;
			}
			bool flag4 = value < 0u;
			if (flag4)
			{
				value = 0u;
			}
			base.Set(Si512xField.IODIV_CFG, checked((ulong)((long)value)));
		}

		/// <summary>
		/// Each pad mux accepts exactly two sources and stores a single bit. Pad2 writes 1 for
		/// CLK2A (CLK1A gives 0), Pad3 writes 1 for CLK1A (CLK1B gives 0), and Pad9 writes 1 for
		/// CLK2A (Ref gives 0).
		/// </summary>
		public void Set_Mux(Si512xEasyDUT.Mux mux, Si512xEasyDUT.MuxSelection selection)
		{
			bool flag = mux == Si512xEasyDUT.Mux.Pad2;
			if (flag)
			{
				bool flag2 = selection != Si512xEasyDUT.MuxSelection.CLK1A && selection != Si512xEasyDUT.MuxSelection.CLK2A;
				if (flag2)
				{
					throw new ArgumentException(AntiDebugging.StringDecoder.GetString(11147));
				}
				base.Set(Si512xField.MUX_SEL_PAD_2, selection == Si512xEasyDUT.MuxSelection.CLK2A);
			}
			else
			{
				bool flag3 = mux == Si512xEasyDUT.Mux.Pad3;
				if (flag3)
				{
					// Pad3 routing is refused on Si5340_A and Si5340_C, the same parts
					// Set_Drive_Strength refuses for pad 3.
					bool flag4 = base.Part_ID == PartID.Si5340_A || base.Part_ID == PartID.Si5340_C;
					if (flag4)
					{
						throw new InvalidOperationException(AntiDebugging.StringDecoder.GetString(11228));
					}
					bool flag5 = selection != Si512xEasyDUT.MuxSelection.CLK1B && selection != Si512xEasyDUT.MuxSelection.CLK1A;
					if (flag5)
					{
						throw new ArgumentException(AntiDebugging.StringDecoder.GetString(11313));
					}
					base.Set(Si512xField.MUX_SEL_PAD_3, selection == Si512xEasyDUT.MuxSelection.CLK1A);
				}
				bool flag6 = mux == Si512xEasyDUT.Mux.Pad9;
				if (flag6)
				{
					bool flag7 = selection != Si512xEasyDUT.MuxSelection.Ref && selection != Si512xEasyDUT.MuxSelection.CLK2A;
					if (flag7)
					{
						throw new ArgumentException(AntiDebugging.StringDecoder.GetString(11394));
					}
					base.Set(Si512xField.MUX_SEL_PAD_9, selection == Si512xEasyDUT.MuxSelection.CLK2A);
					// Choosing Ref for pad 9 also turns on REF_OUT_EN, and choosing CLK2A turns it
					// off.
					base.Set(Si512xField.REF_OUT_EN, selection == Si512xEasyDUT.MuxSelection.Ref);
				}
			}
		}

		/// <summary>
		/// Raw form with no part or source checks. Any non-zero value is clamped to 1 before
		/// writing, and VCO_CLKIN here reaches MUX_SEL_MAIN.
		/// </summary>
		public void Set_Mux(Si512xEasyDUT.Mux mux, byte value)
		{
			bool flag = value > 0;
			if (flag)
			{
				value = 1;
			}
			bool flag2 = mux == Si512xEasyDUT.Mux.Pad2;
			if (flag2)
			{
				base.Set(Si512xField.MUX_SEL_PAD_2, checked((ulong)value));
			}
			else
			{
				bool flag3 = mux == Si512xEasyDUT.Mux.Pad3;
				if (flag3)
				{
					base.Set(Si512xField.MUX_SEL_PAD_3, checked((ulong)value));
				}
				bool flag4 = mux == Si512xEasyDUT.Mux.Pad9;
				if (flag4)
				{
					base.Set(Si512xField.MUX_SEL_PAD_9, checked((ulong)value));
				}
				bool flag5 = mux == Si512xEasyDUT.Mux.VCO_CLKIN;
				if (flag5)
				{
					base.Set(Si512xField.MUX_SEL_MAIN, checked((ulong)value));
				}
			}
		}

		/// <summary>
		/// SSON is refused on Si5340_D before anything is written. The _1 set from the table is
		/// always applied.
		/// </summary>
		public void Set_Pfd_Bandwidth(Si512xEasyDUT.PfdBandwidth bw)
		{
			bool flag = bw == Si512xEasyDUT.PfdBandwidth.SSON && base.Part_ID == PartID.Si5340_D;
			if (flag)
			{
				throw new InvalidOperationException(AntiDebugging.StringDecoder.GetString(11471));
			}
			IEnumerator<KeyValuePair<Si512xField, byte>> enumerator = this.pfdBandwidthSettings[bw][0].GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<Si512xField, byte> current = enumerator.Current;
					base.Set(current.Key, checked((ulong)current.Value));
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			// The _2 set is applied only on parts other than Si5340_D, so both profiles end up
			// with the same loop values.
			bool flag2 = base.Part_ID == PartID.Si5340_D;
			if (!flag2)
			{
				enumerator = this.pfdBandwidthSettings[bw][1].GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<Si512xField, byte> current = enumerator.Current;
						base.Set(current.Key, checked((ulong)current.Value));
					}
				}
				finally
				{
					if (enumerator != null)
					{
						enumerator.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Pad 3 is rejected on Si5340_A and Si5340_C. Codes 0–3 follow the enum order x1, x1_5,
		/// x2, x3.
		/// </summary>
		public void Set_Drive_Strength(int pad_number, Si512xEasyDUT.DriveStrength drive_strength)
		{
			bool flag = pad_number == 3 && (base.Part_ID == PartID.Si5340_A || base.Part_ID == PartID.Si5340_C);
			if (flag)
			{
				throw new ArgumentException(AntiDebugging.StringDecoder.GetString(11538));
			}
			byte b = 0;
			Si512xEasyDUT.DriveStrength driveStrength = drive_strength;
			Si512xEasyDUT.DriveStrength driveStrength2 = driveStrength;
			if (driveStrength2 != Si512xEasyDUT.DriveStrength.x1)
			{
				if (driveStrength2 != Si512xEasyDUT.DriveStrength.x1_5)
				{
					if (driveStrength2 != Si512xEasyDUT.DriveStrength.x2)
					{
						if (driveStrength2 == Si512xEasyDUT.DriveStrength.x3)
						{
							b = 3;
						}
					}
					else
					{
						b = 2;
					}
				}
				else
				{
					b = 1;
				}
			}
			else
			{
				b = 0;
			}
			// Pads 2 and 3 share DRV_STRENGTH_PAD_2_3, so setting either one changes both. Pad 9
			// has its own field, and any other pad number writes nothing and does not throw.
			bool flag2 = pad_number == 2 || pad_number == 3;
			if (flag2)
			{
				base.Set(Si512xField.DRV_STRENGTH_PAD_2_3, checked((ulong)b));
			}
			else
			{
				bool flag3 = pad_number == 9;
				if (flag3)
				{
					base.Set(Si512xField.DRV_STRENGTH_PAD_9, checked((ulong)b));
				}
			}
		}

		public void Debug(string format, params object[] args)
		{
			// Hands format and args on unchanged.
			AntiDebugging.DebugLog.BZ(format, args);
		}

		/// <summary>
		/// Returns A0 without looking at dut, matching Default_Die_Revision.
		/// </summary>
		protected override Si512xDieRevision Read_Die_Revision(IDUT dut)
		{
			return Si512xDieRevision.A0;
		}
	}
}
