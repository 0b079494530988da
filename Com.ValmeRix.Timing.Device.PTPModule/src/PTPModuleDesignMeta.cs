/*
 * Meta companion for a PTP module design that passes the design straight to the shared
 * limited-design meta base.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.LimitedDesign;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public class PTPModuleDesignMeta : LimitedDesignMeta<PTPModuleDesign, PTPModuleConfig>
    {
        public PTPModuleDesignMeta(PTPModuleDesign design) : base(design) { }
    }
}
