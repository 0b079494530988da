/*
 * Identifies frequency-planner properties: a None placeholder followed by minimum and maximum
 * bounds for Fpfd and Fvco.
 */
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si52200.Misc;
using System;
using System.Numerics;

namespace Com.ValmeRix.Timing.Device.Si52200.FrequencyPlan {
	[Serializable]
	public enum Si52200FreqPlannerPropertyID {
		None,
		Fpfd_Min,
		Fpfd_Max,
		Fvco_Min,
		Fvco_Max,
	}

}
