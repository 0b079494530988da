/*
 * Singleton factory of SiMock1API: the private constructor leaves Instance as the only object. It
 * accepts a USB device when SiMock1Utils.Is_EVB says so and wraps it through the internal USB
 * constructor. Its simulated list is always one Customer-board Si5386 API, built anew on each
 * call.
 */
using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.SiMock1.Misc
{
    /// <summary>
    /// Singleton factory of SiMock1 APIs; no USB board is a SiMock1 board, so it offers simulated ones.
    /// </summary>
    public class SiMock1APIFactory : CommonDeviceAPIFactory1<SiMock1API>
    {
        internal static readonly SiMock1APIFactory Instance = new SiMock1APIFactory();

        private SiMock1APIFactory()
        {
        }

        public override PartFamilyID Family_ID
        {
            get { return PartFamilyID.SiMock1; }
        }

        protected override SiMock1API Create(USBXpressDevice usb)
        {
            return new SiMock1API(usb);
        }

        public override bool Supported(USBXpressDevice usb)
        {
            return SiMock1Utils.Is_EVB(usb);
        }

        protected override IEnumerable<SiMock1API> Create_Simulate_Devices()
        {
            return new SiMock1API[] { new SiMock1API(PartID.Si5386, BoardTypeID.Customer) };
        }
    }
}
