/*
 * Design metadata for single-device designs. Its type arguments are the generic input and output
 * config interfaces, int and dummy profiles, and it reports that design IDs are not supported.
 */
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.LimitedDesign
{
    public class LimitedDesignMeta<TDesign,TConfig> : DesignMeta<TDesign,TConfig,IDesignClockInputConfig,IDesignClockOutputConfig,int,DummyDesignProfiles>
        where TDesign : class, ISingleDeviceDesign
        where TConfig : IDesignConfig
    {
        #region Constructors

        public LimitedDesignMeta(TDesign design) : base(design) {}
        #endregion


        #region Overrides

        public override bool Supports_Design_ID { get { return false; } }
        #endregion
    }
}
