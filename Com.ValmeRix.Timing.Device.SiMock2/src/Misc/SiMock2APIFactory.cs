using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.SiMock2.Misc
{
    /// <summary>
    /// Singleton factory of SiMock2 APIs. It offers no simulated board: SiMock2's EEVB is a stub whose
    /// board definition throws (SiMock2EEVB).
    /// </summary>
    public class SiMock2APIFactory : CommonDeviceAPIFactory1<SiMock2API>
    {
        internal static readonly SiMock2APIFactory Instance = new SiMock2APIFactory();

        private SiMock2APIFactory()
        {
        }

        public override PartFamilyID Family_ID
        {
            get { return PartFamilyID.SiMock2; }
        }

        protected override SiMock2API Create(USBXpressDevice usb)
        {
            return new SiMock2API(usb);
        }

        public override bool Supported(USBXpressDevice usb)
        {
            return SiMock2Utils.Is_EVB(usb);
        }
    }
}
