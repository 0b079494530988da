/*
 * Pairs an output's requested frequency with the one a plan achieves. It formats the achieved
 * value, optionally followed by the relative error in percent.
 */
using System;
using System.Linq;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
	[Serializable]
	public class FreqPlanOutputFrequency
	{
		public FreqPlanOutputFrequency() { }

		public FreqPlanOutputFrequency(string name, RationalFraction desired, RationalFraction actual)
		{
			Name = name;
			Desired = desired;
			Actual = actual;
		}

		public FreqPlanOutputFrequency(IClock output, RationalFraction actual)
		{
			Name = output.Name;
			Desired = output.Frequency;
			Actual = actual;
		}

		public string Name { get; set; }
		public RationalFraction Desired { get; set; }
		public RationalFraction Actual { get; set; }		
		/// <summary>
		/// Percent deviation relative to the request: desired 100 and actual 100.05 give 0.05.
		/// </summary>
		public double Error => (double)((RationalFraction.ABS((Actual - Desired) / Desired)) * 100);
		public bool Has_Error => Desired != Actual;
			

		public override string ToString() => ToString(true);


		public string ToString(bool include_error)
		{
			if (Actual == null || Desired == null)
				return string.Empty;

			// With include_error false, the format is "{0}{1}" and the null argument formats as
			// empty, so only the frequency appears.
			string err_str = include_error ? ToErrorString() : null;
			var str = "{0}"  // actual freq
					+ (include_error ? " ({1})" : "{1}");

			return string.Format(str,
				Actual.ToFreqString(RationalFraction.FormatMode.Fixed, RationalFraction.HOL.All, 5), err_str);
		}

		public string ToErrorString()
		{
			// Below 0.1 the percent is shown in scientific form; otherwise it is shown
			// in decimal form.
			if (Error < 0.1)
				return ((double?)Error).ToScientificString(0);
			return ((double?)Error).ToDecimalString(2, 4);
		}
	}
}
