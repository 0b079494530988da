/*
 * Bundles the device API, generator API, USB device and family service that a test callback
 * receives.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Misc.EVBTesting
{
    public class EVBTesterData
    {
        public IDUTEVBDeviceAPI API;
        public IClockGenAPI Gen_API;
        public USBXpressDevice USB;
        public PartFamilyService Family_Service;
    }
}
