/*
 * Works out plan-level facts from the SiMock2FreqPlan it wraps: the grades on offer, the grade in
 * use, and whether synthesis is integer or fractional. Nothing is cached, so every read reflects
 * the plan's N dividers at that moment.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Data;

namespace Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan
{
    public partial class SiMock2FreqPlanMeta
    {
        private SiMock2FreqPlan _Plan;
        private SiMock2Design Design
        {
            get { return _Plan.Design; }
        }

        public SiMock2FreqPlanMeta(SiMock2FreqPlan plan)
        {
            _Plan = plan;
        }

        /// <summary>
        /// The part has the one device grade (SiMock2DeviceGrade.A).
        /// </summary>
        public PlanGrade[] Supported_Grades()
        {
            return new[] { PlanGrade.A };
        }

        public PlanGrade Grade
        {
            // Supported_Grades has a single element, so the last one, and therefore the grade, is
            // always A.
            get { return Supported_Grades().Last(); }
        }

        public SynthesisMode Synthesis_Mode
        {
            get
            {
                // One used N divider whose Value fails IZ makes the mode Fractional. Unused
                // dividers are ignored, so if no divider is used the mode is Integer.
                if (_Plan.N.Count(x => x.Is_Used && !x.Value.IZ()) > 0)
                {
                    return SynthesisMode.Fractional;
                }
                else
                {
                    return SynthesisMode.Integer;
                }
            }
        }
    }
}
