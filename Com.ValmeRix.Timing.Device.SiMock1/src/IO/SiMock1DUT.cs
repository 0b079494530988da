/*
 * Live-device access for the SiMock1 part. The register map comes from SiMock1Globals and the part
 * ID from the ICommonEVB1 passed in. The device revision is always reported as A without reading
 * the hardware. Soft reset and NVM-reload detection are each a single field write or read.
 */
using System;
using System.Linq.Expressions;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.SiMock1.Misc;
using Com.ValmeRix.Timing.Device.Common1.IO;


namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
	public class SiMock1DUT : DUT<SiMock1RegisterMap, SiMock1RegmapRevision, SiMock1DeviceRevision, SiMock1Field, SiMock1RegmapSetting, SiMock1RegmapRegister>, INVMReloadDetectDUT
	{
		public override String Chip_Type { get { return ""; } }

		public override SiMock1RegisterMap Reg_Map	{ get { return SiMock1Globals.Reg_Map;} }

		public override SiMock1DeviceRevision Device_Revision { get { return SiMock1DeviceRevision.A; } }

		public SiMock1DUT(ICommonEVB1 evb)
			: base(Device.Misc.PartFamilyID.SiMock1, evb)
		{
			this.Part_ID = evb.Part_ID_Or_Fallback;
		}
		
		public override void Soft_Reset()
		{
			this.Write_Setting(SiMock1Field.SOFTRESET_G, 1);
		}

		/// <summary>
		/// Returns true only when NVM_RELOAD_DETECT reads 0. Setup_For_NVM_Reload_Detect writes 1
		/// beforehand, so true means the field has been cleared since that call.
		/// </summary>
		public bool Is_NVM_Reloaded()
		{
			return this.Read_Setting(SiMock1Field.NVM_RELOAD_DETECT) == 0;
		}

		public void Setup_For_NVM_Reload_Detect()
		{
			Write_Setting(SiMock1Field.NVM_RELOAD_DETECT, 1);
		}

		public override SiMock1DeviceRevision Read_Device_Revision()
		{
			return SiMock1DeviceRevision.A;
		}
	}
}
