/*
 * Wraps a Si533x device for register access, with a fixed revision A and a shared global register
 * map. Byte writes are filtered through per-address masks chosen for the part: SI5333 lists when
 * the part ID is SI5333, and SI5332 lists otherwise. The detecting constructor reads register 2 to
 * set the part ID. It then rebuilds the masks so they match that ID. Setting Ignore_Mask turns the
 * filtering off until the masks are initialized again.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
	public class Si533xDUT : DUT<Si533xRegisterMap, Si533xRegmapRevision, Si533xDeviceRevision, Si533xField, Si533xRegmapSetting, Si533xRegmapRegister>
	{
		private bool ignoreMask;

		private Hashtable modifyMasks;

		private HashSet<int> writeAllMasks;

		public override string Chip_Type => "";

		public override Si533xRegisterMap Reg_Map => Si533xGlobals.Reg_Map;

		public override Si533xDeviceRevision Device_Revision => Si533xDeviceRevision.A;

		public bool Ignore_Mask
		{
			get
			{
				return ignoreMask;
			}
			set
			{
				ignoreMask = value;
			}
		}

		public Si533xDUT(ICommonEVB1 evb)
			: base(PartFamilyID.Si533x, evb)
		{
			base.Part_ID = evb.Part_ID_Or_Fallback;
			InitializeMasks();
		}

		public Si533xDUT(IRegisterProgrammer reg_programmer, PartID part_id)
			: base(PartFamilyID.Si533x, reg_programmer)
		{
			base.Part_ID = part_id;
			InitializeMasks();
		}

		public Si533xDUT(IRegisterProgrammer programmer)
			: base(PartFamilyID.Si533x, programmer)
		{
			InitializeMasks();
			// Detection failure is not fatal; the part is left as UNDEFINED, so the masks set
			// after it come from the SI5332 lists.
			try
			{
				DetectPartID();
			}
			catch (Exception)
			{
				base.Part_ID = PartID.UNDEFINED;
			}
			InitializeMasks();
		}

		public override void Soft_Reset()
		{
		}

		public List<A.RegisterScriptWrite> Dump_Registers()
		{
			List<A.RegisterScriptWrite> list = new List<A.RegisterScriptWrite>();
			// Reads addresses 0 through 350 in turn, giving 351 entries in address order.
			for (uint num = 0u; num < 351; num++)
			{
				list.Add(new A.RegisterScriptWrite
				{
					WZ = num,
					ZZ = Read_Register(num)
				});
			}
			return list;
		}

		/// <summary>
		/// The scan argument is not used; the part ID comes from detection in the single-argument
		/// constructor.
		/// </summary>
		public static Si533xDUT Create_Field_Programmer_DUT(IFieldProgrammerDeviceAPI api, ReadyForProgrammingScan scan)
		{
			return new Si533xDUT(api.Programmer);
		}

		protected override void Write_DUT_Byte(uint address, byte data)
		{
			// Addresses in the write-all set, or any write while Ignore_Mask is true, go straight
			// to the device without a read.
			if (Ignore_Mask || writeAllMasks.Contains((int)address))
			{
				base.Write_DUT_Byte(address, data);
				return;
			}
			if (modifyMasks.ContainsKey((int)address))
			{
				// This is a read-modify-write: bits outside the mask keep their current device
				// value and bits inside it come from data. For example, mask 0x0F, current 0xA5
				// and data 0x3C give 0xA0 | 0x0C = 0xAC.
				byte mask = (byte)modifyMasks[(int)address];
				int keptBits = Read_DUT_Byte(address) & ~mask;
				int newBits = data & mask;
				int merged = keptBits | newBits;
				base.Write_DUT_Byte(address, (byte)merged);
			}
			else
			{
				base.Write_DUT_Byte(address, data);
			}
		}

		private void InitializeMasks()
		{
			// Rebuilding the masks also clears any earlier Ignore_Mask setting.
			Ignore_Mask = false;
			// Any ID other than SI5333, including UNDEFINED, selects the SI5332 lists.
			ChipTypeOption chipType = (base.Part_ID == PartID.SI5333) ? ChipTypeOption.SI5333 : ChipTypeOption.SI5332;
			modifyMasks = RegisterLists.GetModifyMasks(chipType);
			writeAllMasks = new HashSet<int>();
			foreach (int writeAllMask in RegisterLists.GetWriteAllMasks(chipType))
			{
				writeAllMasks.Add(writeAllMask);
			}
		}

		private void DetectPartID()
		{
			// A value of 38 or any unknown value maps to SI5332; only 56 maps to SI5333.
			byte b = Read_Register(2u);
			switch (b)
			{
			case 38:
				base.Part_ID = PartID.SI5332;
				break;
			case 56:
				base.Part_ID = PartID.SI5333;
				break;
			default:
				base.Part_ID = PartID.SI5332;
				break;
			}
		}

		public override Si533xDeviceRevision Read_Device_Revision()
		{
			return Si533xDeviceRevision.A;
		}
	}
}
