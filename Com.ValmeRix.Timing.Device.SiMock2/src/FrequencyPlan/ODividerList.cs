/*
 * Holds the SiMock2 O dividers as an OutputDividerList typed to ODivider, so items come back as
 * ODivider without casts.
 */
using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using A;

namespace Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan
{
    [Serializable]
    [VT]
    public class ODividerList : OutputDividerList<SiMock2Design, SiMock2ClockOutputConfig, ODivider>
    {
        public ODividerList() : base() { }
        /// <summary>
        /// Hands the design and count straight to the base list constructor.
        /// </summary>
        public ODividerList(SiMock2Design design, int count) : base(design, count) { }

    }
}
