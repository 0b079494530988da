/*
 * Closes the generic API wrapper over the base EVB device API and DUT interfaces, passing the API
 * straight through.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public class FieldProgrammerOrEVBAPIWrapper : FieldProgrammerOrEVBAPIWrapper<IDUTEVBDeviceAPI, IDUT>
    {
        public FieldProgrammerOrEVBAPIWrapper(IDUTEVBDeviceAPI api) : base(api)
        {
        }
    }
}
