/*
 * Gives the generic field-programmer-or-EVB wrapper the Si533x API and DUT types; the api goes
 * unchanged to the base and nothing is added.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
    /// <summary>
    /// Si533x API wrapper.
    /// </summary>
    public class Si533xAPIWrapper : FieldProgrammerOrEVBAPIWrapper<Si533xAPI, Si533xDUT>
    {
        public Si533xAPIWrapper(IDUTEVBDeviceAPI api) : base(api)
        {
        }
    }
}
