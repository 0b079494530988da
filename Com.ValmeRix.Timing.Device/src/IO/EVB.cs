/*
 * Abstract RequestAPIBase implementing IEVB for an ISingleDeviceDesign type; its constructors
 * forward either a USBXpress device or an offline flag to the base, and Log_Source returns
 * LogSource.EVB.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.IO
{
    public abstract class EVB<TDesign> : RequestAPIBase, IEVB where TDesign:ISingleDeviceDesign
    {
        protected EVB(USBXpressDevice usb) : base(usb)
        {
        }

        protected EVB(bool offline) : base(offline)
        {
        }

        protected override LogSource Log_Source { get { return LogSource.EVB; } }
    }
}
