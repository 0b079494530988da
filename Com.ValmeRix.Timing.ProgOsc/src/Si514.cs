using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;

namespace Com.ValmeRix.Timing.ProgOsc
{
	/// <summary>The settings of the Si514 programmable oscillator.</summary>
	public class Si514Settings
	{
		public enum Si514SettingType
		{
			/// <summary>LP1 loop setting (register 0 bits 7:4).</summary>
			R1_18bits,
			/// <summary>LP2 loop setting (register 0 bits 3:0).</summary>
			R3_18bits,
			/// <summary>Feedback divider M: 9 integer and 29 fraction bits (registers 5 to 9).</summary>
			X32_40bits,
			/// <summary>HS_DIV (register 10 bits 1:0, register 11).</summary>
			XA21_3bits,
			/// <summary>LS_DIV as a power of two (register 10 bits 6:4).</summary>
			XA24_5bits,
			/// <summary>Applies the loop settings at once (register 132 bit 1).</summary>
			X55_1bit,
			/// <summary>FCAL: starts the calibration that takes the new plan (register 132 bit 0).</summary>
			X57_1bit
		}
	}

	/// <summary>Si514 oscillator: fout = fxo * M / (HS_DIV * LS_DIV).</summary>
	public class Si514 : DUTBase
	{
		private static FieldPart[] Field(Si514Settings.Si514SettingType setting)
		{
			switch (setting)
			{
				case Si514Settings.Si514SettingType.R1_18bits: return new[] { new FieldPart(0, 7, 4) };
				case Si514Settings.Si514SettingType.R3_18bits: return new[] { new FieldPart(0, 3, 0) };
				case Si514Settings.Si514SettingType.X32_40bits:
					return new[] { new FieldPart(9, 5, 0), new FieldPart(8, 7, 5), new FieldPart(8, 4, 0), new FieldPart(7, 7, 0), new FieldPart(6, 7, 0), new FieldPart(5, 7, 0) };
				case Si514Settings.Si514SettingType.XA21_3bits: return new[] { new FieldPart(10, 1, 0), new FieldPart(11, 7, 0) };
				case Si514Settings.Si514SettingType.XA24_5bits: return new[] { new FieldPart(10, 6, 4) };
				case Si514Settings.Si514SettingType.X55_1bit: return new[] { new FieldPart(132, 1, 1) };
				default: return new[] { new FieldPart(132, 0, 0) };
			}
		}

		public ulong ReadSetting(Si514Settings.Si514SettingType setting)
		{
			return ReadField(Field(setting));
		}

		public void WriteSetting(Si514Settings.Si514SettingType setting, ulong value)
		{
			WriteField(Field(setting), value);
		}

		/// <summary>M as a real number, LS_DIV as its divider value, the others as they are.</summary>
		public decimal ReadSettingDecimalFormat(Si514Settings.Si514SettingType setting)
		{
			ulong raw = ReadSetting(setting);
			if (setting == Si514Settings.Si514SettingType.X32_40bits)
				return raw / Si514FrequencyPlan.MScale;
			if (setting == Si514Settings.Si514SettingType.XA24_5bits)
				return 1UL << (int)raw;
			return raw;
		}

		public void WriteSettingDecimalFormat(Si514Settings.Si514SettingType setting, decimal value)
		{
			if (setting == Si514Settings.Si514SettingType.X32_40bits)
				WriteSetting(setting, (ulong)Math.Round(value * Si514FrequencyPlan.MScale));
			else if (setting == Si514Settings.Si514SettingType.XA24_5bits)
				WriteSetting(setting, (ulong)Math.Round(Math.Log((double)value, 2)));
			else
				WriteSetting(setting, (ulong)value);
		}
	}

	/// <summary>One Si514 divider combination.</summary>
	public class Si514FrequencyPlanValues
	{
		public double fout;
		public double fvco;
		public long fxo;
		public int hs_div;
		public int ls_div;
		/// <summary>fvco / fxo.</summary>
		public double Mreal;
		/// <summary>The loop settings LP1 and LP2 for this M.</summary>
		public int RL1;
		public int RL3;
	}

	public class Si514FrequencyPlanList : List<Si514FrequencyPlanValues>
	{
		public Si514FrequencyPlanValues Item(int index)
		{
			return this[index];
		}
	}

	/// <summary>
	/// Si514 frequency planning: fvco = fout * HS_DIV * LS_DIV in the VCO range, M = fvco / fxo.
	/// HS_DIV is even from 10 to 1022, LS_DIV a power of two up to 32.
	/// </summary>
	public class Si514FrequencyPlan
	{
		public const decimal MScale = 536870912m; // 2^29
		public static readonly int[] LsDividers = { 1, 2, 4, 8, 16, 32 };

		public long FvcoMinHz = 2080000000L;
		public long FvcoMaxHz = 2500000000L;
		public long Fxo = 31980000L;

		/// <summary>LP1 and LP2 by the M range they fall in.</summary>
		public static void LoopSettings(double m, out int lp1, out int lp2)
		{
			if (m < 67.859763463) { lp1 = 2; lp2 = 2; }
			else if (m < 72.937624981) { lp1 = 2; lp2 = 3; }
			else if (m < 75.843265046) { lp1 = 3; lp2 = 3; }
			else if (m < 78.173858662) { lp1 = 3; lp2 = 4; }
			else { lp1 = 4; lp2 = 4; }
		}

		public Si514FrequencyPlanValues GetPlan(double foutHz, int hs_div, int ls_div)
		{
			var plan = new Si514FrequencyPlanValues() { fout = foutHz, fxo = Fxo, hs_div = hs_div, ls_div = ls_div };
			plan.fvco = foutHz * hs_div * ls_div;
			plan.Mreal = plan.fvco / Fxo;
			LoopSettings(plan.Mreal, out plan.RL1, out plan.RL3);
			return plan;
		}

		/// <summary>Every valid divider pair for the output, lowest VCO frequency first.</summary>
		public Si514FrequencyPlanList FindAllSolutions(double foutHz)
		{
			var list = new Si514FrequencyPlanList();
			if (foutHz <= 0)
				return list;
			foreach (int ls_div in LsDividers)
			{
				for (int hs_div = 10; hs_div <= 1022; hs_div += 2)
				{
					double fvco = foutHz * hs_div * ls_div;
					if (fvco >= FvcoMinHz && fvco <= FvcoMaxHz)
						list.Add(GetPlan(foutHz, hs_div, ls_div));
				}
			}
			list.Sort((a, b) => a.fvco.CompareTo(b.fvco));
			return list;
		}

		/// <summary>The feedback divider (register value) moved by ppm parts per million.</summary>
		public static double CalculateSmallFrequencyChange(long m, double ppm)
		{
			return Math.Round(m * (1.0 + ppm / 1000000.0));
		}

		/// <summary>A frequency moved by ppm parts per million.</summary>
		public static decimal CalculateSmallFrequencyChangeDecimal(decimal frequencyHz, double ppm)
		{
			return frequencyHz * (1m + (decimal)ppm / 1000000m);
		}
	}
}
