/*
 * Makes one Si533xAPI for each USBXpress device that Si533xUtils.Is_EVB accepts, through the base
 * factory's Supported and Create hooks. Simulate mode is off and its device list is empty.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    /// <summary>
    /// Singleton factory that creates one Si533xAPI for each Si533x evaluation board it discovers.
    /// </summary>
    public class Si533xAPIFactory : CommonDeviceAPIFactory1<Si533xAPI>
    {
        /// <summary>
        /// Private, so Instance is the only factory of this type.
        /// </summary>
        private Si533xAPIFactory()
        {
        }

        public override bool Supports_Simulate_Mode
        {
            get { return false; }
        }

        public override PartFamilyID Family_ID
        {
            get { return PartFamilyID.Si533x; }
        }

        protected override Si533xAPI Create(USBXpressDevice usb)
        {
            return new Si533xAPI(usb);
        }

        public override bool Supported(USBXpressDevice usb)
        {
            return Si533xUtils.Is_EVB(usb);
        }

        protected override IEnumerable<Si533xAPI> Create_Simulate_Devices()
        {
            // An empty array, not null, so enumerating it yields no devices.
            return new Si533xAPI[0];
        }

        internal static readonly Si533xAPIFactory Instance = new Si533xAPIFactory();
    }
}
