using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace A
{
  /// <summary>
  /// Input mode control; adds nothing to its base.
  /// </summary>
  public class MOA : ClockInputConfigModeControl
  {
    public MOA() : base()
    {
    }
  }
}
