using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Logging
{
	/// <summary>
	/// The single sources and targets a combination of log flags names: each one-bit member the
	/// value holds (All and Standard give their parts).
	/// </summary>
	public static class LogFlags
	{
		public static IEnumerable<LogSource> Flatten(this LogSource value)
		{
			return Single_Bits(value);
		}

		public static IEnumerable<LogTo> Flatten(this LogTo value)
		{
			return Single_Bits(value);
		}

		static IEnumerable<T> Single_Bits<T>(T value) where T : struct
		{
			long bits = Convert.ToInt64(value);
			var seen = new HashSet<long>();
			foreach (T member in Enum.GetValues(typeof(T)))
			{
				long m = Convert.ToInt64(member);
				if (m != 0 && (m & (m - 1)) == 0 && (bits & m) == m && seen.Add(m))
					yield return member;
			}
		}
	}
}
