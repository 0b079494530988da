/*
 * Collects the N dividers of one Si5332 design in the generic output divider list and adds no
 * behavior of its own. The count constructor passes the design and the count straight to the base.
 */
using System;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan
{
    #region ==== class NDividerList ====

    [Serializable]
    public class NDividerList : 
        OutputDividerList<Si5332Design, Si5332ClockOutputConfig, NDivider>
    {
        public NDividerList()
        {
        }

        public NDividerList(Si5332Design design,
                           int count) : base(design, count)
        {
        }
    }

    #endregion
}
