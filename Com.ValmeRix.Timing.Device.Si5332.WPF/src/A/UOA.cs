using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace A
{
  /// <summary>
  /// Frequency control; adds nothing to its base.
  /// </summary>
  internal class UOA : ClockFrequencyControl
  {
    public UOA()
    {
    }
  }
}
