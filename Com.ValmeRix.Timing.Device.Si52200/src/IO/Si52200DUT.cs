/*
 * Drives a live Si52200 through an evaluation board. Part ID comes from the board; the device
 * revision is fixed at A rather than read from hardware.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si52200.Misc;

namespace Com.ValmeRix.Timing.Device.Si52200.IO
{
	public class Si52200DUT : DUT<Si52200RegisterMap, Si52200RegmapRevision, Si52200DeviceRevision, Si52200Field, Si52200RegmapSetting, Si52200RegmapRegister>
	{
		public Si52200DUT(ICommonEVB1 evb)
			: base(PartFamilyID.Si52200, evb)
		{
			// Takes the part ID from the board's Part_ID_Or_Fallback after the base constructor
			// has stored the family ID and board.
			Part_ID = evb.Part_ID_Or_Fallback;
		}

		// No soft-reset field is stated for this family.
		public override void Soft_Reset()
		{
		}

		public override string Chip_Type
		{
			get { return ""; }
		}

		public override Si52200RegisterMap Reg_Map
		{
			get { return Si52200Globals.Reg_Map; }
		}

		public override Si52200DeviceRevision Device_Revision
		{
			get { return Si52200DeviceRevision.A; }
		}

		public override Si52200DeviceRevision Read_Device_Revision()
		{
			// No register read is made; the revision is always A, the same value as
			// Device_Revision.
			return Si52200DeviceRevision.A;
		}
	}
}
