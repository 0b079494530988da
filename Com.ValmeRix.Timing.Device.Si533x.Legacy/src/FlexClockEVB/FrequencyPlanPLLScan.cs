using RationalFraction = Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.LegacyRationalFraction;
using System;
using System.Collections;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// This is a frequency planner/generator class that is used by the Si5338, Si5332, Si5330 and Si5334
    /// 
    /// </summary>
    public class FrequencyPlanPLLScan
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FrequencyPlanPLLScan"/> class.
        /// </summary>
        public FrequencyPlanPLLScan()
        {
        }

        
        /// <summary>
        /// Array used to define if MS can divide by a number - so math will be easier
        /// </summary>
        private static readonly byte[] IP_DIVIDERS = { 2, 4, 8, 16, 32 };



        /// <summary>
        /// When true, the application is instructed to search for another output channel to use with the pll
        /// when no solution was found with the requested channel.  The user is expected to check the channel being used externally.
        /// By default this is set to true.
        /// </summary>
        public static bool SWITCH_BEST_CHANNEL_IF_NECESSARY = true;

        /// <summary>
        /// Finds all the possible solutions iterating over the FSEL divider from 4 to 1024 in steps of 2
        /// </summary>
        /// <param name="finHz">The desired Fin frequency coming onto the device to start the solution.</param>
        /// <param name="fouts">The desired output frequencies (up to 4).  The order of these frequencies directly maps onto the 
        /// output channels.  The best channel frequency must be specified.</param>
        /// <param name="bestChannel">The index into the fout array of which is the best channel.</param>
        public ArrayList FindAllSolutions(double finHz, double[] fouts, byte bestChannel)
        {
            RationalFraction[] fouts2 = new RationalFraction[fouts.Length];
            for (byte i = 0; i < fouts.Length; i++)
            {
                fouts2[i] = new RationalFraction(fouts[i]);
            }

            return FindAllSolutions(new RationalFraction(finHz), fouts2, bestChannel);
        }

        /// <summary>
        /// Finds all the possible solutions iterating over the FSEL divider from 4 to 1024 in steps of 2
        /// </summary>
        /// <param name="finHz">The desired Fin frequency coming onto the device to start the solution.</param>
        /// <param name="fouts">The desired output frequencies (up to 4).  The order of these frequencies directly maps onto the 
        /// output channels.  The best channel frequency must be specified.</param>
        /// <param name="bestChannel">The index into the fout array of which is the best channel.</param>
        public ArrayList FindAllSolutions(RationalFraction finHz, RationalFraction[] fouts, byte bestChannel)
        {
            // A zero input would make the later ratios with FIN divide by zero, so it is rejected
            // early.
            if (finHz == new RationalFraction(0))
            {
                throw new ArgumentOutOfRangeException("finHz", "Input frequency cannot be 0 (zero).");
            }


            byte P1 = GetFMEAS_P1(finHz);
            RationalFraction pfd = finHz / new RationalFraction(P1);

            return FindAllSolutions(finHz, fouts, pfd, P1, bestChannel);
        }

        private byte GetFMEAS_P1(RationalFraction finHz)
        {
            // The PFD limit is 40 MHz. The logic matches FrequencyPlanPLL but keeps the exact
            // fraction.
            RationalFraction pfdMax = new RationalFraction((long)40e6);
            byte result = 1;

            if (finHz > pfdMax)
            {
                for (int i = 0; i < IP_DIVIDERS.Length; i++)
                {
                    if ((finHz / new RationalFraction((long)IP_DIVIDERS[i])) <= pfdMax)
                    {
                        result = IP_DIVIDERS[i];
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Finds all the possible solutions iterating over the FSEL divider from 4 to 1024 in steps of 2
        /// </summary>
        /// <param name="finHz">The desired Fin frequency coming onto the device to start the solution.</param>
        /// <param name="fouts">The desired output frequencies (up to 4).  The order of these frequencies directly maps onto the 
        /// output channels.  The best channel frequency must be specified.</param>
        /// <param name="pfdInput">The frequency at the PFD input, less than or equal to 40MHz.</param>
        /// <param name="P0">See Fin divider for calculation with this number.  If this number is incorrect, the PLL will not lock.</param>
        /// <param name="bestChannel">The index into the fout array of which is the best channel.</param>
        /// <remarks>
        /// The user supplies the desired frequencies needed at the physical output in the array fouts.  The best channel indicates the
        /// frequency from which the VCO frequency is derived.  Each channel has its own
        /// output divider and is connected to each physical output on a 1:1 basis.
        /// </remarks>
        public ArrayList FindAllSolutions(RationalFraction finHz, RationalFraction[] fouts, RationalFraction pfdInput, byte P0, byte bestChannel)
        {
            if (fouts.Length > 4)
            {
                throw new ArgumentOutOfRangeException("fouts", "There is a maximum number of " + 4 + " output frequencies for this frequency planner.");
            }

            if (bestChannel > 3)
            {
                throw new ArgumentOutOfRangeException("bestChannel", "This has to map onto the real defined channels which is constant.  The real output array must have a size of its defined channels, " + 3);
            }


            if (bestChannel >= fouts.Length)
            {
                throw new ArgumentOutOfRangeException("bestChannel", "This specifies the index of the fouts array that the output chain must go through.");
            }

            ArrayList plans = InnerPllScan(finHz, fouts, pfdInput, P0, bestChannel);

            if (SWITCH_BEST_CHANNEL_IF_NECESSARY)
            {
                if (plans.Count == 0)
                {
                    // remap the best channel to the highest output frequency and look again for an answer.
                    byte newChannel = GetFVCOMaxIndex(fouts);
                    // The retry uses the highest output as the best channel; whatever it finds,
                    // even an empty list, is returned without another attempt.
                    return InnerPllScan(finHz, fouts, pfdInput, P0, newChannel);
                }
            }


            return plans;

        }


        /// <summary>
        /// Returns the index of the highest output frequency.  This point
        /// generally can be used as a place to try to see whether a solution exists.
        /// </summary>
        /// <param name="fouts">The output frequencies.</param>
        private byte GetFVCOMaxIndex(RationalFraction[] fouts)
        {
            RationalFraction[] fouts2 = new RationalFraction[fouts.Length];
            Array.Copy(fouts, 0, fouts2, 0, fouts.Length);
            // A sorted copy is used so that the caller's array keeps its channel order. IndexOf
            // then gives the first channel that holds the maximum frequency.
            Array.Sort(fouts2, 0, fouts2.Length, RationalFraction.AscendingSorter);

            int answer = Array.IndexOf<RationalFraction>(fouts, fouts2[fouts2.Length - 1], 0, fouts.Length);

            if (answer < 0)
            {
                throw new IndexOutOfRangeException("The output frequencies array provided has an index error in it.");
            }

            return (byte)answer;
        }


        /// <summary>
        /// This function finds possible solutions based on a specified output channel and iterating over the legal values 
        /// of the FSEL divider.
        /// </summary>
        private ArrayList InnerPllScan(RationalFraction finHz, RationalFraction[] fouts, RationalFraction pfdInput, byte P0, byte bestChannel)
        {
            ArrayList plans = new ArrayList();
            ArrayList OutDividers = new ArrayList();
            for (int i = 0; i < fouts.Length; i++)
            {
                OutDividers.Add(GetDivider(fouts[i]));
            }

            RationalFraction VCO = new RationalFraction(0);
            RationalFraction ND = null;
            RationalFraction R1 = null;
            FreqPlanComponents subPlan = null;

            ArrayList alND1 = new ArrayList();

            bool fvcoUnderConstraint = false;



            // out1ND is the best channel's frequency after its low-frequency predivider. For
            // example, 2 MHz × 4 gives 8 MHz.
            RationalFraction out1ND = fouts[bestChannel] * new RationalFraction((byte)OutDividers[bestChannel]);


            RationalFraction fvcoMin = new RationalFraction(Common.MINIMUM_FVCO_HZ);
            RationalFraction fvcoMax = new RationalFraction(Common.MAXIMUM_FVCO_HZ);


            // Find all the suitable Ndiv factors that can match the constrains of 
            //  minimum fvco and maximum fvco
            for (int n = 1024; n >= 4; n -= 2)
            {
                // Every even n from 1024 down to 4 whose VCO falls inside the limits is kept, so
                // the same VCO range can produce several candidates.
                VCO = out1ND * new RationalFraction(n);

                if (VCO >= fvcoMin)
                {
                    if (VCO <= fvcoMax)
                    {
                        // Add all possible multipliers of any desired ovout to a set
                        alND1.Add(new RationalFraction(n));
                    }
                }
            }

            if (alND1.Count == 0)
            {
                return plans;
            }
            // find all suitable dividers for all of outputs

            for (int i = 0; i < alND1.Count; i++)
            {
                fvcoUnderConstraint = true;
                ND = (RationalFraction)alND1[i];

                VCO = out1ND * ND;

                subPlan = new FreqPlanComponents(finHz, pfdInput, VCO, P0);

                subPlan.usePLL = true;

                subPlan.SetOutputChannel(bestChannel, new OutputClockComponents(fouts[bestChannel], OutputClockComponents.ODInputModeType.IDn, (byte)OutDividers[bestChannel], ND));

                subPlan.channelsUsedCount = 1;
                subPlan.bestChannel = bestChannel;

                // calculate dividers for remaining frequencies
                for (int j = 0; j < fouts.Length; j++)
                {
                    if (j != bestChannel)
                    {
                        R1 = subPlan.fvcoFrac / (fouts[j] * new RationalFraction((byte)OutDividers[j]));

                        // Output dividers below 8 are only accepted when they are 4 or 6
                        if (R1 < new RationalFraction(8) && R1 != new RationalFraction(4) && R1 != new RationalFraction(6))
                        {
                            fvcoUnderConstraint = false;
                            break;
                        }
                        subPlan.SetOutputChannel((byte)j, new OutputClockComponents(fouts[j], OutputClockComponents.ODInputModeType.IDn, (byte)OutDividers[j], R1));
                        subPlan.channelsUsedCount++;
                    }// if j 
                }

                if (fvcoUnderConstraint == true)
                {
                    for (int i3 = 0; i3 < fouts.Length; i3++)
                    {
                        subPlan.outClks[i3].ratioWithFin = subPlan.outClks[i3].freqFrac / subPlan.finFrac;

                    }//for


                    int j1 = plans.Add(subPlan);

                    ((FreqPlanComponents)plans[plans.Count - 1]).order = plans.Count - 1;
                }
            }
            ArrayList list2 = new ArrayList(plans);

            // The copy is sorted by divider count and then by how far the VCO is from 2.5 GHz, so
            // index 0 is the preferred plan.
            list2.Sort(0, list2.Count,
                FreqPlanComponents.DividerCountAndAbsFvcoTo2G5AscendingSorter);


            return list2;

        }

        /// <summary>
        /// Returns the output divider needed for the specified output frequency.
        /// </summary>
        /// <param name="outputFrequency">The output frequency.</param>
        /// <returns>the divider</returns>
        public static byte GetDivider(RationalFraction outputFrequency)
        {
            RationalFraction min = new RationalFraction((long)5e6);
            // Outputs of 5 MHz and above need no predivider. Lower outputs take the smallest power
            // of two from 2 to 32 that brings them to at least 5 MHz. For example, 1 MHz uses 8.
            if (outputFrequency < min)
            {


                RationalFraction fMin = null;
                // find the smallest divider that brings the output clock up to at least 5MHz
                for (int i = 0; i < IP_DIVIDERS.Length; i++)
                {
                    fMin = new RationalFraction(IP_DIVIDERS[i]);

                    if (outputFrequency * fMin >= min)
                    {
                        return IP_DIVIDERS[i];
                    }
                }
                // Outputs below 156.25 kHz cannot reach 5 MHz even with ×32 and are rejected. A
                // zero output also ends up here.
                throw new ArgumentOutOfRangeException("outputFrequency",
                    "Matching Divider for fout =" + outputFrequency);
            }
            else
            {
                return 1;
            }
        }
    }
}
