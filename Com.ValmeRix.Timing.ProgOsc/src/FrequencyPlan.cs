using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.ProgOsc
{
	/// <summary>Si57x speed grades: the highest output each allows (A is the fastest).</summary>
	public enum SpeedGrade
	{
		Unspecified,
		A,
		B,
		C,
		SPEED_GRADE_MAX = A
	}

	/// <summary>An output frequency range in MHz.</summary>
	public class FreqRange
	{
		public double FreqMin;
		public double FreqMax;

		/// <summary>
		/// The outputs reachable from a DCO range: the highest with HS_DIV 4 and N1 1, the lowest
		/// with the largest dividers (HS_DIV 11, N1 128).
		/// </summary>
		public static FreqRange CalculateRangeWith4(long foscMinHz, long foscMaxHz)
		{
			return new FreqRange() { FreqMin = foscMinHz / (11.0 * 128) / 1000000.0, FreqMax = foscMaxHz / 4.0 / 1000000.0 };
		}
	}

	/// <summary>One divider combination for an output frequency.</summary>
	public class FrequencyPlanValues
	{
		public long fout;
		public long fxtal;
		/// <summary>The DCO frequency, fout * hs_div * n1.</summary>
		public long fosc;
		public int hs_div;
		public int n1;
		/// <summary>fosc / fxtal.</summary>
		public double rfreq;
		/// <summary>False when HS_DIV goes above 9 (the dividers the speed grades allow stop there).</summary>
		public bool validDivider;
	}

	public class FrequencyPlanList : List<FrequencyPlanValues>
	{
		public FrequencyPlanValues Item(int index)
		{
			return this[index];
		}
	}

	/// <summary>
	/// Frequency planning of the Si57x/Si59x: fosc = fout * HS_DIV * N1 must lie in the DCO range,
	/// and RFREQ = fosc / fxtal. HS_DIV is one of 4, 5, 6, 7, 9, 11; N1 is 1 or an even number up
	/// to 128.
	/// </summary>
	public class FrequencyPlan
	{
		public const decimal RfreqScale = 268435456m; // 2^28
		public static readonly int[] HsDividers = { 11, 9, 7, 6, 5, 4 };

		public long FoscMinHz = 4850000000L;
		public long FoscMaxHz = 5670000000L;

		static bool ValidN1(int n1)
		{
			return n1 == 1 || (n1 % 2 == 0 && n1 >= 2 && n1 <= 128);
		}

		/// <summary>The highest output the speed grade allows.</summary>
		public static long MaxOutputHz(SpeedGrade grade)
		{
			switch (grade)
			{
				case SpeedGrade.B: return 810000000L;
				case SpeedGrade.C: return 280000000L;
				default: return 1417500000L;
			}
		}

		FrequencyPlanValues Plan(long fout, long fxtal, int hs_div, int n1)
		{
			long fosc = fout * hs_div * n1;
			return new FrequencyPlanValues()
			{
				fout = fout,
				fxtal = fxtal,
				fosc = fosc,
				hs_div = hs_div,
				n1 = n1,
				rfreq = (double)fosc / fxtal,
				validDivider = hs_div <= 9
			};
		}

		/// <summary>
		/// Every HS_DIV and N1 pair that puts the DCO in range, lowest DCO frequency first (the
		/// lowest-power plan).
		/// </summary>
		public FrequencyPlanList FindSolution(long foutHz, long fxtalHz)
		{
			var list = new FrequencyPlanList();
			if (foutHz <= 0 || fxtalHz <= 0)
				return list;
			foreach (int hs_div in HsDividers)
			{
				for (int n1 = 1; n1 <= 128; n1++)
				{
					if (!ValidN1(n1))
						continue;
					long fosc = foutHz * hs_div * n1;
					if (fosc >= FoscMinHz && fosc <= FoscMaxHz)
						list.Add(Plan(foutHz, fxtalHz, hs_div, n1));
				}
			}
			list.Sort((a, b) => a.fosc != b.fosc ? a.fosc.CompareTo(b.fosc) : b.hs_div.CompareTo(a.hs_div));
			return list;
		}

		/// <summary>As FindSolution, for outputs the speed grade allows.</summary>
		public FrequencyPlanList FindSolution(long foutHz, long fxtalHz, SpeedGrade grade)
		{
			if (foutHz > MaxOutputHz(grade))
				return new FrequencyPlanList();
			return FindSolution(foutHz, fxtalHz);
		}

		/// <summary>
		/// The crystal frequency behind a running output: fxtal = fout * HS_DIV * N1 / RFREQ.
		/// </summary>
		public FrequencyPlanValues FindSolution(long foutHz, int hs_div, int n1, double rfreq)
		{
			long fosc = foutHz * hs_div * n1;
			return new FrequencyPlanValues()
			{
				fout = foutHz,
				fosc = fosc,
				hs_div = hs_div,
				n1 = n1,
				rfreq = rfreq,
				fxtal = rfreq > 0 ? (long)Math.Round(fosc / rfreq) : 0,
				validDivider = hs_div <= 9
			};
		}

		/// <summary>The plan for an output with the dividers chosen by the user.</summary>
		public FrequencyPlanValues FindSolutionForDividerChange(long foutHz, int hs_div, int n1, long fxtalHz)
		{
			return Plan(foutHz, fxtalHz, hs_div, n1);
		}

		/// <summary>The plans whose dividers are valid and whose output the speed grade allows.</summary>
		public FrequencyPlanList RemoveInvalidDividers(FrequencyPlanList solutions, SpeedGrade grade)
		{
			var list = new FrequencyPlanList();
			foreach (FrequencyPlanValues plan in solutions)
				if (plan.validDivider && plan.fout <= MaxOutputHz(grade))
					list.Add(plan);
			return list;
		}

		/// <summary>RFREQ (register value) moved by ppm parts per million.</summary>
		public static long CalculateSmallFrequencyChange(long rfreq, double ppm)
		{
			return (long)Math.Round(rfreq * (1.0 + ppm / 1000000.0));
		}

		/// <summary>A frequency moved by ppm parts per million.</summary>
		public static double CalculateSmallFrequencyChangeDecimal(long frequencyHz, double ppm)
		{
			return frequencyHz * (1.0 + ppm / 1000000.0);
		}
	}
}
