/*
 * Collects the O dividers of one Si5332 design in the generic output divider list and adds nothing
 * of its own. The count constructor passes the design and the count to the base.
 */
using System;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan
{
    #region ==== class ODividerList ====

    [Serializable]
    public class ODividerList : OutputDividerList<Si5332Design, Si5332ClockOutputConfig, ODivider>
    {
        public ODividerList()
        {
        }

        public ODividerList(Si5332Design design,
                           int count)
            : base(design, count)
        {
        }
    }

    #endregion
}
