using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    /// The reference input's mode on the Si5348 crystal pins' panel: the input mode editor, bound by the
    /// clock's name (hidden when the design names no such input or output clock).
    /// </summary>
    public class InputClockPopupEdit : ClockInputConfigModeControl
    {
        public void Bind(Si538xDesign design, ISi538xInputPortClock clock)
        {
            Bind(design, clock.Name);
        }
    }
}
