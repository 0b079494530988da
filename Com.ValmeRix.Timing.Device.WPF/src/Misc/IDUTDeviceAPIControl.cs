/*
 * Contract for controls bound to an IDUTEVBDeviceAPI through a single Bind.
 */
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    public interface IDUTDeviceAPIControl
    {
        void Bind(IDUTEVBDeviceAPI api);
    }
}
