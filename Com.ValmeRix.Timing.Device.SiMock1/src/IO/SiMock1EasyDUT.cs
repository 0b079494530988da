/*
 * Writes a SiMock1 configuration into an offline register image by setting named fields, building
 * each name from a prefix and an index (for example "N" + 2 + "_NUM"). The divider setters and the
 * short-named methods route through Set_Divider and the base Set, so a rational value becomes a
 * _NUM/_DEN pair. Output methods first map an output index to a driver index with Driver_Index and
 * then write that driver's fields. The die revision defaults to A0, or Read_Die_Revision derives
 * it from a device's DESIGN_COUNTER.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Device.SiMock1.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
	public class SiMock1EasyDUT : CommonOfflineDUT1<SiMock1RegmapRevision, SiMock1Field, SiMock1DieRevision, SiMock1RegmapSetting, SiMock1RegmapRegister>
	{
		/// <summary>
		/// ENABLED sets the input's REFCLK_EN bit and DISABLED clears it.
		/// </summary>
		internal enum InputClockState
		{
			ENABLED,
			DISABLED
		}

		internal enum OutputEnableMode
		{
			ENABLED,
			DISABLED,
			HIGH_IMPEDANCE
		}

		protected override SiMock1DieRevision Default_Die_Revision => SiMock1DieRevision.A0;

		public SiMock1EasyDUT(PartID part_id)
			: base(part_id, SiMock1Globals.Reg_Map)
		{
		}

		public SiMock1EasyDUT(PartID part_id, SiMock1DieRevision rev)
			: base(part_id, rev, SiMock1Globals.Reg_Map)
		{
		}

		public SiMock1EasyDUT(PartID part_id, SiMock1DUT dut)
			: base(part_id, dut, SiMock1Globals.Reg_Map)
		{
		}

		/// <summary>
		/// The index is checked to the range 0–3 before anything is written, and is then used as
		/// the bit position in REFCLK_EN.
		/// </summary>
		internal void Set_Input_Clock_Enable(int input_clock_index, InputClockState state)
		{
			Validate_Input_Index(input_clock_index);
			Set_Bit(SiMock1Field.REFCLK_EN, input_clock_index, state == InputClockState.ENABLED);
		}

		/// <summary>
		/// The two driver fields never both hold 1. Single-ended sets only DRV_EN, differential
		/// sets only DRV_DIFF_EN, and disabled clears both. For example, DIFFERENTIAL on driver 1
		/// writes OUT1_DRV_EN=0 and OUT1_DRV_DIFF_EN=1. Any other mode throws before either field
		/// is written.
		/// </summary>
		internal void Set_Output_Mode(int output_index, ClockConfigMode mode)
		{
			int num = Driver_Index(output_index);
			string name = "OUT" + num + "_DRV_EN";
			string name2 = "OUT" + num + "_DRV_DIFF_EN";
			switch (mode)
			{
			case ClockConfigMode.SINGLE_ENDED:
				Set(name, 1uL);
				Set(name2, 0uL);
				break;
			case ClockConfigMode.DIFFERENTIAL:
				Set(name, 0uL);
				Set(name2, 1uL);
				break;
			case ClockConfigMode.Disabled:
				Set(name, 0uL);
				Set(name2, 0uL);
				break;
			default:
				throw new ArgumentException("Invalid ClockConfigMode.");
			}
		}

		internal void Set_Output_Mode(string output_name, ClockConfigMode mode)
		{
			Set_Output_Mode(Output_Index(output_name), mode);
		}

		internal void Set_Output_Common_Mode(int output_index, int common_mode)
		{
			int num = Driver_Index(output_index);
			// The value is cast to byte, so only its low 8 bits are written.
			Set("OUT" + num + "_DRV_CM_CTRL_P", (byte)common_mode);
		}

		internal void Set_N_Divider(int index, RationalFraction value)
		{
			Set_Divider("N" + index, value);
			// The bypass bit follows the value's integrality: 4/1 sets BYP#_EN and 5/2 clears it.
			// That is why it is written together with the divider.
			Set_Bypass_Enable(index, value.Is_Integer());
		}

		internal void Set_Bypass_Enable(int index, bool enable)
		{
			base.Set("BYP" + index + "_EN", enable);
		}

		internal void Set_R_Divider(RationalFraction value)
		{
			Set_Divider("R", value);
		}

		internal void Set_M_Divider(int output_index, uint value)
		{
			int num = Driver_Index(output_index);
			// Only even values of at least 2 are accepted. The field holds value/2 − 1, so 2 gives
			// 0 and 8 gives 3. The duty-cycle rounding bit is set for every accepted value except
			// 2.
			if (value % 2 != 0 || value < 2)
			{
				throw new ArgumentException("Invalid M output divider value (max bit depth 16)");
			}
			uint num2 = value / 2 - 1;
			byte b = (byte)((num2 != 0) ? 1 : 0);
			base.Set("M" + num, num2);
			base.Set("OUT" + num + "_DUTY_CYC_RND", b);
		}

		internal void Set_M_Divider(string output_name, uint value)
		{
			Set_M_Divider(Output_Index(output_name), value);
		}

		internal void Set_FIDX_Divider(int index, RationalFraction value)
		{
			// The numerator and denominator are scaled up with bit widths 44 and 32 before they
			// are written; see the shifting overload below.
			Set_Divider_Left_Shifted("FIDX" + index, value, 44, 32);
		}

		internal void Set_User_Scratch_Design_ID(IUserScratchBasedDesignID design_id)
		{
			Set_Design_ID("USERID_SCR", design_id);
		}

		// The short names under which the SiMock1 plan and configs write this DUT.
		/// <summary>Input divider P of an input (P#_NUM/P#_DEN; FRACNP#_EN when it is fractional); the input is enabled.</summary>
		internal void DA(int input_index, RationalFraction p)
		{
			Validate_Input_Index(input_index);
			Set_Divider("P" + input_index, p);
			// For input 1 and p = 5/2, this writes P1_NUM=5, P1_DEN=2 and sets FRACNP1_EN. QA then
			// sets bit 1 of REFCLK_EN.
			Set("FRACNP" + input_index + "_EN", !p.Is_Integer());
			QA(input_index, true);
		}

		/// <summary>An input's enable bit in REFCLK_EN.</summary>
		internal void QA(int input_index, bool enable)
		{
			Set_Input_Clock_Enable(input_index, enable ? InputClockState.ENABLED : InputClockState.DISABLED);
		}

		/// <summary>The feedback divider M (M_NUM/M_DEN).</summary>
		internal void SF(RationalFraction m)
		{
			Set_Divider("M", m);
		}

		/// <summary>The N divider an output's driver is fed from (DRV#_SRC).</summary>
		internal void IA(int output_index, int n_index)
		{
			// The output index is mapped to its driver first, as in the other output setters.
			Set("DRV" + Driver_Index(output_index) + "_SRC", (ulong)n_index);
		}

		/// <summary>An N divider's value (N#_NUM/N#_DEN, bypassed when integer).</summary>
		internal void JA(int n_index, RationalFraction value)
		{
			Set_N_Divider(n_index, value);
		}

		/// <summary>An output's R divider (R#).</summary>
		internal void TA(int output_index, uint r)
		{
			Set("R" + Driver_Index(output_index), r);
		}

		internal void Write_Simock_Clock_Mode(int output_index, ClockConfigMode mode)
		{
			Set_Output_Mode(output_index, mode);
		}

		/// <summary>A banner in the log between groups of writes; the register image holds no text.</summary>
		internal void Write_Comment(string comment)
		{
			A.EPK.BZ(comment);
		}

		internal void Write_Misc(SiMock1MiscConfig misc)
		{
			Set_User_Scratch_Design_ID(misc);
		}

		internal void Throw_Error(string format, params object[] args)
		{
			ErrorHelper.Throw(format, args);
		}

		protected void Set_Divider(string divider_name, ulong num, ulong den)
		{
			Set(divider_name + "_NUM", num);
			Set(divider_name + "_DEN", den);
		}

		protected void Set_Divider_Left_Shifted(string divider_name, ulong num, ulong den, int num_num_bits, int num_den_bits)
		{
			// Doubles the numerator and denominator together while both stay below half of
			// BitHelper.Max_Value for their widths. This keeps the ratio and raises the magnitude.
			// Because each value is below half before a doubling, it cannot exceed the maximum
			// after it. For example, 3/5 with halves of 100 and 50 goes through 6/10, 12/20, 24/40
			// and 48/80, then stops because 80 ≥ 50.
			for (ulong num2 = BitHelper.Max_Value(num_num_bits) / 2, num3 = BitHelper.Max_Value(num_den_bits) / 2; num < num2 && den < num3; num <<= 1, den <<= 1)
			{
			}
			Set(divider_name + "_NUM", num);
			Set(divider_name + "_DEN", den);
		}

		protected void Set_Divider(string divider_name, RationalFraction frac)
		{
			// A null fraction is rejected with a message naming the divider. Otherwise N and D are
			// cast to ulong and written as _NUM and _DEN.
			if (frac == null)
			{
				throw new Misc.ProgrammingException("Can't set frequency divider named '{0}' because required input fraction data is not available. You likely need to synthesize a design before configuring frequency dividers.", divider_name);
			}
			Set_Divider(divider_name, (ulong)frac.N, (ulong)frac.D);
		}

		protected void Set_Divider_Left_Shifted(string divider_name, RationalFraction frac, int num_num_bits, int num_den_bits)
		{
			Set_Divider_Left_Shifted(divider_name, (ulong)frac.N, (ulong)frac.D, num_num_bits, num_den_bits);
		}

		protected void Validate_Input_Index(int input_clock_index)
		{
			// Only indices 0 through 3 pass. Anything else throws before any field is written.
			if (input_clock_index < 0 || input_clock_index > 3)
			{
				throw new ArgumentOutOfRangeException("Invalid input clock index. Valid range: [0-3].");
			}
		}

		protected override SiMock1DieRevision Read_Die_Revision(IDUT dut)
		{
			ulong design_counter = dut.Read_Setting("DESIGN_COUNTER");
			try
			{
				// The raw DESIGN_COUNTER value must convert to a SiMock1DieRevision. Any
				// conversion failure is rethrown as a ProgrammingException that quotes that value.
				return EnumHelper.Convert<SiMock1DieRevision>(design_counter);
			}
			catch
			{
				throw new Misc.ProgrammingException("Support for SiMock1 revision '{0}' has not been implemented.", design_counter);
			}
		}
	}
}
