/*
 * Collects candidate frequency plans for one input frequency and several outputs, then chooses one
 * of them. The core scan runs FrequencyPlanPLLScan once for each output index and pools the
 * results into one sorted list. The bandwidth overloads first set the allowed VCO window and, when
 * the scan finds nothing, fall back to FrequencyPlanPLL.FindDividers. The VCO window and the
 * fallback's fixed VCO live in static fields shared with those planners, so each setting made here
 * carries into later scans until SetFvcoRange or ResetFvcoRange overwrites it. FindBestSolution
 * and FindBestSolution2 split a list by whether each plan's bestChannel matches the requested
 * channel, then weigh integer divider counts.
 */
using System;
using System.Collections;
using System.IO;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	/// <summary>
	/// Summary description for FrequencyPlanPLLScanAdvanced.
	/// </summary>
	public class FrequencyPlanPLLScanAdvanced
	{
		public FrequencyPlanPLLScanAdvanced()
		{
		}

		/// <summary>
		/// Converts each output to a LegacyRationalFraction and runs the rational scan without
		/// touching the VCO limits, so whatever window was last set stays in force.
		/// </summary>
		public ArrayList FindAllSolutions(double finHz, double[] fouts)
		{
			LegacyRationalFraction[] loutput= new LegacyRationalFraction[fouts.Length-1+1];
			for (byte a=0;a<fouts.Length;a++)
			{
				loutput[a]= new LegacyRationalFraction(fouts[a]);
			}

			return this.FindAllSolutions(new LegacyRationalFraction(finHz),loutput);
		}
		/// <summary>
		/// The window must be set before the scan, since the scan reads Common's limits. On an
		/// empty result the fallback pins FIXED_FVCO_HZ to 2.425 GHz, which stays set afterwards,
		/// and the returned list then holds exactly one entry, FindDividers' result.
		/// </summary>
		public ArrayList FindAllSolutions(LegacyRationalFraction finHz, LegacyRationalFraction[] fouts, FlexClkHelper.Si5335LoopBandwidthOption option)
		{
			SetFVCORange(fouts, option);

			ArrayList res= this.FindAllSolutions(finHz,fouts);

			if (res.Count==0)
			{
				FrequencyPlanPLL.FIXED_FVCO_HZ= (long)2.425e9;
				FrequencyPlanPLL pll= new FrequencyPlanPLL();
				FreqPlanComponents solution= pll.FindDividers(finHz,fouts, true, false);
				res.Clear();	// empty
				res.Add(solution);
				
			}

			return res;
		}
		/// <summary>
		/// Same flow as the rational overload, but the scan gets the original doubles and converts
		/// them again; the converted array here serves only the window choice and the fallback.
		/// </summary>
		public ArrayList FindAllSolutions(double finHz, double[] fouts, FlexClkHelper.Si5335LoopBandwidthOption option)
		{
			LegacyRationalFraction[] loutput= new LegacyRationalFraction[fouts.Length-1+1];
			for (byte a=0;a<fouts.Length;a++)
			{
				loutput[a]= new LegacyRationalFraction(fouts[a]);
			}
			this.SetFVCORange(loutput, option);
			ArrayList res= this.FindAllSolutions(finHz,fouts);


			if (res.Count==0)
			{
				FrequencyPlanPLL.FIXED_FVCO_HZ= (long)2.425e9;
				FrequencyPlanPLL pll= new FrequencyPlanPLL();
				FreqPlanComponents solution= pll.FindDividers(new LegacyRationalFraction(finHz),loutput, true, false);
				res.Clear();	// empty
				res.Add(solution);
				
			}

			return res;
		}

		/// <summary>
		/// Bw65k opens 2.2–2.84 GHz. Bw475k fixes the minimum at 2.425 GHz and sets the maximum to
		/// 2.8 GHz if any output exceeds 325 MHz, else 2.6 GHz; outputs of 100 MHz and 400 MHz give
		/// 2.425–2.8 GHz. Any other option leaves both limits as they were.
		/// </summary>
		private void SetFVCORange(LegacyRationalFraction[] lultFloutput, FlexClkHelper.Si5335LoopBandwidthOption option)
		{
			if (option== FlexClkHelper.Si5335LoopBandwidthOption.Bw65k)
			{
				Common.MAXIMUM_FVCO_HZ = (long)2.84e9;
				Common.MINIMUM_FVCO_HZ = (long)2.2e9;
			}
			else if (option== FlexClkHelper.Si5335LoopBandwidthOption.Bw475k)
			{
				Common.MINIMUM_FVCO_HZ = (long)2.425e9;
				bool loutputGreaterThan325MHZ= false;
				for (int a=0; a<lultFloutput.Length;a++)
				{
					if (lultFloutput[a].ConvertToDouble()>325e6)
					{
						loutputGreaterThan325MHZ= true;
						break;
					}
				}
				if (loutputGreaterThan325MHZ)
					Common.MAXIMUM_FVCO_HZ = (long)2.8e9;
				else
					Common.MAXIMUM_FVCO_HZ = (long)2.6e9;
			}
		}

		// The planner's form, with exact frequencies (taken in whole hertz).
		public void SetFvcoRange(Com.ValmeRix.Timing.Misc.RationalFraction min_fvco, Com.ValmeRix.Timing.Misc.RationalFraction max_fvco)
		{
			SetFvcoRange((long)(System.Numerics.BigInteger)min_fvco, (long)(System.Numerics.BigInteger)max_fvco);
		}

		/// <summary>
		/// Stores the limits as given, with no check that min_fvco is below max_fvco.
		/// </summary>
		public void SetFvcoRange(long min_fvco, long max_fvco)
		{
			Common.MINIMUM_FVCO_HZ	= min_fvco;
			Common.MAXIMUM_FVCO_HZ	= max_fvco;
		}

		/// <summary>
		/// Restores the same 2.2–2.84 GHz window that SetFVCORange picks for Bw65k.
		/// </summary>
		public void ResetFvcoRange()
		{
			Common.MAXIMUM_FVCO_HZ	= (long)2.84e9;
			Common.MINIMUM_FVCO_HZ	= (long)2.2e9;
		}

		/// <summary>
		/// Scans from the last output index down to 0, passing each index to
		/// FrequencyPlanPLLScan.FindAllSolutions, and concatenates every plan found. The final sort
		/// orders the pooled plans across all indexes. An empty fouts gives an empty list.
		/// </summary>
		public ArrayList FindAllSolutions(LegacyRationalFraction finHz, LegacyRationalFraction[] fouts)
		{
			ArrayList sollution = new ArrayList();

			FrequencyPlanPLLScan pllScan = new FrequencyPlanPLLScan();
			// This static flag is turned off and not restored, so later FrequencyPlanPLLScan users
			// also see it off.
			FrequencyPlanPLLScan.SWITCH_BEST_CHANNEL_IF_NECESSARY = false;
			for(int i = fouts.Length-1; i >= 0; i--)
			{
				ArrayList vcoSweep = pllScan.FindAllSolutions(finHz, fouts, (byte)i);
				sollution.AddRange(vcoSweep);
			}
			sollution.Sort(0, sollution.Count, FreqPlanComponents.DividerCountAndAbsFvcoTo2G5AscendingSorter);

			return sollution;
		}

		/// <summary>
		/// Returns null for an empty list. Each group is sorted and its head taken; if only one
		/// group has plans, its head wins. Otherwise the matching head wins when all its used
		/// channels have integer dividers, then the other head under the same test, then the other
		/// head if it has more integer dividers and a whole divider on bestChannel, else the
		/// matching head. Example: matching head with 2 integer dividers of 3 channels and other
		/// head with 3 of 3 returns the other head.
		/// </summary>
		public FreqPlanComponents FindBestSolution2(ArrayList solutions, byte bestChannel)
		{
			if(solutions.Count == 0)
				return null;
			
			ArrayList solutionsByBestOutput = new ArrayList();
			ArrayList solutionsByOtherOutput = new ArrayList();
			FreqPlanComponents a_solution = null;
			FreqPlanComponents b_solution = null;
			FreqPlanComponents other_solution = null;
			byte bestIntNum = 0;
			byte otherIntNum = 0;
			
			for(int i = 0; i < solutions.Count; i++)
			{
				a_solution = (FreqPlanComponents)solutions[i];
			if(a_solution.bestChannel == bestChannel)
			{
				solutionsByBestOutput.Add(a_solution);
				}
			else
			{
				solutionsByOtherOutput.Add(a_solution);
			}
			}
			
			if(solutionsByBestOutput.Count > 0)
			{
				solutionsByBestOutput.Sort(0, solutionsByBestOutput.Count, FreqPlanComponents.DividerCountAndAbsFvcoTo2G5AscendingSorter);
				b_solution = (FreqPlanComponents)solutionsByBestOutput[0];
				bestIntNum = b_solution.GetNumberOfIntegerDividersAll();
			}
			if(solutionsByOtherOutput.Count > 0)
			{
				solutionsByOtherOutput.Sort(0, solutionsByOtherOutput.Count,  FreqPlanComponents.DividerCountAndAbsFvcoTo2G5AscendingSorter);
				other_solution = (FreqPlanComponents)solutionsByOtherOutput[0];
				otherIntNum = other_solution.GetNumberOfIntegerDividersAll();
			}
			//give preference(only if #dividers >0)
			if(solutionsByBestOutput.Count > 0 && solutionsByOtherOutput.Count ==0)
			{
				return b_solution;
			}
			else if(solutionsByBestOutput.Count == 0 && solutionsByOtherOutput.Count > 0)
			{
				return other_solution;
			}
			if(bestIntNum >= b_solution.channelsUsedCount)
			{
				return b_solution;
			}
			else if(otherIntNum >= other_solution.channelsUsedCount)
			{
				return other_solution;
			}
			if(otherIntNum > bestIntNum)
			{
				if(other_solution.GetOutputChannel(bestChannel).dividerID.IsWholeNumber())
				{
					return other_solution;
				}
			}
			return b_solution;
		}

		/// <summary>
		/// Works on a copy, so the caller's list keeps its order; the copy is sorted by
		/// IntIDCounterDescending before the split. If the matching head's integer count equals its
		/// used channels and is exactly 1, or is 0 or 1 without equalling that count, the matching
		/// group is re-sorted by AbsFvcoTo2G5AscendingSorter and its new head returned instead.
		/// </summary>
		public FreqPlanComponents FindBestSolution(ArrayList solutions, byte bestChannel)
		{
			if(solutions.Count == 0)
				return null;
			
			ArrayList solutionsByBestOutput = new ArrayList();
			ArrayList solutionsByOtherOutput = new ArrayList();
			FreqPlanComponents a_solution = null;
			FreqPlanComponents b_solution = null;
			FreqPlanComponents other_solution = null;
			byte bestIntNum = 0;
			byte otherIntNum = 0;
			
			//sort the solution arraylist
			ArrayList sortedSolutions = new ArrayList(solutions);
			sortedSolutions.Sort(0, sortedSolutions.Count,  FreqPlanComponents.IntIDCounterDescending); 

			//sepreate solutions by lowest bestchannel		
			for(int i = 0; i < sortedSolutions.Count; i++)
			{
				a_solution = (FreqPlanComponents)sortedSolutions[i];
				if(a_solution.bestChannel == bestChannel)
				{
					solutionsByBestOutput.Add(a_solution);
				}
				else
				{
					solutionsByOtherOutput.Add(a_solution);
				}
			}
			
			if(solutionsByBestOutput.Count > 0)
			{
				b_solution = (FreqPlanComponents)solutionsByBestOutput[0];
				bestIntNum = b_solution.GetNumberOfIntegerDividers();
			}
			if(solutionsByOtherOutput.Count > 0)
			{
				other_solution = (FreqPlanComponents)solutionsByOtherOutput[0];
				otherIntNum = other_solution.GetNumberOfIntegerDividers();
			}
			//give preference(only if #dividers >0)
			if(solutionsByBestOutput.Count > 0 && solutionsByOtherOutput.Count ==0)
			{
				if (bestIntNum == b_solution.channelsUsedCount)
				{
					if (bestIntNum == (byte)1)
					{
						solutionsByBestOutput.Sort(0, solutionsByBestOutput.Count, FreqPlanComponents.AbsFvcoTo2G5AscendingSorter);
						return (FreqPlanComponents)solutionsByBestOutput[0];
					}
					else
					{
						return b_solution;
					}
				}
				else if(bestIntNum > 1)
				{
					return b_solution;
				}
				else
				{
					solutionsByBestOutput.Sort(0, solutionsByBestOutput.Count, FreqPlanComponents.AbsFvcoTo2G5AscendingSorter);
					return (FreqPlanComponents)solutionsByBestOutput[0];
				}



			}
			else if(solutionsByBestOutput.Count == 0 && solutionsByOtherOutput.Count > 0)
			{
				return other_solution;
			}

			// Uses the same tests as the matching-only branch, with the other head checked in
			// between: it is taken when fully integer, or when it has more integer dividers and a
			// whole divider on bestChannel.
			if (bestIntNum == b_solution.channelsUsedCount)
			{
				if (bestIntNum == (byte)1)
				{
					solutionsByBestOutput.Sort(0, solutionsByBestOutput.Count, FreqPlanComponents.AbsFvcoTo2G5AscendingSorter);
					return (FreqPlanComponents)solutionsByBestOutput[0];
				}
				else
				{
					return b_solution;
				}
			}



			else if(otherIntNum == other_solution.channelsUsedCount)
			{
				return other_solution;
			}
			else if(otherIntNum > bestIntNum)
			{
				if(other_solution.GetOutputChannel(bestChannel).dividerID.IsWholeNumber())
				{
					return other_solution;
				}	
			}

			if (bestIntNum > 1)
			{
				return b_solution;
			}


			{
				solutionsByBestOutput.Sort(0, solutionsByBestOutput.Count, FreqPlanComponents.AbsFvcoTo2G5AscendingSorter);
				return (FreqPlanComponents)solutionsByBestOutput[0];
			}
		}

		/// <summary>
		/// Overwrites the file at fullpath and writes each plan's ToString after a separator line.
		/// </summary>
		private void save_solutions(ArrayList array, string fullpath) 
		{
			StreamWriter sw = new StreamWriter(fullpath, false);
			sw.WriteLine();
			for(int i=0; i < array.Count; i++) 
			{
				// Separator
				sw.WriteLine("###################################################################################");

				sw.WriteLine(((FreqPlanComponents)array[i]).ToString());
			}
			
			sw.Flush();
			sw.Close();
		}
	}
}
