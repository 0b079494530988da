/*
 * Output divider for a SiMock1 design, serializable to XML in the SiMock1 namespace, whose
 * Base_Name is "FIDX". The empty constructor lets the XML serializer create it; the other binds it
 * to a design and an index.
 */
using System;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using System.Xml.Serialization;


namespace Com.ValmeRix.Timing.Device.SiMock1.FrequencyPlan
{
    [Serializable]
    [XmlType(Namespace = "http://timing.example/SiMock1")]
    [FrequencyPlanType]
    public class NDivider : OutputDivider<SiMock1Design, SiMock1ClockOutputConfig>
    {
        public NDivider()
            : base()
        {
        }

        public NDivider(SiMock1Design design, int i)
            : base(design, i)
        {
        }

        public override string Base_Name { get { return "FIDX"; } }
    }
}
