using Com.ValmeRix.Timing.Device.Si533x.Data;

namespace Com.ValmeRix.Timing.Device.Si533x.Dialogs.SetConfigDialogs
{
    /// <summary>
    /// A pin-configuration panel that sets a pair of output pins (pins 3/4, 4/5) of a design.
    /// </summary>
    internal interface ISetPinConfigUserControl_DualDrivers
    {
        void initialize(Si533xDesign design);
    }
}
