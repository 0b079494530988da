using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si514.Misc;

// The Si514 settings under the oscillator code's names (LP1/LP2, M, HS_DIV, LS_DIV, FCAL).
using Si514Field = Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType;

namespace Com.ValmeRix.Timing.Device.Si514.IO
{
	/// <summary>
	/// The Si514 registers, laid out as the oscillator code (Com.ValmeRix.Timing.ProgOsc.Si514) reads
	/// and writes them: LP1 and LP2 in register 0, M over registers 5 to 9 (29 fraction bits, then
	/// 9 integer bits), HS_DIV in register 11 and the low bits of 10, LS_DIV in bits 6:4 of 10, the
	/// loop load and FCAL in bits 1 and 0 of register 132.
	/// </summary>
	public class Si514RegisterMap : DUTRegisterMap<Si514RegmapRevision, Si514Field, StandardRegmapSetting, StandardRegmapRegister>
	{
		public Si514RegisterMap()
			: base(Si514RegmapRevision.A)
		{
			Construct(new List<StandardRegmapSetting>()
			{
				Setting(Si514Field.R1_18bits, 4, Reg(0, 0xF0, 4, 0)),
				Setting(Si514Field.R3_18bits, 4, Reg(0, 0x0F, 0, 0)),
				Setting(Si514Field.X32_40bits, 38, Reg(5, 0xFF, 0, 0), Reg(6, 0xFF, 0, 8), Reg(7, 0xFF, 0, 16), Reg(8, 0xFF, 0, 24), Reg(9, 0x3F, 0, 32)),
				Setting(Si514Field.XA21_3bits, 10, Reg(11, 0xFF, 0, 0), Reg(10, 0x03, 0, 8)),
				Setting(Si514Field.XA24_5bits, 3, Reg(10, 0x70, 4, 0)),
				Setting(Si514Field.X55_1bit, 1, Reg(132, 0x02, 1, 0)),
				Setting(Si514Field.X57_1bit, 1, Reg(132, 0x01, 0, 0)),
			});
		}

		private static StandardRegmapSetting Setting(Si514Field field, int num_bits, params StandardRegmapRegister[] registers)
		{
			return new StandardRegmapSetting() { Name = field.ToString(), Num_Bits = num_bits, Registers = new List<StandardRegmapRegister>(registers) };
		}

		private static StandardRegmapRegister Reg(uint addr, byte mask, byte start_bit, byte lsb)
		{
			return new StandardRegmapRegister() { Addr = addr, Mask = mask, Start_Bit = start_bit, LSB = lsb, NVM_Type = NVMType.Volatile };
		}

		/// <summary>
		/// The Si514 is the reference oscillator on a board, not a part family of its own.
		/// </summary>
		public override PartFamilyID Part_Family_ID
		{
			get { return PartFamilyID.None; }
		}
	}
}
