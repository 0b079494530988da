using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    /// <summary>
    /// Singleton factory that creates one Si5332API for each Si5332 board it discovers.
    /// </summary>
    public class Si5332APIFactory : CommonDeviceAPIFactory1<Si5332API>
    {
        private Si5332APIFactory()
        {
        }

        public override PartFamilyID Family_ID
        {
            get { return PartFamilyID.Si5332; }
        }

        protected override Si5332API Create(USBXpressDevice usb)
        {
            return new Si5332API(usb);
        }

        /// <summary>
        /// A Si5332 EVB, or an EEVB carrying a Si5332 DUT board.
        /// </summary>
        public override bool Supported(USBXpressDevice usb)
        {
            return Si5332Utils.Is_EVB(usb) || CommonEEVB1.Has_DUT_Board(usb, PartFamilyID.Si5332);
        }

        /// <summary>
        /// Simulation offers one Si5332D on its EVB.
        /// </summary>
        protected override IEnumerable<Si5332API> Create_Simulate_Devices()
        {
            return new Si5332API[] { new Si5332API(PartID.Si5332D, BoardTypeID.Si5332_EVB) };
        }

        /// <summary>The only instance.</summary>
        internal static readonly Si5332APIFactory KZ = new Si5332APIFactory();
    }
}
