/*
 * Holds the data of a clock frequency plan and ranks candidate plans. FreqPlanComponents keeps the
 * input frequency, the input divider P0, the PLL values and four output channels. The PLL values
 * are the phase-detector input, the VCO frequency and the feedback divider, each kept as a
 * RationalFraction. Its constructors derive whichever PLL value is not given from the others.
 * Three IComparer properties order plans by how many dividers are whole numbers, then by how far
 * the VCO frequency is from 2.5 GHz, with bestChannel and order as tie-breakers. The To...String
 * methods render a plan as text and delegate per-channel text to OutputClockComponents.
 */
using RationalFraction = Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.LegacyRationalFraction;
using System;
using System.Collections.Generic;
using System.Collections;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	/// <summary>
	/// Static limits for plan searches, shared process-wide; none is readonly except ODs, so a
	/// change made anywhere is seen by every caller.
	/// </summary>
	public class Common
	{
		/// <summary>
		/// These limits have no initializer, so they read as 0 until some code assigns them.
		/// </summary>
		public static byte MAX_OUTPUT_CLKS;
		public static int MINIMUM_INTDIV;
		public static int MAXIMUM_INTDIV;
		/// <summary>
		/// The VCO range runs from 2.2 GHz to 2.84 GHz and is expressed in hertz.
		/// </summary>
		public static long MAXIMUM_FVCO_HZ = 2840000000;
		public static long MINIMUM_FVCO_HZ = 2200000000;
		public static long MAXIMUM_PFD_INPUT;
		/// <summary>
		/// Candidate output divider values, as powers of two ordered from largest to smallest.
		/// </summary>
		public static readonly int[] ODs = { 32, 16, 8, 4, 2, 1 };
	}

	public class FreqPlanComponents
	{
		/// <summary>
		/// Last tie-breaker in both VCO-distance comparers: when all other keys are equal, the
		/// smaller order sorts first.
		/// </summary>
		public int order;
		public byte dividerP0;
		public byte dividerP1;
		public InputModeType inputModeClkin;
		public InputModeType inputModeFdbk;
		public MuxOutType muxOutRef;
		public MuxOutType muxOutFb;

		/// <summary>
		/// Feedback divider ratio, held so that fvcoFrac = dividerFBID × pfdInFrac; the
		/// constructors and SetPLL keep this relation.
		/// </summary>
		public RationalFraction dividerFBID;
		public RationalFraction finFrac;
		public RationalFraction fdbkFrac;
		public RationalFraction fvcoFrac;
		public RationalFraction pfdInFrac;

		public OutputClockComponents[] outClks;

		/// <summary>
		/// Number of leading channels that GetNumberOfIntegerDividers inspects; it must stay at
		/// most 4, or GetOutputChannel throws during the count.
		/// </summary>
		public byte channelsUsedCount;
		public bool usePLL;
		/// <summary>
		/// Third sort key in DividerCountAndAbsFvcoTo2G5AscendingSorter, where the smaller value
		/// sorts first.
		/// </summary>
		public Int32 bestChannel;
		public Boolean isPLLPoweredOn;
		public Boolean useInternalFB;

		/// <summary>
		/// Fills all four channel slots and sets both pre-dividers to 1 and the PLL flags to off.
		/// fdbkFrac and dividerFBID start as zero fractions, while finFrac, fvcoFrac and pfdInFrac
		/// stay null until a later constructor or SetPLL assigns them.
		/// </summary>
		public FreqPlanComponents()
		{
			this.outClks = new OutputClockComponents[4];
			this.outClks[0] = new OutputClockComponents();
			this.outClks[1] = new OutputClockComponents();
			this.outClks[2] = new OutputClockComponents();
			this.outClks[3] = new OutputClockComponents();
			this.dividerP0 = 1;
			this.dividerP1 = 1;
			this.usePLL = false;
			this.useInternalFB = true;
			this.channelsUsedCount = 0;
			this.bestChannel = 0;
			this.isPLLPoweredOn = false;

			this.fdbkFrac = new RationalFraction(0);
			this.dividerFBID = new RationalFraction(0);
		}

		public FreqPlanComponents(long inputFreqHz)
			: this()
		{
			this.finFrac = new RationalFraction(inputFreqHz);
		}

		public FreqPlanComponents(RationalFraction inputFreqHz)
			: this()
		{
			this.finFrac = inputFreqHz;
		}

		/// <summary>
		/// P0 is only stored here: the phase-detector input is taken as given and is not recomputed
		/// as finFrac / P0.
		/// </summary>
		public FreqPlanComponents(RationalFraction inputFreqHz, RationalFraction pfdInput, RationalFraction fvcoHz, byte P0)
			: this(inputFreqHz)
		{

			dividerP0 = P0;
			this.SetPLL(pfdInput, fvcoHz);
		}

		/// <summary>
		/// Derives the PLL from the input and the feedback divider. For example, fin 50 MHz with P0
		/// 2 gives pfdInFrac 25 MHz, and with dividerFBID 100 that gives fvcoFrac 2.5 GHz.
		/// </summary>
		public FreqPlanComponents(RationalFraction inputFreqHz, RationalFraction dividerFBID, byte P0)
			: this(inputFreqHz)
		{

			this.dividerP0 = P0;
			this.pfdInFrac = this.finFrac / new RationalFraction(this.dividerP0);
			this.dividerFBID = dividerFBID;
			this.fvcoFrac = this.dividerFBID * this.pfdInFrac;
			this.usePLL = true;
			this.isPLLPoweredOn = true;
			this.useInternalFB = true;
		}

		/// <summary>
		/// Derives the feedback divider as fvco / pfd, so 2.5 GHz over 25 MHz gives 100. It also
		/// marks the PLL as used and powered and selects internal feedback. fvcoHz is wrapped in a
		/// new fraction, while pfdInput is stored as passed.
		/// </summary>
		public void SetPLL(RationalFraction pfdInput, RationalFraction fvcoHz)
		{
			this.pfdInFrac = pfdInput;
			this.fvcoFrac = new RationalFraction(fvcoHz);
			this.dividerFBID = this.fvcoFrac / this.pfdInFrac;
			this.usePLL = true;
			this.isPLLPoweredOn = true;
			this.useInternalFB = true;
		}

		/// <summary>
		/// Copies every field. The five fraction fields are copied through Clone, so finFrac,
		/// fvcoFrac and pfdInFrac must already be assigned, or a NullReferenceException is thrown.
		/// </summary>
		public object Clone()
		{
			FreqPlanComponents copy = new FreqPlanComponents();
			copy.bestChannel = this.bestChannel;
			copy.channelsUsedCount = this.channelsUsedCount;
			copy.dividerFBID = (RationalFraction)this.dividerFBID.Clone();
			copy.dividerP0 = this.dividerP0;
			copy.dividerP1 = this.dividerP1;
			copy.fdbkFrac = (RationalFraction)this.fdbkFrac.Clone();
			copy.finFrac = (RationalFraction)this.finFrac.Clone();
			copy.fvcoFrac = (RationalFraction)this.fvcoFrac.Clone();
			copy.inputModeClkin = this.inputModeClkin;
			copy.inputModeFdbk = this.inputModeFdbk;
			copy.isPLLPoweredOn = this.isPLLPoweredOn;
			copy.muxOutFb = this.muxOutFb;
			copy.muxOutRef = this.muxOutRef;
			copy.order = this.order;
			// Each channel is cloned too, so changing a channel of the copy leaves this plan as it
			// is.
			copy.outClks = Array.ConvertAll(this.outClks, c => (OutputClockComponents)c?.Clone());
			copy.pfdInFrac = (RationalFraction)this.pfdInFrac.Clone();
			copy.useInternalFB = this.useInternalFB;
			copy.usePLL = this.usePLL;
			return copy;
		}

		/// <summary>
		/// Sorts plans that have more whole-number output dividers first; the feedback divider is
		/// not counted.
		/// </summary>
		public static System.Collections.IComparer IntIDCounterDescending
		{
			get
			{
				return new IntIDCounterDescendingComparer();
			}
		}

		/// <summary>
		/// Counts the first channelsUsedCount output channels whose divider is a whole number. For
		/// example, with 3 channels used and dividers 10, 12.5 and 20, the count is 2.
		/// </summary>
		public byte GetNumberOfIntegerDividers()
		{
			byte newCount = 0;
			for (byte i = 0; i < this.channelsUsedCount; i++)
			{
				if (this.GetOutputChannel(i).dividerID.IsWholeNumber() == true)
				{
					newCount++;
				}

			}
			return newCount;
		}

		/// <summary>
		/// Counts the same channels as GetNumberOfIntegerDividers and adds one when the PLL
		/// feedback divider is also a whole number.
		/// </summary>
		public byte GetNumberOfIntegerDividersAll()
		{
			byte newCount = 0;
			for (byte i = 0; i < this.channelsUsedCount; i++)
			{
				if (this.GetOutputChannel(i).dividerID.IsWholeNumber() == true)
				{
					newCount++;
				}

			}
			if (this.dividerFBID.IsWholeNumber() == true)
			{
				newCount += 1;
			}
			return newCount;
		}

		/// <summary>
		/// Sorts plans first by their count of whole-number dividers, feedback divider included and
		/// most first. Ties are broken by VCO distance from 2.5 GHz (nearest first), then by
		/// bestChannel and then by order.
		/// </summary>
		public static System.Collections.IComparer DividerCountAndAbsFvcoTo2G5AscendingSorter
		{

			get
			{
				return new DividerCountAndAbsFvcoTo2G5AscendingComparer();
			}
		}

		/// <summary>
		/// Sorts plans by VCO distance from 2.5 GHz (nearest first), and then by order.
		/// </summary>
		public static System.Collections.IComparer AbsFvcoTo2G5AscendingSorter
		{

			get
			{
				return new AbsFvcoTo2G5AscendingComparer();
			}
		}

		/// <summary>
		/// valid value 0, 1, 2, 3
		/// </summary>
		public OutputClockComponents GetOutputChannel(byte channel)
		{
			// channel is a byte, so it can never be negative and only the upper bound needs
			// checking.
			if (channel > 3)
			{
				throw new ArgumentOutOfRangeException("FreqPlanComponents", "Channel Index = " + channel.ToString());
			}
			return this.outClks[channel];
		}


		/// <param name="channel"> 0, 1, 2, 3</param>
		/// <exception cref="ArgumentOutOfRangeException">Thrown when channel is out of 0 to 3.</exception>
		public Boolean IsOutputChannelEnabled(byte channel)
		{
			if (channel > 3)
			{
				throw new ArgumentOutOfRangeException("FreqPlanComponents", "Channel Index = " + channel.ToString());
			}
			// A channel counts as enabled exactly when its output-divider input mode is anything
			// other than NoClk.
			return !(this.outClks[channel].odInputMode == OutputClockComponents.ODInputModeType.NoClk);

		}

		/// <param name="channel"> 0, 1, 2, 3</param>
		/// <exception cref="ArgumentOutOfRangeException">Thrown when channel is out of 0 to 3.</exception>
		public void SetOutputChannel(byte channel, OutputClockComponents outClk)
		{
			if (channel > 3)
			{
				throw new ArgumentOutOfRangeException("FreqPlanComponents", "Channel Index = " + channel.ToString());
			}
			// The slot is replaced and not copied, so later changes to outClk show up in this
			// plan; a null stored here is skipped by the To...String methods.
			this.outClks[channel] = outClk;
		}

		public override string ToString()
		{
			string aString = "";
			// Frequencies are formatted with the current culture, so separators differ by locale;
			// only ToRegMapFileString fixes the invariant culture.
			aString = "0001 FIN " + (this.finFrac.ConvertToDouble() / 1e6).ToString("#,##0.000000") + " MHz\r\n" +
				"0002 " + this.inputModeClkin.ToString() + "\r\n" +
				"0003 P0 " + this.dividerP0.ToString() + "\r\n" +
				"0004 MUXOUT " + this.muxOutRef.ToString() + "\r\n" +
				"0011 IDIV&FRAC FBCK " + (this.fdbkFrac.ConvertToDouble() / 1e6).ToString("#,##0.000000") + " MHz\r\n" +
				"0012 " + this.inputModeFdbk.ToString() + "\r\n" +
				"0013 P1 " + this.dividerP1.ToString() + "\r\n" +
				"0014 MUXOUT " + this.muxOutFb.ToString() + "\r\n";

			if (this.usePLL == true)
			{
				aString = aString +
					"0005 PFDIN " + (this.pfdInFrac.ConvertToDouble() / 1e6).ToString("#,##0.000000") + " MHz\r\n" +
					"0006 FVCO " + (this.fvcoFrac.ConvertToDouble() / 1e9).ToString("#,##0.000000000") + " GHz\r\n" +
					"0007 PLLFB (1/" + this.dividerFBID.ToString() + ")" + " = " + (this.dividerFBID.ConvertToDouble()).ToString("0.000") + " ";
				if (this.useInternalFB == true)
				{
					aString += "Internal\r\n";
				}
				else
				{
					aString += "Feedback\r\n";
				}

				// The HSDIV line shows the VCO frequency divided by 8, so 2.5 GHz prints as 312.5.
				aString += "0009 HSDIV " + "FOUT" + " = " + (this.fvcoFrac.ConvertToDouble() / 8 / 1e6).ToString("#,##0.000000000") + "\r\n";
			}
			
			// out clock infos
			aString += "\r\n";
			// Null channel slots are skipped, so the channel numbers shown can have gaps.
			for (byte i = 0; i < this.outClks.Length; i++)
			{
				if (this.outClks[i] != null)
				{
					aString += "\r\nChannel " + i.ToString() + "\r\n" + this.outClks[i].ToString() + "\r\n";
				}
			}
			return aString;
		}

		public string ToCustomerString()
		{
			string aString = "";
			aString = "IN\t" + (this.finFrac.ConvertToDouble() / 1e6).ToString("#,##0.000000") + "\t" +
				"/" + this.dividerP0.ToString() + "\r\n";
			// Only these four input modes print a line; any other mode adds nothing under the IN
			// line.
			if (this.inputModeClkin == InputModeType.CMOS_SSTL_HSTL)
			{
				aString += "Buffered-2\r\n";
			}
			else if (this.inputModeClkin == InputModeType.LVDS_LVPECL_HCSL)
			{
				aString += "Buffered-1\r\n";
			}
			else if (this.inputModeClkin == InputModeType.XTAL)
			{
				aString += "Crystal-Resonator\r\n";
			}
			else if (this.inputModeClkin == InputModeType.OFF)
			{
				aString += "Off\r\n";
			}

			aString += "FB\t" + (this.fdbkFrac.ConvertToDouble() / 1e6).ToString("#,##0.000000") + "\t" +
				"/" + this.dividerP1.ToString() + "\r\n";
			if (this.inputModeFdbk == InputModeType.CMOS_SSTL_HSTL)
			{
				aString += "Buffered-2\r\n";
			}
			else if (this.inputModeFdbk == InputModeType.LVDS_LVPECL_HCSL)
			{
				aString += "Buffered-1\r\n";
			}
			else if (this.inputModeFdbk == InputModeType.XTAL)
			{
				aString += "Crystal-Resonator\r\n";
			}
			else if (this.inputModeFdbk == InputModeType.OFF)
			{
				aString += "Off\r\n";
			}


			if (this.usePLL == true)
			{
				aString = aString +
					"\tFVCO\t" + (this.fvcoFrac.ConvertToDouble() / 1e9).ToString("#,##0.000000000") + "\r\n" +
					"\tPFDIN\t" + (this.pfdInFrac.ConvertToDouble() / 1e6).ToString("#,##0.000000") + "\r\n" +
					"\tPLLFB\t" + "(1 / " + this.dividerFBID.ToString() + ") = " + (dividerFBID.ConvertToDouble()).ToString("0.000") + "\r\n" ;
					
			}
			aString += "\r\n";
			for (byte i = 0; i < this.outClks.Length; i++)
			{
				if (this.outClks[i] != null)
				{
					aString += "\r\n\tChannel " + i.ToString() + "\r\n" + this.outClks[i].ToCustomerString() + "\r\n";
				}
			}
			return aString;
		}

		public string ToCustomerStringSi5335()
		{
			string aString = "";
			aString = "IN\t" + (this.finFrac.ConvertToDouble() / 1e6).ToString("#,##0.000000") + "\r\n";
			if (this.inputModeClkin == InputModeType.CMOS_SSTL_HSTL)
			{
				aString += "Buffered-2\r\n";
			}
			else if (this.inputModeClkin == InputModeType.LVDS_LVPECL_HCSL)
			{
				aString += "Buffered-1\r\n";
			}
			else if (this.inputModeClkin == InputModeType.XTAL)
			{
				aString += "Crystal-Resonator\r\n";
			}

			if (this.usePLL == true)
			{
				// Shows the feedback divider divided by P0; for example, dividerFBID 100 with P0 2
				// prints 50.
				RationalFraction preDBL = this.dividerFBID / new RationalFraction(this.dividerP0);
				aString = aString +
					"\tFVCO\t" + (this.fvcoFrac.ConvertToDouble() / 1e9).ToString("#,##0.000000000") + "\r\n" +
					"\tPFDIN\t" + (this.pfdInFrac.ConvertToDouble() / 1e6).ToString("#,##0.000000") + "\r\n" +
					"\tPLLFB\t" + "(" + preDBL.ToString() + ") = " +
					(preDBL.ConvertToDouble()).ToString("0.000") + "\r\n";
			}
			// for each clock out
			aString += "\r\n";
			for (byte i = 0; i < this.outClks.Length; i++)
			{
				if (this.outClks[i] != null)
				{
					aString += "\r\n\tChannel " + i.ToString() + "\r\n" + this.outClks[i].ToCustomerStringSi5335() + "\r\n";
				}
			}
			return aString;
		}

		public string ToCustomerStringSi5356()
		{
			string aString = "";
			byte customerIndex = 0;
			// In CMOS_SSTL_HSTL feedback mode, the FB input and P1 are shown in place of the IN
			// line.
			if (this.inputModeFdbk == InputModeType.CMOS_SSTL_HSTL) // means needs to show the FB input Clock
			{
				aString = "FB\t" + (this.fdbkFrac.ConvertToDouble() / 1e6).ToString("#,##0.000000") +
					"\t" +
					"/" + this.dividerP1.ToString() + "\r\n";
			}
			else
			{
				aString = "IN\t" + (this.finFrac.ConvertToDouble() / 1e6).ToString("#,##0.000000") + "\r\n";

			}

			if (this.usePLL == true)
			{
				aString = aString +
					"PLLFB(N)\t" + this.dividerFBID.ToString() + "\t" +
						this.dividerFBID.ConvertToDouble().ToString("0.000") + "\r\n" +
					"FVCO\t" + (this.fvcoFrac.ConvertToDouble() / 1e9).ToString("#,##0.000000000") + "\r\n";
			}
			aString += "\r\n";
			for (byte i = 0; i < this.outClks.Length; i++)
			{
				if (this.outClks[i] != null)
				{
					// Each internal channel is shown as a pair of numbers 2i and 2i+1, so channel
					// 1 prints as "Channel 2&3".
					customerIndex = (byte)((i) * 2);
					aString += "\r\n\tChannel " + customerIndex.ToString() + "&" + (customerIndex + 1).ToString() + "\r\n" +
						this.outClks[i].ToCustomerStringSi5356() + "\r\n";
				}
			}
			return aString;
		}

		public string ToRegMapFileString(string commentFlag = "#")
		{
			string aString = "";
			// Formats with the invariant culture so that the decimal separator is always a period,
			// whatever the machine locale.
			aString = commentFlag + " FIN " + (this.finFrac.ConvertToDouble() / 1e6).ToString("#,##0.000000", System.Globalization.CultureInfo.InvariantCulture) + "\r\n" +
				commentFlag + " Input Clock Mode (CLKIN) " + this.inputModeClkin.ToString() + "\r\n" +
				commentFlag + " P0 " + this.dividerP0.ToString() + "\r\n" +
				commentFlag + " MUXOUT " + this.muxOutRef.ToString() + "\r\n" +
				commentFlag + " FBCK " + (this.fdbkFrac.ConvertToDouble() / 1e6).ToString("#,##0.000000", System.Globalization.CultureInfo.InvariantCulture) + "\r\n" +
				commentFlag + " Input Clock Mode(FDBK) " + this.inputModeFdbk.ToString() + "\r\n" +
				commentFlag + " P1 " + this.dividerP1.ToString() + "\r\n" +
				commentFlag + " MUXOUT " + this.muxOutFb.ToString() + "\r\n";
			if (this.usePLL == true)
			{
				aString = aString +
					commentFlag + " PFDIN " + (this.pfdInFrac.ConvertToDouble() / 1e6).ToString("#,##0.000000", System.Globalization.CultureInfo.InvariantCulture) + "\r\n" +
					commentFlag + " FVCO " + (this.fvcoFrac.ConvertToDouble() / 1e9).ToString("#,##0.000000000", System.Globalization.CultureInfo.InvariantCulture) + "\r\n" +
					commentFlag + " PLLFB 1/" + this.dividerFBID.ToString() + " (" + (this.dividerFBID.ConvertToDouble()).ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + ") ";
				if (this.useInternalFB == true)
				{
					aString = aString + commentFlag + " Internal\r\n";
				}
				else
				{
					aString = aString + commentFlag + " Feedback\r\n";
				}
			}
			else
			{
				// Without a PLL, a single PLLPD line replaces the PFDIN, FVCO and PLLFB lines.
				aString = aString + commentFlag + " PLLPD no PLL\r\n";
			}
			for (byte i = 0; i < this.outClks.Length; i++)
			{
				if (this.outClks[i] != null)
				{
					// The comment flag comes after the line break, so the "Channel" line itself
					// carries the comment prefix.
					aString += "\r\n" + commentFlag + " Channel " + i.ToString() + "\r\n" + this.outClks[i].ToRegMapFileString(commentFlag) + "\r\n";
				}
			}
			return aString;
		}
		#region IIinqrarw to sort 

		private class IntIDCounterDescendingComparer : System.Collections.IComparer
		{
			public int Compare(System.Object first, System.Object second)
			{
				FreqPlanComponents one = (FreqPlanComponents)first;
				FreqPlanComponents two = (FreqPlanComponents)second;
				// Counts only output dividers, so plans that differ just in their feedback divider
				// compare as equal.
				byte oneNumberIntegers = one.GetNumberOfIntegerDividers();
				byte twoNumberIntegers = two.GetNumberOfIntegerDividers();
				if (oneNumberIntegers < twoNumberIntegers)
				{
					return 1;
				}
				else if (oneNumberIntegers == twoNumberIntegers)
				{
					return 0;
				}// otherwise the one's is greater
				return -1;
			}
		}
		private class DividerCountAndAbsFvcoTo2G5AscendingComparer : System.Collections.IComparer
		{
			public int Compare(System.Object first, System.Object second)
			{
				FreqPlanComponents one = (FreqPlanComponents)first;
				FreqPlanComponents two = (FreqPlanComponents)second;
				// Distances are truncated to whole hertz by the cast, so VCO frequencies less than
				// 1 Hz apart can tie.
				long oneDist = (long)Math.Abs(2.5e9 - one.fvcoFrac.ConvertToDouble());
				long twoDist = (long)Math.Abs(2.5e9 - two.fvcoFrac.ConvertToDouble());
				byte oneNumberIntegers = one.GetNumberOfIntegerDividersAll();
				byte twoNumberIntegers = two.GetNumberOfIntegerDividersAll();
				// A higher whole-number count sorts earlier, and only equal counts fall through to
				// the distance test.
				if (oneNumberIntegers < twoNumberIntegers)
				{
					return 1;
				}
				else if (oneNumberIntegers > twoNumberIntegers)
				{
					return -1;
				}
				if (oneDist < twoDist)
				{
					return -1;
				}// otherwise the one's is greater
				else if (oneDist > twoDist)
				{
					return 1;
				}
				else
				{
					// When the VCO distances are equal, the smaller bestChannel comes first.
					if (one.bestChannel > two.bestChannel)
					{
						return 1;
					}
					else if (one.bestChannel < two.bestChannel)
					{
						return -1;
					}
					else
					{
						if (one.order < two.order)
						{
							return -1;
						}
						else if (one.order > two.order)
						{
							return 1;
						}
						else
						{
							return 0;
						}
					}
				}
			}
		}
		private class AbsFvcoTo2G5AscendingComparer : System.Collections.IComparer
		{
			public int Compare(System.Object first, System.Object second)
			{
				FreqPlanComponents one = (FreqPlanComponents)first;
				FreqPlanComponents two = (FreqPlanComponents)second;
				// Same truncated distance as the other VCO comparer, but without the divider-count
				// key, so only distance and order decide.
				long oneDist = (long)Math.Abs(2.5e9 - one.fvcoFrac.ConvertToDouble());
				long twoDist = (long)Math.Abs(2.5e9 - two.fvcoFrac.ConvertToDouble());
				if (oneDist < twoDist)
				{
					return -1;
				}
				else if (oneDist == twoDist)
				{
					if (one.order < two.order)
					{
						return -1;
					}
					else if (one.order > two.order)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
				else // otherwise the one's is greater
				{
					return 1;
				}


			}
		}
		#endregion
	}
}
