using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.LimitedDesign
{
    /// <summary>
    /// A design of a family with no frequency planner or register map (LimitedSingleDeviceDesign);
    /// its config and part-family service accept only such designs.
    /// </summary>
    public interface ILimitedSingleDeviceDesign : ISingleDeviceDesignWithPlan
    {
    }
}
