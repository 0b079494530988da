/*
 * Defines the SiMock2 output divider whose Base_Name is "N". It is tied to a SiMock2Design and an
 * index through OutputDivider, and it is marked serializable, with XML in the SiMock2 namespace.
 */
using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan
{
    [Serializable]
    [XmlType(Namespace = "http://www.valmerix.com/timing/SiMock2")]
    [VT]
    public class NDivider : OutputDivider<SiMock2Design, SiMock2ClockOutputConfig>
    {
        /// <summary>
        /// The parameterless constructor lets the XML serializer create an instance before it fills
        /// in the fields.
        /// </summary>
        public NDivider() : base() { }
        public NDivider(SiMock2Design design, int i) : base(design, i) { }

        public override string Base_Name
        {
            get { return "N"; }
        }
    }
}
