using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    /// The external clock's frequency on the crystal pins' panel (Si538xInternalXAXBControl): the clock
    /// frequency control, bound to the design and its XA/XB clock.
    /// </summary>
    internal class QEF : ClockFrequencyControl
    {
    }
}
