/*
 * Connects the SiMock2 register map to an evaluation board so that settings on a live device can
 * be read and written. The revision is fixed at A rather than read back, and the chip type is
 * empty. Soft reset and NVM-reload detection each come down to a single field write or read.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan;

namespace Com.ValmeRix.Timing.Device.SiMock2.IO
{
    public class SiMock2DUT :
        DUT<SiMock2RegisterMap, SiMock2RegmapRevision, SiMock2DeviceRevision, SiMock2Field, SiMock2RegmapSetting, SiMock2RegmapRegister>,
        INVMReloadDetectDUT
    {
        public SiMock2DUT(ICommonEVB1 evb)
            : base(PartFamilyID.SiMock2, evb)
        {
            // Takes the board's part ID, or the board's fallback value when it has none.
            Part_ID = evb.Part_ID_Or_Fallback;
        }

        public override string Chip_Type
        {
            get { return ""; }
        }

        public override SiMock2RegisterMap Reg_Map
        {
            get { return SiMock2Globals.Reg_Map; }
        }
        public override SiMock2DeviceRevision Device_Revision
        {
            get { return SiMock2DeviceRevision.A; }
        }

        public override void Soft_Reset()
        {
            Write_Setting(SiMock2Field.SOFTRESET_G, 1);
        }

        /// <summary>
        /// Reports true once the detect field reads 0, so Setup_For_NVM_Reload_Detect must run
        /// first to put a 1 there; without it, a field already at 0 reads as a reload.
        /// </summary>
        public bool Is_NVM_Reloaded()
        {
            return Read_Setting(SiMock2Field.NVM_RELOAD_DETECT) == 0;
        }
        public void Setup_For_NVM_Reload_Detect()
        {
            Write_Setting(SiMock2Field.NVM_RELOAD_DETECT, 1);
        }

        /// <summary>
        /// Gives A without touching the device, which matches Device_Revision.
        /// </summary>
        public override SiMock2DeviceRevision Read_Device_Revision()
        {
            return SiMock2DeviceRevision.A;
        }
    }
}
