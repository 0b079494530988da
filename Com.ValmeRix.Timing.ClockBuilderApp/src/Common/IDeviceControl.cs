/*
 * Declares one callback that a device control implements, called Project_Updated.
 */
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    public interface IDeviceControl
    {
        void Project_Updated();
    }
}
