/*
 * Plain set of options for writing a design: mode, target, whether locked items are included, and
 * how the frequency plan is updated.
 */
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;



namespace Com.ValmeRix.Timing.Device
{
  public class DesignWriteOptions
  {
    public DesignWriteMode Write_Mode;

    public DeviceTarget Target;

    public bool Include_Locked;

    public FrequencyPlanUpdateMode Freq_Plan_Update_Mode = FrequencyPlanUpdateMode.CalculateIfOutOfDateOrNotInDesign;
  }
}
