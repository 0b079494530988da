using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;

namespace Com.ValmeRix.Timing.ProgOsc
{
	/// <summary>The settings of the Si57x/Si59x programmable oscillators.</summary>
	public class Si57xSettings
	{
		/// <summary>
		/// The divider and RFREQ settings stand in two register banks: registers 7 to 12 (HP_BW)
		/// and 13 to 18 (LP5fF, the bank used by low-ppm parts). The scripting names are the same
		/// settings under a second name.
		/// </summary>
		public enum Si57xSettingType
		{
			HSDIV_HP_BW, N1_HP_BW, RFREQ_HP_BW,
			HSDIV_LP5fF, N1_LP5fF, RFREQ_LP5fF,
			/// <summary>Recall: reloads the start-up values from NVM into RAM (register 135 bit 0).</summary>
			XO_FREQ_AMD,
			/// <summary>Freeze DCO (register 137 bit 4): held while dividers and RFREQ change.</summary>
			Mode,
			/// <summary>Freeze M (register 135 bit 5).</summary>
			FREEZE_M,
			/// <summary>NewFreq (register 135 bit 6).</summary>
			NEW_FREQ,
			HS_N1_Register_Mode = XO_FREQ_AMD,
			FREEZE_DCO = Mode,
			NOM_TAU_7LSBS = HSDIV_LP5fF, NOM_FREQ_5MSBS = HSDIV_HP_BW,
			FINAL_HS_DIV_1 = N1_LP5fF, FINAL_HS_DIV_2 = N1_HP_BW,
			FINAL_N1_1 = RFREQ_LP5fF, FINAL_N1_2 = RFREQ_HP_BW
		}
	}

	/// <summary>
	/// Si57x/Si59x oscillator: fout = fxtal * RFREQ / (HS_DIV * N1). RFREQ is held with 28
	/// fraction bits, HS_DIV as its value less 4, N1 as its value less 1.
	/// </summary>
	public class Si57x : DUTBase
	{
		private static FieldPart[] Bank(Si57xSettings.Si57xSettingType setting, byte first)
		{
			switch (setting)
			{
				case Si57xSettings.Si57xSettingType.HSDIV_HP_BW:
				case Si57xSettings.Si57xSettingType.HSDIV_LP5fF:
					return new[] { new FieldPart(first, 7, 5) };
				case Si57xSettings.Si57xSettingType.N1_HP_BW:
				case Si57xSettings.Si57xSettingType.N1_LP5fF:
					return new[] { new FieldPart(first, 4, 0), new FieldPart((byte)(first + 1), 7, 6) };
				default:
					return new[] { new FieldPart((byte)(first + 1), 5, 0), new FieldPart((byte)(first + 2), 7, 0), new FieldPart((byte)(first + 3), 7, 0), new FieldPart((byte)(first + 4), 7, 0), new FieldPart((byte)(first + 5), 7, 0) };
			}
		}

		private static FieldPart[] Field(Si57xSettings.Si57xSettingType setting)
		{
			switch (setting)
			{
				case Si57xSettings.Si57xSettingType.HSDIV_HP_BW:
				case Si57xSettings.Si57xSettingType.N1_HP_BW:
				case Si57xSettings.Si57xSettingType.RFREQ_HP_BW:
					return Bank(setting, 7);
				case Si57xSettings.Si57xSettingType.HSDIV_LP5fF:
				case Si57xSettings.Si57xSettingType.N1_LP5fF:
				case Si57xSettings.Si57xSettingType.RFREQ_LP5fF:
					return Bank(setting, 13);
				case Si57xSettings.Si57xSettingType.XO_FREQ_AMD:
					return new[] { new FieldPart(135, 0, 0) };
				case Si57xSettings.Si57xSettingType.Mode:
					return new[] { new FieldPart(137, 4, 4) };
				case Si57xSettings.Si57xSettingType.FREEZE_M:
					return new[] { new FieldPart(135, 5, 5) };
				default:
					return new[] { new FieldPart(135, 6, 6) };
			}
		}

		public ulong ReadSetting(Si57xSettings.Si57xSettingType setting)
		{
			return ReadField(Field(setting));
		}

		public void WriteSetting(Si57xSettings.Si57xSettingType setting, ulong value)
		{
			WriteField(Field(setting), value);
		}

		/// <summary>HS_DIV and N1 as divider values, RFREQ as a real number.</summary>
		public decimal ReadSettingDecimalFormat(Si57xSettings.Si57xSettingType setting)
		{
			ulong raw = ReadSetting(setting);
			switch (setting)
			{
				case Si57xSettings.Si57xSettingType.HSDIV_HP_BW:
				case Si57xSettings.Si57xSettingType.HSDIV_LP5fF:
					return raw + 4;
				case Si57xSettings.Si57xSettingType.N1_HP_BW:
				case Si57xSettings.Si57xSettingType.N1_LP5fF:
					return raw + 1;
				case Si57xSettings.Si57xSettingType.RFREQ_HP_BW:
				case Si57xSettings.Si57xSettingType.RFREQ_LP5fF:
					return (decimal)raw / FrequencyPlan.RfreqScale;
				default:
					return raw;
			}
		}

		public void WriteSettingDecimalFormat(Si57xSettings.Si57xSettingType setting, decimal value)
		{
			switch (setting)
			{
				case Si57xSettings.Si57xSettingType.HSDIV_HP_BW:
				case Si57xSettings.Si57xSettingType.HSDIV_LP5fF:
					WriteSetting(setting, (ulong)(value - 4));
					break;
				case Si57xSettings.Si57xSettingType.N1_HP_BW:
				case Si57xSettings.Si57xSettingType.N1_LP5fF:
					WriteSetting(setting, (ulong)(value - 1));
					break;
				case Si57xSettings.Si57xSettingType.RFREQ_HP_BW:
				case Si57xSettings.Si57xSettingType.RFREQ_LP5fF:
					WriteSetting(setting, (ulong)Math.Round(value * FrequencyPlan.RfreqScale));
					break;
				default:
					WriteSetting(setting, (ulong)value);
					break;
			}
		}
	}
}
