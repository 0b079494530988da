/*
 * Declares a ClockOutputConfigModeControl subtype here that adds no behavior of its own.
 */
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace A
{
  public class OutputModeControl : ClockOutputConfigModeControl
  {
    public OutputModeControl()
    {
    }
  }
}
