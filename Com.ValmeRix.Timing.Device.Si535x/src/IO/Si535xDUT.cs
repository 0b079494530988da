/*
 * Wraps one Si535x device under test on top of the generic DUT base, tied to the shared Si535x
 * register map and its revision, field and register types. It can be built from an evaluation
 * board, which supplies the part ID, or from a bare register programmer, which defaults to
 * Si5350A. Reset and register dumps go through the base class's Write_Setting and Read_Register.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Free.Misc;
using NativeInterop;
using static Com.ValmeRix.Timing.Device.Si535x.Misc.Si535xGlobals;

using RegisterAddressed = A.RegisterScriptWrite;
namespace Com.ValmeRix.Timing.Device.Si535x.IO
{

	public class Si535xDUT : DUT<Si535xRegisterMap, Si535xRegmapRevision, Si535xDeviceRevision, Si535xField, Si535xRegmapSetting, Si535xRegmapRegister>, INVMReloadDetectDUT
	{
		public override string Chip_Type
		{
			get
			{
				return "Si535x";
			}
		}

		public Si535xDUT(ICommonEVB1 evb)
			: base(PartFamilyID.Si535x, (IRegisterProgrammer)evb)
		{
			// The part ID comes from the board's fallback-aware property rather than being fixed.
			base.Part_ID = ((IBoard)evb).Part_ID_Or_Fallback;
		}

		public Si535xDUT(IRegisterProgrammer programmer)
			: base(PartFamilyID.Si535x, programmer)
		{
			// There is no board to ask here, so the part ID is set to Si5350A.
			base.Part_ID = PartID.Si5350A;
		}

		public override Si535xRegisterMap Reg_Map
		{
			get
			{
				return Si535xGlobals.Reg_Map;
			}
		}

		public override Si535xDeviceRevision Device_Revision
		{
			get
			{
				return Si535xDeviceRevision.A;
			}
		}

		public override void Soft_Reset()
		{
			// Writes 1 to the two reset fields first and then to the three enable fields, one
			// Write_Setting call each.
			Write_Setting(Si535xField.SOFTA_RESET, 1uL);
			Write_Setting(Si535xField.SOFTB_RESET, 1uL);
			Write_Setting(Si535xField.DRV_FANOUT_EN, 1uL);
			Write_Setting(Si535xField.XO_XOTODRV, 1uL);
			Write_Setting(Si535xField.FDIV_FANOUT_EN, 1uL);
		}

		public static Si535xDUT Create_Field_Programmer_DUT(IFieldProgrammerDeviceAPI api, ReadyForProgrammingScan scan)
		{
			// Only the API's programmer is used, so the DUT goes through the programmer
			// constructor and gets part ID Si5350A.
			return new Si535xDUT(api.Programmer);
		}

		public List<RegisterAddressed> Dump_Registers()
		{
			List<RegisterAddressed> list = new List<RegisterAddressed>();
			// Reads addresses 0 through 232 one at a time, so the list holds 233 entries in
			// address order. WZ holds the address and ZZ the value read.
			for (uint num = 0u; num < 233; num++)
			{
				list.Add(new RegisterAddressed
				{
					WZ = num,
					ZZ = Read_Register(num)
				});
			}
			return list;
		}

		public override Si535xDeviceRevision Read_Device_Revision()
		{
			return Si535xDeviceRevision.B;
		}

		public bool Is_NVM_Reloaded()
		{
			return false;
		}

		public void Setup_For_NVM_Reload_Detect()
		{
		}
	}

}
