/*
 * Declares a ClockInputConfigModeControl subtype here that adds no behavior of its own.
 */
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace A
{
  public class InputModeControl : ClockInputConfigModeControl
  {
    public InputModeControl() : base()
    {
    }
  }
}
