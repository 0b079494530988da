using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Device.Fields;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
    /// <summary>
    /// SiMock1 API wrapper.
    /// </summary>
    public class SiMock1APIWrapper : FieldProgrammerOrEVBAPIWrapper<SiMock1API, SiMock1DUT>
    {
        /// <summary>
        /// Creates a new SiMock1 API wrapper tied to the given API instance.
        /// </summary>
        public SiMock1APIWrapper(
            IDUTEVBDeviceAPI api
            ) : base(api)
        {
        }
    }
}
