/*
 * Gathers the parts returned by every registered part family service into one dictionary, which
 * TimingDeviceGlobals.Parts builds anew whenever the set of services changes.
 */
using Newtonsoft.Json;

using Com.ValmeRix.Timing.Device.API;

using Com.ValmeRix.Timing.Misc;


namespace Com.ValmeRix.Timing.Device.Misc
{
    //----------------------------------------------------------------------
    public class PartDictionary : PartDictionary<Part> 
    //----------------------------------------------------------------------
    {
        internal PartDictionary()
        {
            foreach (var kvp in PartFamilyServices.Services.Values)
            {
                foreach (var p in kvp.Get_Parts())
                {
                    this.Add(p);
                }
            }
        }
    }
}
