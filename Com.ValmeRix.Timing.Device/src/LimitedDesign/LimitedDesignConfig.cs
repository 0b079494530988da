/*
 * Base configuration for limited single-device designs, fixing the clock input and output config
 * lists to their dummy types. The design-taking constructor also stores the design in Design after
 * the base constructor has run.
 */
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.LimitedDesign
{
    public abstract class LimitedDesignConfig<TDesign> : DesignConfig<TDesign,DummyDesignClockInputConfigList<TDesign>,DummyDesignClockOutputConfigList<TDesign>>
        where TDesign : class, ILimitedSingleDeviceDesign
    {
        #region Constructors

        protected LimitedDesignConfig() {}

        protected LimitedDesignConfig(TDesign design) : base(design)
        {
            Design = design;
        }
        #endregion
    }
}
