/*
 * Typed list of NDivider entries for a SiMock1 design. The count constructor passes the design and
 * the number of dividers to the base list, and the empty one lets serialization create it.
 */
using System;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;


namespace Com.ValmeRix.Timing.Device.SiMock1.FrequencyPlan
{
	[Serializable]
	[FrequencyPlanType]
	public class NDividerList : OutputDividerList<SiMock1Design, SiMock1ClockOutputConfig, NDivider>
	{
        public NDividerList()
            : base()
        {
        }

		public NDividerList(SiMock1Design design, int count)
            : base(design, count)
        {
        }
	}
}
