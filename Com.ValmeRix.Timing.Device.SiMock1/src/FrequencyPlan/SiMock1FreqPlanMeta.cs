using System;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Device.SiMock1.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;


namespace Com.ValmeRix.Timing.Device.SiMock1.FrequencyPlan
{
	public partial class SiMock1FreqPlanMeta
	{
		private SiMock1FreqPlan plan;
		private SiMock1Design design
		{
			get
			{
				return plan.Design;
			}
		}

		public int Num_N_Dividers	{ get { return plan.N.Num_Used; } }


		/// <summary>
		/// The last item of Supported_Grades, so that sequence must not be empty.
		/// </summary>
		public PlanGrade Grade	{ get { return Supported_Grades().Last(); } }


		public SynthesisMode Synthesis_Mode	
		{
			get
			{
				// True whenever no used N divider has a non-integer value, which then gives
				// INTEGER_ONLY.
				bool int_only = plan.N.Count(m => (m.Is_Used && !m.Value.Is_Integer())) == 0;
				return int_only ? SynthesisMode.INTEGER_ONLY : SynthesisMode.NON_INTEGER_AVOIDANCE;
			}
		}

		/// <summary>
		/// The part has the one device grade (SiMock1DeviceGrade.A).
		/// </summary>
		public PlanGrade[] Supported_Grades()
		{
			return new[] { PlanGrade.A };
		}

		public SiMock1FreqPlanMeta(SiMock1FreqPlan plan)
		{
			this.plan = plan;
		}
	}
}
