/*
 * Drives a live Si5302 through an evaluation board. Part ID comes from the board, and the revision
 * is fixed at A without a hardware read.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5302.Misc;

namespace Com.ValmeRix.Timing.Device.Si5302.IO
{
	public class Si5302DUT : DUT<Si5302RegisterMap, Si5302RegmapRevision, Si5302DeviceRevision, Si5302Field, StandardRegmapSetting, StandardRegmapRegister>
	{
		public Si5302DUT(ICommonEVB1 evb)
			: base(PartFamilyID.Si5302, evb)
		{
			// Takes the part ID from the board's Part_ID_Or_Fallback once the base has stored the
			// family ID and board.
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

		public override Si5302RegisterMap Reg_Map
		{
			get { return Si5302Globals.Reg_Map; }
		}

		public override Si5302DeviceRevision Device_Revision
		{
			get { return Si5302DeviceRevision.A; }
		}

		public override Si5302DeviceRevision Read_Device_Revision()
		{
			// No register read is made; the revision is always A, matching Device_Revision.
			return Si5302DeviceRevision.A;
		}
	}
}
