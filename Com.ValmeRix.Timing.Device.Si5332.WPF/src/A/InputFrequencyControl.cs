/*
 * Declares a ClockFrequencyControl subtype in this namespace that adds no behavior.
 */
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace A
{
  internal class InputFrequencyControl : ClockFrequencyControl
  {
    public InputFrequencyControl()
    {
    }
  }
}
