/*
 * Builds frequency plans for a PLL by scanning each output as a candidate and then choosing one of
 * the resulting FreqPlanComponents. The double overloads convert their inputs to RationalFraction
 * and forward. The loop-bandwidth overloads first write VCO limits into the static
 * Common.MAXIMUM_FVCO_HZ and MINIMUM_FVCO_HZ, then run the scan. When the scan finds nothing, they
 * fall back to a single fixed-VCO plan from FrequencyPlanPLL. Those limits, FIXED_FVCO_HZ and
 * FrequencyPlanPLLScan.SWITCH_BEST_CHANNEL_IF_NECESSARY are all static, so each call leaves them
 * set for later callers. FindBestSolution and FindBestSolution2 pick one plan from a scan result
 * for a requested channel.
 */
using System;
using System.Collections;
using Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB;
namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{

	public class FrequencyPlanPLLScanAdvanced
	{
		public FrequencyPlanPLLScanAdvanced()
		{
		}


		/// <summary>
		/// Converts the inputs to RationalFraction and runs the scan alone, with no VCO limits set
		/// and no fallback plan.
		/// </summary>
		public ArrayList FindAllSolutions(double finHz, double[] fouts)
		{
			RationalFraction[] rfOuts = new RationalFraction[fouts.Length];
			for (byte i = 0; i < fouts.Length; i++)
			{
				rfOuts[i] = new RationalFraction(fouts[i]);
			}
			return FindAllSolutions(new RationalFraction(finHz), rfOuts);
		}

		/// <summary>
		/// Writes the shared VCO limits before scanning, so the scan and any later reader of Common
		/// see them. An empty result is replaced by one plan that FindDividers computes with
		/// FIXED_FVCO_HZ set to 2,425,000,000 Hz, and that static stays set after the call.
		/// </summary>
		public ArrayList FindAllSolutions(RationalFraction finHz, RationalFraction[] fouts, FlexClkHelper.Si5335LoopBandwidthOption option)
		{
			setFvcoLimits(fouts, option);

			ArrayList solutions = FindAllSolutions(finHz, fouts);

			if (solutions.Count == 0)
			{
				FrequencyPlanPLL.FIXED_FVCO_HZ = 2425000000;
				FrequencyPlanPLL solver = new FrequencyPlanPLL();
				FreqPlanComponents comps = solver.FindDividers(finHz, fouts, true, false);
				solutions.Clear();
				solutions.Add(comps);
			}

			return solutions;
		}

		/// <summary>
		/// Converts the outputs once for setFvcoLimits and for the fallback. The scan itself gets
		/// the original doubles through the two-argument double overload, which converts them
		/// again.
		/// </summary>
		public ArrayList FindAllSolutions(double finHz, double[] fouts, FlexClkHelper.Si5335LoopBandwidthOption option)
		{

			RationalFraction[] rfouts = new RationalFraction[fouts.Length];
			for (byte i = 0; i < fouts.Length; i++)
			{
				rfouts[i] = new RationalFraction(fouts[i]);
			}
			setFvcoLimits(rfouts, option);

			ArrayList solutions = FindAllSolutions(finHz, fouts);

			if (solutions.Count == 0)
			{
				FrequencyPlanPLL.FIXED_FVCO_HZ = 2425000000;
				FrequencyPlanPLL solver = new FrequencyPlanPLL();
				FreqPlanComponents comps = solver.FindDividers(new RationalFraction(finHz), rfouts, true, false);
				solutions.Clear();
				solutions.Add(comps);
			}

			return solutions;
		}

		/// <summary>
		/// Option Bw160k gives a window of 2.2 to 2.84 GHz. Bw475k raises the minimum to 2.425 GHz
		/// and picks the maximum from the outputs: if any output exceeds 325 MHz, as with {100 MHz,
		/// 400 MHz}, the maximum is 2.8 GHz, otherwise 2.6 GHz. Any other option leaves whatever
		/// limits an earlier call set.
		/// </summary>
		private void setFvcoLimits(RationalFraction[] outputs, FlexClkHelper.Si5335LoopBandwidthOption option)
		{
			if (option == FlexClkHelper.Si5335LoopBandwidthOption.Bw160k)
			{
				Common.MAXIMUM_FVCO_HZ = 2840000000;
				Common.MINIMUM_FVCO_HZ = 2200000000;
			}
			else if (option == FlexClkHelper.Si5335LoopBandwidthOption.Bw475k)
			{
				Common.MINIMUM_FVCO_HZ = 2425000000;

				bool over325 = false;

				for (int i = 0; i < outputs.Length; i++)
				{
					if (outputs[i].ConvertToDouble() > 325000000)
					{
						over325 = true;
						break;
					}
				}

				if (over325)
					Common.MAXIMUM_FVCO_HZ = 2800000000;
				else
					Common.MAXIMUM_FVCO_HZ = 2600000000;
			}
		}

		/// <summary>
		/// Runs one FrequencyPlanPLLScan per output index, from the last index down to 0, passing
		/// the index as the third argument, and merges every result. The static
		/// SWITCH_BEST_CHANNEL_IF_NECESSARY is cleared first and stays false afterwards.
		/// ArrayList.Sort is not stable, so plans that rank equal under the comparer may come out
		/// in any order.
		/// </summary>
		public ArrayList FindAllSolutions(RationalFraction finHz, RationalFraction[] fouts)
		{
			FrequencyPlanPLLScan.SWITCH_BEST_CHANNEL_IF_NECESSARY = false;
			ArrayList solutions = new ArrayList();
			FrequencyPlanPLLScan fpPLLScan = new FrequencyPlanPLLScan();
			for (int i = fouts.Length - 1; i >= 0; i--)
			{
				ArrayList res = fpPLLScan.FindAllSolutions(finHz, fouts, (byte)i);
				solutions.AddRange(res);
			}
			solutions.Sort(0, solutions.Count, FreqPlanComponents.DividerCountAndAbsFvcoTo2G5AscendingSorter);
			return solutions;
		}

		/// <summary>
		/// Splits the plans by whether their bestChannel matches the requested one, sorts each
		/// group, and compares the group heads by GetNumberOfIntegerDividersAll. Because the list
		/// is non-empty, at least one group has a head, and if only one does, that head wins.
		/// Otherwise the checks run in this order. The matching head wins when its integer-divider
		/// count reaches its channelsUsedCount. Next, the other head wins under the same test.
		/// Next, the other head wins if it has more integer dividers and its divider on the
		/// requested channel is a whole number. If none of these holds, the matching head is the
		/// default.
		/// </summary>
		public FreqPlanComponents FindBestSolution2(ArrayList solutions, byte bestChannel)
		{
			if (solutions.Count == 0)
				return null;
			ArrayList solutionsBestCH = new ArrayList();
			ArrayList solutionsOtherCH = new ArrayList();
			FreqPlanComponents fp = null;
			FreqPlanComponents bestSolutionBestCH = null;
			FreqPlanComponents bestSolutionOtherCH = null;
			byte bestCHIntDiv = 0;
			byte othIntDiv = 0;
			for (int i = 0; i < solutions.Count; i++)
			{
				fp = (FreqPlanComponents)solutions[i];
				if (fp.bestChannel == bestChannel)
					solutionsBestCH.Add(fp);
				else
					solutionsOtherCH.Add(fp);
			}
			if (solutionsBestCH.Count > 0)
			{
				solutionsBestCH.Sort(0, solutionsBestCH.Count, FreqPlanComponents.DividerCountAndAbsFvcoTo2G5AscendingSorter);
				bestSolutionBestCH = (FreqPlanComponents)solutionsBestCH[0];
				bestCHIntDiv = bestSolutionBestCH.GetNumberOfIntegerDividersAll();
			}
			if (solutionsOtherCH.Count > 0)
			{
				solutionsOtherCH.Sort(0, solutionsOtherCH.Count, FreqPlanComponents.DividerCountAndAbsFvcoTo2G5AscendingSorter);
				bestSolutionOtherCH = (FreqPlanComponents)solutionsOtherCH[0];
				othIntDiv = bestSolutionOtherCH.GetNumberOfIntegerDividersAll();
			}
			if ((solutionsBestCH.Count > 0) && (solutionsOtherCH.Count == 0))
				return bestSolutionBestCH;
			else if ((solutionsBestCH.Count == 0) && (solutionsOtherCH.Count > 0))
				return bestSolutionOtherCH;
			if (bestCHIntDiv >= bestSolutionBestCH.channelsUsedCount)
				return bestSolutionBestCH;
			else if (othIntDiv >= bestSolutionOtherCH.channelsUsedCount)
				return bestSolutionOtherCH;
			else if ((othIntDiv > bestCHIntDiv) && bestSolutionOtherCH.GetOutputChannel(bestChannel).dividerID.IsWholeNumber())
				return bestSolutionOtherCH;
			else
				return bestSolutionBestCH;
		}

		/// <summary>
		/// Sorts a copy of the plans with IntIDCounterDescending, so the caller's list keeps its
		/// order. It then splits the copy by bestChannel, keeping that order, so each group's head
		/// is its first entry. Integer dividers are counted with GetNumberOfIntegerDividers.
		/// </summary>
		public FreqPlanComponents FindBestSolution(ArrayList solutions, byte bestChannel)
		{
			if (solutions.Count == 0)
				return null;
			ArrayList solutionsBestCH = new ArrayList();
			ArrayList solutionsOtherCH = new ArrayList();
			FreqPlanComponents fp = null;
			FreqPlanComponents bestSolutionBestCH = null;
			FreqPlanComponents bestSolutionOtherCH = null;
			byte bestCHIntDiv = 0;
			byte othIntDiv = 0;
			ArrayList orderedSolutions = new ArrayList(solutions);
			orderedSolutions.Sort(0, orderedSolutions.Count, FreqPlanComponents.IntIDCounterDescending);
			for (int i = 0;i < orderedSolutions.Count;i++)
			{
				fp = (FreqPlanComponents)orderedSolutions[i];
				if (fp.bestChannel == bestChannel)
					solutionsBestCH.Add(fp);
				else
					solutionsOtherCH.Add(fp);
			}

			if (solutionsBestCH.Count > 0)
			{
				bestSolutionBestCH = (FreqPlanComponents)solutionsBestCH[0];
				bestCHIntDiv = bestSolutionBestCH.GetNumberOfIntegerDividers();
			}
			if (solutionsOtherCH.Count > 0)
			{
				bestSolutionOtherCH = (FreqPlanComponents)solutionsOtherCH[0];
				othIntDiv = bestSolutionOtherCH.GetNumberOfIntegerDividers();
			}
			// Only matching plans exist. If all used channels have integer dividers, a head with
			// exactly one gives way to the first plan under AbsFvcoTo2G5AscendingSorter, and any
			// other count returns the head. Otherwise a head with more than one integer divider is
			// returned, and one with one or none gives way to the same re-sort over the whole
			// group.
			if ((solutionsBestCH.Count > 0) && (solutionsOtherCH.Count == 0))
			{
				if (bestCHIntDiv == bestSolutionBestCH.channelsUsedCount)
				{
					if (bestCHIntDiv == 1)
					{
						solutionsBestCH.Sort(0, solutionsBestCH.Count, FreqPlanComponents.AbsFvcoTo2G5AscendingSorter);
						return (FreqPlanComponents)solutionsBestCH[0];
					}
					else
					{
						return bestSolutionBestCH;
					}
				}
				else
				{
					if (bestCHIntDiv > 1)
					{
						return bestSolutionBestCH;
					}
					else
					{
						solutionsBestCH.Sort(0, solutionsBestCH.Count, FreqPlanComponents.AbsFvcoTo2G5AscendingSorter);
						return (FreqPlanComponents)solutionsBestCH[0];
					}
				}
			}
			else if ((solutionsBestCH.Count == 0) && (solutionsOtherCH.Count > 0))
			{
				return bestSolutionOtherCH;
			}
			// Both groups are non-empty, and the checks run in order. First comes the same
			// all-integer test on the matching head. Next, the other head wins if all of its used
			// channels are integer. Next, the other head wins if it has more integer dividers and
			// a whole-number divider on the requested channel. Failing those, the matching head is
			// kept when it has more than one integer divider; otherwise the matching group is
			// re-sorted by AbsFvcoTo2G5AscendingSorter and its first plan returned.
			if (bestCHIntDiv == bestSolutionBestCH.channelsUsedCount)
			{
				if (bestCHIntDiv == 1)
				{
					solutionsBestCH.Sort(0, solutionsBestCH.Count, FreqPlanComponents.AbsFvcoTo2G5AscendingSorter);
					return (FreqPlanComponents)solutionsBestCH[0];
				}
				else
				{
					return bestSolutionBestCH;
				}
			}
			else if (othIntDiv == bestSolutionOtherCH.channelsUsedCount)
				return bestSolutionOtherCH;
			else if ((othIntDiv > bestCHIntDiv) && bestSolutionOtherCH.GetOutputChannel(bestChannel).dividerID.IsWholeNumber())
				return bestSolutionOtherCH;
			else if (bestCHIntDiv > 1)
				return bestSolutionBestCH;
			else
			{
				solutionsBestCH.Sort(0, solutionsBestCH.Count, FreqPlanComponents.AbsFvcoTo2G5AscendingSorter);
				return (FreqPlanComponents)solutionsBestCH[0];
			}
		}

		/// <summary>
		/// Overwrites the file with a blank line, then a dashed separator and the ToString text for
		/// each plan, in list order.
		/// </summary>
		private void writeSolutionsToFile(ArrayList sols, string file)
		{
		   System.IO.StreamWriter sw = new System.IO.StreamWriter(file, false);
		  
			sw.WriteLine();
			for (int i = 0; i < sols.Count; i++)
			{
			   sw.WriteLine("--------------------------");
			   sw.WriteLine(((FreqPlanComponents)sols[i]).ToString());
			}
			sw.Flush();
			sw.Close();
		}
	}
	}
