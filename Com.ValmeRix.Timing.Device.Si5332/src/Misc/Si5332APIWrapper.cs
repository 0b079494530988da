/*
 * Binds the generic field programmer or EVB API wrapper to the Si5332 API and DUT types, adding no
 * behavior of its own.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    
    public class Si5332APIWrapper: FieldProgrammerOrEVBAPIWrapper<Si5332API, Si5332DUT>
    {
        public Si5332APIWrapper(IDUTEVBDeviceAPI api) : base(api)
        {
        }
    }

}
