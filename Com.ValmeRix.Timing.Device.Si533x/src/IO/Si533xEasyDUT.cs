/*
 * Turns device choices for an Si533x part into named register-map settings, which it writes
 * through the inherited Set calls of an offline DUT. These choices cover the input mux and signal
 * type, crystal band, pin functions, output drive modes, divider sources and divider values. Most
 * methods build a setting name from a fixed string plus a driver or divider index, then turn an
 * enum, voltage or fraction into a small numeric code. Each register write comes back through
 * OnChangedRegister, which can copy changed non-NVM register values into numbered fixreg slots.
 * Slots are created only while Run_With_Fixregs_Autocreate holds the counter above zero, and this
 * class raises that counter only when Use_Fixregs is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
	public class Si533xEasyDUT : Com.ValmeRix.Timing.Device.Common1.IO.CommonOfflineDUT1<Misc.Si533xRegmapRevision, Si533xField, Misc.Si533xDieRevision, Si533xRegmapSetting, Si533xRegmapRegister>
	{
		private bool use_fixregs;
		/// <summary>
		/// Holds the last value copied into a fixreg slot for each address, so that
		/// OnChangedRegister skips writing a slot again when the value has not changed.
		/// </summary>
		private Dictionary<uint, byte> fixreg_values = new Dictionary<uint, byte>();
		public Si533xEasyDUT(PartID part_id) : base(part_id, Misc.Si533xGlobals.Reg_Map) { }
		public Si533xEasyDUT(PartID part_id, Si533xDieRevision rev) : base(part_id, rev, Misc.Si533xGlobals.Reg_Map) { }
		public Si533xEasyDUT(PartID part_id, Si533xDUT dut) : base(part_id, dut, Misc.Si533xGlobals.Reg_Map) { }
		protected override Si533xDieRevision Default_Die_Revision
		{
			get
			{
				return Si533xDieRevision.A0;
			}
		}
		public bool Use_Fixregs
		{
			get
			{
				return use_fixregs;
			}
			set
			{
				use_fixregs = value;
			}
		}
		public enum Mux
		{
			Reference,
			Feedback
		}
		/// <summary>
		/// The member order matters: Set_Input_Settings writes the enum's ordinal into the mux
		/// setting, so Differential gives 0, CMOS gives 1 and XTAL gives 2.
		/// </summary>
		public enum SignalID
		{
			Differential,
			CMOS,
			XTAL
		}
		internal enum Signal_Level
		{
			Low,
			Mid,
			High
		}
		internal enum Output_Option
		{
			Disabled,
			Enabled
		}
		public void Set_Input_Settings(Mux mux, SignalID signal)
		{
			string mux_setting;
			if (mux == Mux.Reference)
			{
				mux_setting = A.KSA.ZZ(8023);
			}
			else if (mux == Mux.Feedback)
			{
				mux_setting = A.KSA.ZZ(8046);
			}
			else
			{
				throw new InvalidEnumArgumentException(A.KSA.ZZ(8067));
			}
			// Only the reference mux has the crystal and CMOS selector settings; a Feedback
			// selection writes just its mux setting below.
			if (mux == Mux.Reference)
			{
				string xtal_setting = A.KSA.ZZ(8074);
				string cmos_setting = A.KSA.ZZ(8103);
				if (signal == SignalID.XTAL)
				{
					Set(xtal_setting, 1);
					Set(cmos_setting, 0);
					Set(xtal_setting, 1);
				}
				else
				{
					Set(xtal_setting, 0);
					Set(xtal_setting, 0);
					if (signal == SignalID.Differential)
					{
						Set(cmos_setting, 0);
					}
					else
					{
						if (signal == SignalID.CMOS)
						{
							Set(cmos_setting, 1);
						}
					}
				}
			}
			// The mux setting is written last, after the selectors it depends on have been set.
			Set(mux_setting, (byte)signal);
		}
		public void Set_Input_Xtal_Frequency(RationalFraction freq)
		{
			string setting = A.KSA.ZZ(8130);
			// A frequency that falls in none of the four bands below leaves the band code at 0.
			uint range = 0;
			if (RationalFraction.AA(freq, 8e6) && RationalFraction.WA(freq, 1.1e7))
			{
				range = 0;
			}
			else if (RationalFraction.AA(freq, 1.1e7) && RationalFraction.ZA(freq, 1.9e7))
			{
				range = 1;
			}
			else if (RationalFraction.FA(freq, 1.9e7) && RationalFraction.ZA(freq, 2.6e7))
			{
				range = 2;
			}
			else if (RationalFraction.FA(freq, 2.6e7) && RationalFraction.ZA(freq, 3e7))
			{
				range = 3;
			}
			Set(setting, range);
		}
		public void Set_Pin_Configuration(Data.Si533xPinConfig pin)
		{
			Run_With_Fixregs_Autocreate(() =>
			{
				// The pin is looked up first by the design's part ID and then by pin index; if no
				// pin matches, nothing is written.
				Misc.Si533xGlobals.PinInfo info = Misc.Si533xGlobals.Pin_Info[pin.Design.Part_ID].FirstOrDefault((p) =>
					p.Index == pin.Index);
				if (info == null) return;
				Set(info.Setting, (uint)pin.Control_Function);
			});
		}
		internal void Set_Output_Option(int output_index, Output_Option option)
		{
		}
		// The short name the output configs call: RA logs a message.
		internal void RA(int message_id) { Log_Message(A.KSA.ZZ(message_id)); }
		internal void Set_Output_Config_Mode(int output_index, ClockConfigMode mode)
		{
			// Both mode settings are keyed by the driver number, not by the caller's output index.
			int driver = Driver_Index(output_index);
			string first_setting = A.KSA.ZZ(8145) + driver;
			string second_setting = A.KSA.ZZ(8160) + driver;
			// The two bits encode the mode: PowerDown writes 1/1, HighPerformance writes 0/0 and
			// LowPower writes 0/1, so 1/0 is never produced.
			switch (mode)
			{
				case ClockConfigMode.PowerDown:
				{
					Set(first_setting, 1);
					Set(second_setting, 1);
					break;
				}
				case ClockConfigMode.HighPerformance:
				{
					Set(first_setting, 0);
					Set(second_setting, 0);
					break;
				}
				case ClockConfigMode.LowPower:
				{
					Set(first_setting, 0);
					Set(second_setting, 1);
					break;
				}
				default:
				{
					throw new ArgumentException(A.KSA.ZZ(8181));
				}
			}
		}
		internal void Set_Output_Config_Mode(string output_name, ClockConfigMode mode)
		{
			Set_Output_Config_Mode(Output_Index(output_name), mode);
		}
		internal void Set_Output_Divider_Source(int output_index, DividerName divider)
		{
			int driver = Driver_Index(output_index);
			int source;
			// The two prefixes map onto separate ranges of source codes; a divider at index 2
			// gives source 8 under the first prefix and source 3 under the second.
			if (divider.Prefix == A.KSA.ZZ(8236))
			{
				source = 6 + divider.Index;
			}
			else if (divider.Prefix == A.KSA.ZZ(8239))
			{
				source = 1 + divider.Index;
			}
			else
			{
				throw new ArgumentException(A.KSA.ZZ(8242) + divider.Name);
			}
			Set(A.KSA.ZZ(8281) + driver + A.KSA.ZZ(8288), (byte)source);
		}
		public void Set_Output_Driver_Mode(int output_index, OutputModeID id, double io_voltage, Si533xOutputDisabledStateID disabled_id)
		{
			// These setting names use output_index directly, while the config-mode and
			// divider-source methods go through Driver_Index.
			Set(A.KSA.ZZ(8297) + output_index, Output_Mode_Code(id));
			Set(A.KSA.ZZ(8314) + output_index, Disabled_State_Code(disabled_id));
			Set(A.KSA.ZZ(8333) + output_index, Io_Voltage_Code(io_voltage));
		}
		private uint Io_Voltage_Code(double voltage)
		{
			// The voltage is matched by exact double equality, so only these four literals are
			// accepted; any other value, such as 3.0, throws.
			if (voltage == 3.3) return 0;
			if (voltage == 2.5) return 1;
			if (voltage == 1.8) return 2;
			if (voltage == 1.5) return 3;
			throw new A.UnknownSettingValueException(A.KSA.ZZ(8352));
		}
		private uint Disabled_State_Code(Si533xOutputDisabledStateID state)
		{
			switch (state)
			{
				case Si533xOutputDisabledStateID.HiZ:
				{
					return 0;
				}
				case Si533xOutputDisabledStateID.StopLow:
				{
					return 1;
				}
				case Si533xOutputDisabledStateID.StopHigh:
				{
					return 2;
				}
				default:
				{
					throw new InvalidEnumArgumentException(A.KSA.ZZ(8373), (int)state, typeof(OutputDisabledStateID));
				}
			}
		}
		private uint Output_Mode_Code(OutputModeID mode)
		{
			switch (mode)
			{
				case OutputModeID.LVPECL:
				{
					return 0;
				}
				case OutputModeID.LVDS_Low_Power:
				{
					return 1;
				}
				// All four HCSL variants share code 3, and no case returns code 2.
				case OutputModeID.HCSL:
				case OutputModeID.HCSL_Low_Power:
				case OutputModeID.HCSL_External_Termination:
				case OutputModeID.HCSL_Low_Power_External_Termination:
				{
					return 3;
				}
				case OutputModeID.Low_Swing_LVDS:
				{
					return 4;
				}
				case OutputModeID.LVDS:
				{
					return 5;
				}
				case OutputModeID.CMOS:
				{
					return 6;
				}
				case OutputModeID.LCPECL:
				{
					return 7;
				}
				default:
				{
					throw new InvalidEnumArgumentException(A.KSA.ZZ(8373), (int)mode, typeof(OutputModeID));
				}
			}
		}
		internal void Set_Pre_Divider(int index, RationalFraction divider)
		{
			string name;
			// Index 0 selects the first pre-divider name, and every other index selects the
			// second.
			if (index == 0) name = A.KSA.ZZ(8378);
			else name = A.KSA.ZZ(8409);
			Set_Int_Divider(name, divider);
		}
		internal void Set_Feedback_Divider(RationalFraction divider)
		{
			Set_Frac_Divider(A.KSA.ZZ(8438), divider);
		}
		internal void Set_Output_Int_Divider(int output_index, RationalFraction divider)
		{
			int driver = Driver_Index(output_index);
			Set_Int_Divider(A.KSA.ZZ(8443) + driver, divider);
		}
		internal void Set_Indexed_Frac_Divider(int index, RationalFraction divider)
		{
			Set_Frac_Divider(A.KSA.ZZ(8458) + index, divider);
		}
		internal void Set_Integer_Divider(int index, RationalFraction divider)
		{
			if (divider.IZ()) throw new ArgumentException(A.KSA.ZZ(8461));
			// Only the fraction's numerator is written.
			Set(A.KSA.ZZ(8239) + index, (ulong)divider.N);
		}
		internal void Set_User_Design_ID(IUserScratchBasedDesignID design_id)
		{
			Set_Design_ID(A.KSA.ZZ(8516), design_id);
		}
		internal void Log_Message(string format, params object[] args)
		{
			A.EPK.BZ(format, args);
		}
		public void Set_Reg_With_Mask(uint reg_address, byte reg_value, byte mask)
		{
			// A register address can hold bits of several settings, so each setting that touches
			// the address gets its own share of reg_value.
			foreach (Si533xRegmapSetting current in Reg_Map.Settings_For_Address(reg_address))
			{
				Si533xRegmapRegister register = current.Registers.FirstOrDefault((r) => r.Addr == reg_address);
				// A setting is updated only when the mask covers all of that setting's bits in
				// this register; partly masked settings are left as they are.
				if ((mask & register.Mask) != register.Mask) continue;
				int width = A.VXK.JA(register.Mask);
				// For example, a register mask of 0x30 with Start_Bit 4 and a reg_value of 0x2A
				// gives (0x2A & 0x30) >> 4 = 2, which is then written at bit position LSB of the
				// setting.
				int value = (reg_value & register.Mask) >> register.Start_Bit;
				Set_Bits(current.Name, width + register.LSB - 1, register.LSB, (ulong)value);
			}
		}
		protected override void OnChangedRegister(uint address, byte value)
		{
			NVMType nVM_Type = Reg_Map.Registers_For_Address(address).First().NVM_Type;
			byte b;
			// If the address has no recorded slot value, b stays 0, so writing 0 to such an
			// address does not create a slot.
			fixreg_values.TryGetValue(address, out b);
			if (!Never_Create_Fixregs)
			{
				if (Auto_Create_Fixregs > 0 && nVM_Type == NVMType.None && b != value)
				{
					int num;
					if (Address_To_Fixreg_Index.ContainsKey(address))
					{
						num = Address_To_Fixreg_Index[address];
					}
					else
					{
						// A new address takes the slot after the highest one in use; with slots
						// {0, 1} taken, it gets 2, and an empty table starts at 0.
						num = ((Address_To_Fixreg_Index.Count == 0) ? 0 : (Address_To_Fixreg_Index.Values.Max() + 1));
						Address_To_Fixreg_Index[address] = num;
					}
					if (num >= Num_Fixregs)
					{
						throw new OutOfFixregsException(Num_Fixregs);
					}
					fixreg_values[address] = value;
					// Each slot is written as an address/value pair under the slot number.
					Set(A.KSA.ZZ(8541) + num, (ulong)address);
					Set(A.KSA.ZZ(8558) + num, (ulong)value);
				}
			}
			// Listeners are notified whether or not a fixreg slot was written.
			Trigger_Register_Changed(address, value);
		}
		protected override void Run_With_Fixregs_Autocreate(Action action)
		{
			// The finally block restores the counter even if the action throws, and nested calls
			// stack, so slots are created until the outermost call returns.
			try
			{
				if (Use_Fixregs)
				{
					Auto_Create_Fixregs++;
				}
				action();
			}
			finally
			{
				if (Use_Fixregs)
				{
					Auto_Create_Fixregs--;
				}
			}
		}
		protected void Set_Frac_Divider(string divider_name, RationalFraction frac)
		{
			if (frac == null) throw new ArgumentNullException(A.KSA.ZZ(8575));
			// The fraction is split into integer, residual and denominator parts, and each part is
			// cast to ushort and written to its own setting.
			Si533xDUTDividerFraction dUTDividerFraction = new Si533xDUTDividerFraction(frac);
			Set(divider_name + A.KSA.ZZ(8584), (ushort)dUTDividerFraction.Int);
			Set(divider_name + A.KSA.ZZ(8599), (ushort)dUTDividerFraction.Res);
			Set(divider_name + A.KSA.ZZ(8608), (ushort)dUTDividerFraction.Den);
		}
		protected void Set_Int_Divider(string divider_name, RationalFraction frac)
		{
			if (frac == null) throw new ArgumentNullException(A.KSA.ZZ(8575));
			if (frac.IZ()) throw new ArgumentException(A.KSA.ZZ(8613));
			// The stored code is the base-2 log of the value from RF, truncated by the uint cast;
			// 8 gives 3 and 12 gives 3 (log 3.58), and anything whose log is above 5 is rejected.
			double num = BigInteger.Log(frac.RF(), 2.0);
			if (num > 5.0) throw new ArgumentException(A.KSA.ZZ(8652));
			Set(divider_name, (uint)num);
		}
		protected void Validate_Input_Index(int input_clock_index)
		{
			// Valid input clock indexes are 0 to 3 inclusive.
			if (input_clock_index < 0 || input_clock_index > 3)
			{
				throw new ArgumentOutOfRangeException(A.KSA.ZZ(8677));
			}
		}
		protected override Si533xDieRevision Read_Die_Revision(IDUT dut)
		{
			// The dut argument is not read; the result matches Default_Die_Revision.
			return Si533xDieRevision.A0;
		}
	}
}
