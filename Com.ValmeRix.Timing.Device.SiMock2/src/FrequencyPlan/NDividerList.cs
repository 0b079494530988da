/*
 * Holds the SiMock2 N dividers as an OutputDividerList typed to NDivider, so items come back as
 * NDivider without casts.
 */
using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using A;

namespace Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan
{
    [Serializable]
    [VT]
    public class NDividerList : OutputDividerList<SiMock2Design, SiMock2ClockOutputConfig, NDivider>
    {
        public NDividerList() : base() { }
        /// <summary>
        /// Hands the design and count straight to the base list constructor.
        /// </summary>
        public NDividerList(SiMock2Design design, int count) : base(design, count) { }
    }
}
