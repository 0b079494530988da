/*
 * Supplies Si55xxAPI instances through one shared factory. Supported accepts a USB device only
 * when Si55xxUtils.Is_EVB does, and Create wraps each accepted device through the USB constructor.
 * Simulation yields a single Engineering board for part Si5509_C_GM.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    /// <summary>
    /// Device API factory for Si55xx
    /// </summary>
    public class Si55xxAPIFactory : CommonDeviceAPIFactory1<Si55xxAPI>
	{
        /// <summary>
        /// Single shared instance; the private constructor below stops any other instance from
        /// being created.
        /// </summary>
        internal static readonly Si55xxAPIFactory Instance = new Si55xxAPIFactory();

        private Si55xxAPIFactory() { }

		public override PartFamilyID Family_ID { get { return PartFamilyID.Si55xx; } }

		protected override Si55xxAPI Create(USBXpressDevice usb) 
		{
			return new Si55xxAPI(usb); 
		}

		public override bool Supported(USBXpressDevice usb)
		{
			return Si55xxUtils.Is_EVB(usb);
		}

		protected override IEnumerable<Si55xxAPI> Create_Simulate_Devices()
		{
			return new Si55xxAPI[] { new Si55xxAPI(PartID.Si5509_C_GM, BoardTypeID.Engineering) };
		}
    }
}
