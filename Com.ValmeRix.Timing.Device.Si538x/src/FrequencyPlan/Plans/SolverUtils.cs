using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
	/// <summary>
	/// Helpers of the Si538x solvers' searches: the greatest common divisor of frequencies, and the
	/// searches' cancel point.
	/// </summary>
	internal static class SolverUtils
	{
		/// <summary>
		/// Where a long search may stop when asked to. The framework's solvers offer no cancel (the
		/// planner runs a search to its end), so there is nothing to stop for.
		/// </summary>
		public static void Check_Cancel()
		{
		}

		public static RationalFraction Gcd(RationalFraction a, RationalFraction b)
		{
			return RationalFraction.GCD(a, b);
		}

		public static RationalFraction Gcd(IList<RationalFraction> values)
		{
			return values.Aggregate(Gcd);
		}
	}

	/// <summary>The solvers' debug figures in engineering notation.</summary>
	internal static class Calculate
	{
		public static string ToEngineeringFormat(double value, int sig_figs)
		{
			return value.EngineeringFormat(sig_figs);
		}
	}

	/// <summary>The Si5345 solver's loop check: the solvers' cancel point.</summary>
	internal static class LoopMonitor
	{
		public static void Check()
		{
			SolverUtils.Check_Cancel();
		}
	}
}
