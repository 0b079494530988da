using RationalFraction = Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.LegacyRationalFraction;
using System;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// This is a frequency planner/generator class that is used by the Si5338, Si5332, Si5330 and Si5334
    /// 
    /// </summary>
    public class FrequencyPlanPLL
    {

        /// <summary>
        /// The fixed FVCO value that will be used.  This is used by the FindDividers functions that use this variable.
        /// </summary>
        public static long FIXED_FVCO_HZ = 2200000000;

        /// <summary>
        /// Array used to define if MS can divide by a number - so math will be easier
        /// </summary>
        private static readonly byte[] IP_DIVIDERS = { 2, 4, 8, 16, 32 };

        /// <summary>
        /// Initializes a new instance of the <see cref="FrequencyPlanPLL"/> class.
        /// </summary>
        public FrequencyPlanPLL()
        {
        }


        /// <summary>
        /// Calculates the new frequency.
        /// </summary>
        /// <param name="originalHz">The original Hz.</param>
        /// <param name="errorPPM">The error PPM.</param>
        /// <returns>the frequency shifted by the error</returns>
        public static decimal CalculateNewFrequency(decimal originalHz, decimal errorPPM)
        {
            // For example, 100 MHz with +50 ppm gives 100e6 × 50e-6 + 100e6 = 100005000 Hz. A
            // negative ppm lowers the frequency.
            return originalHz * (errorPPM / 1000000) + originalHz;
        }

        /// <summary>
        /// Finds the appropriate dividers for the provided input frequency (finHz) and
        /// output frequencies (foutsHz).  If useCrystalInput is true, then calculations for the crystal input are done,
        /// defeating the input frequency (if needed).  The FSEL has not been implemented either.
        /// 
        /// NOTE:  It is possible that the Ndiv used by one or more VCOs might be the same.  In this case, the function
        /// will be less flexible in what frequencies can be achieved.
        /// </summary>
        /// <param name="finHz">The input frequency coming into FIN.</param>
        /// <param name="foutsHz">A Hz value for each possible output directly connected to OUT0-OUT3. Expects 1-4 values.  (Put zeros in the unused positions).</param>
        /// <param name="useCrystalInput">Normal operation is to lock the PLL to the input frequency for reproducability.. 
        /// If instead you want the PLL to lock onto a crystal input frequency, set this to true.</param>
        /// <param name="skipPLL">When true, outputs equal to the input frequency are passed through without the PLL.</param>
        public FreqPlanComponents FindDividers(long finHz, long[] foutsHz, bool useCrystalInput, bool skipPLL)
        {
            RationalFraction[] fouts = new RationalFraction[foutsHz.Length];
            for (int i = 0; i < foutsHz.Length; i++)
            {
                fouts[i] = new RationalFraction(foutsHz[i]);
            }

            return FindDividers(new RationalFraction(finHz), fouts, useCrystalInput, skipPLL);
        }


        /// <summary>
        /// Finds the appropriate dividers for the provided input frequency (finHz) and
        /// output frequencies (foutsHz).  If useCrystalInput is true, then calculations for the crystal input are done,
        /// defeating the input frequency (if needed).  The FSEL has not been implemented either.
        /// The input is divided down so that the PFD input does not exceed 40MHz.
        /// 
        /// NOTE:  It is possible that the Ndiv used by one or more VCOs might be the same.  In this case, the function
        /// will be less flexible in what frequencies can be achieved.
        /// </summary>
        /// <param name="finHz">The input frequency coming into FIN.</param>
        /// <param name="foutsHz">A Hz value for each possible output directly connected to OUT0-OUT3. Expects 1-4 values.  (Put zeros in the unused positions).</param>
        /// <param name="useCrystalInput">Normal operation is to lock the PLL to the input frequency for reproducability.. 
        /// If instead you want the PLL to lock onto a crystal input frequency, set this to true.</param>
        /// <param name="skipPLL">When true, outputs equal to the input frequency are passed through without the PLL.</param>
        public FreqPlanComponents FindDividers(RationalFraction finHz, RationalFraction[] foutsHz, bool useCrystalInput, bool skipPLL)
        {
            // The input is converted to double and then to long, so its fraction is truncated only
            // for picking P0; the exact value is still used to compute pfd.
            byte P0 = GetFMEAS_P1((long)finHz.ConvertToDouble());
            RationalFraction pfd = new RationalFraction(finHz) / new RationalFraction(P0);

            return FindDividers(finHz, foutsHz, pfd, P0, useCrystalInput, skipPLL);
        }

        /// <summary>
        /// Finds the appropriate dividers for the provided input frequency (finHz) and
        /// output frequencies (foutsHz).  If useCrystalInput is true, then calculations for the crystal input are done instead.
        /// The FSEL has not been implemented either.
        /// Allows the user to specify the input frequency to the pfd.  The user must calculate and provide the pfd to use.
        /// 
        /// NOTE:  It is possible that the Ndiv used by one or more VCOs might be the same.  In this case, the function
        /// will be less flexible in what frequencies can be achieved.
        /// </summary>
        /// <param name="finHz">The input frequency coming into FIN.</param>
        /// <param name="fouts">A Hz value for each possible output directly connected to OUT0-OUT3. Expects 1-4 values.  (Put zeros in the unused positions).</param>
        /// <param name="pfdInput">Used the same as Fin.  If you want to calculate the dividers from a different input, enter that frequency here.</param>
        /// <param name="useCrystalInput">Normal operation is to lock the PLL to the input frequency for reproducability.. 
        /// If instead you want the PLL to lock onto a crystal input frequency, set this to true.</param>
        public FreqPlanComponents FindDividers(RationalFraction finHz, RationalFraction[] fouts, RationalFraction pfdInput, byte P0, bool useCrystalInput, bool skipPLL)
        {
            // This overload always uses the fixed 2.2 GHz VCO rather than searching for one.
            FreqPlanComponents plan = new FreqPlanComponents(finHz, pfdInput, new RationalFraction(FIXED_FVCO_HZ), P0);

            OutputClockComponents odSpec = null;
            RationalFraction R = null;
            byte ND = 1;

            for (int i = 0; i < fouts.Length; i++)
            {

                if (skipPLL)
                {
                    // Pass-through needs exact equality with the input; any other frequency goes
                    // through the PLL and a divider.
                    if (fouts[i] == finHz)
                    {

                        if (useCrystalInput)
                        {
                            odSpec = new OutputClockComponents(fouts[i], OutputClockComponents.ODInputModeType.XO);
                        }
                        else
                        {
                            odSpec = new OutputClockComponents(fouts[i], OutputClockComponents.ODInputModeType.FDBK);
                        }

                        // Channel i here is the index into fouts, so more than four entries would
                        // go past the output channels.
                        plan.SetOutputChannel((byte)i, odSpec);
                        continue;
                    }
                }

                if (fouts[i].ConvertToDouble() == 0)
                {
                    plan.SetOutputChannel((byte)i, new OutputClockComponents(fouts[i], OutputClockComponents.ODInputModeType.IDn, 1, new RationalFraction(0)));
                    continue;
                }

                ND = FrequencyPlanPLLScan.GetDivider(fouts[i]);


                // R is the multisynth ratio. For example, 2.2 GHz / (10 MHz × 1) = 220, and it may
                // come out fractional.
                R = plan.fvcoFrac / (fouts[i] * new RationalFraction(ND));

                odSpec = new OutputClockComponents(fouts[i], OutputClockComponents.ODInputModeType.IDn, ND, R);
                plan.SetOutputChannel((byte)i, odSpec);

            }




            if (useCrystalInput)
            {
                plan.muxOutRef = MuxOutType.XoClk;

                plan.inputModeClkin = InputModeType.Crystal;

                plan.muxOutFb = MuxOutType.NoClk;
                plan.inputModeFdbk = InputModeType.OFF;
            }
            else
            {
                // In feedback mode the prescale is moved from P0 to P1 and P0 is set to 1, so the
                // divide happens on the feedback path.
                plan.dividerP1 = P0;
                plan.dividerP0 = 1;

                if (plan.dividerP1 > 1)
                {
                    plan.muxOutRef = MuxOutType.DivFbClk;
                }
                else
                {
                    plan.muxOutRef = MuxOutType.FbClk;
                }

                plan.inputModeClkin = InputModeType.OFF;

                plan.inputModeFdbk = InputModeType.CMOS_SSTL_HSTL;
                // The input frequency is moved to the feedback pin and FIN is cleared, to match
                // the input modes set above.
                plan.fdbkFrac = plan.finFrac;
                plan.finFrac = new RationalFraction(0);
                plan.muxOutFb = MuxOutType.NoClk;
            }

            return plan;
        }


        /// <summary>
        /// Finds the appropriate dividers for the provided input frequency (finHz) and
        /// output frequencies (fouts).  There is no crystal option here.  The input frequency will be guaranteed to be used (and under the desired frequency).
        /// </summary>
        /// <param name="finHz">The input frequency coming into FIN.  This is limited to the range of a long.</param>
        /// <param name="fouts">A Hz value for each possible output directly connected to OUT0-OUT3. Expects 1-4 values.  (Put zeros in the unused positions).</param>

        public FreqPlanComponents FindDividers(long finHz, long[] fouts, byte bestChannel)
        {
            RationalFraction[] foutsFrac = new RationalFraction[fouts.Length];
            for (int i = 0; i < fouts.Length; i++)
            {
                foutsFrac[i] = new RationalFraction(fouts[i]);
            }

            return FindDividers(finHz, foutsFrac, bestChannel);
        }

        /// <summary>
        /// Finds the appropriate dividers for the provided input frequency (finHz) and
        /// output frequencies (fouts).  There is no crystal option here.  The input frequency will be guaranteed to be used (and under the desired frequency).
        /// </summary>
        /// <param name="finHz">The input frequency coming into FIN.  This is limited to the range of a long.</param>
        /// <param name="fouts">A Hz value for each possible output directly connected to OUT0-OUT3. Expects 1-4 values.  (Put zeros in the unused positions).</param>
        public FreqPlanComponents FindDividers(long finHz, RationalFraction[] fouts, byte bestChannel)
        {
            byte P1 = GetFMEAS_P1((long)finHz);
            RationalFraction pfd = new RationalFraction(finHz) / new RationalFraction(P1);

            return FindDividers(finHz, fouts, pfd, P1, bestChannel);
        }

        private byte GetFMEAS_P1(long finHz)
        {
            byte result = 1;

            // Choose the smallest of 2, 4, 8, 16 or 32 that brings the input to 40 MHz or below.
            // For example, 100 MHz gives 4, for 25 MHz. Above 1.28 GHz nothing fits and 1 is
            // returned.
            if (finHz > 40000000)
            {
                for (int i = 0; i < IP_DIVIDERS.Length; i++)
                {
                    if ((finHz / (long)IP_DIVIDERS[i]) <= 40000000)
                    {
                        result = IP_DIVIDERS[i];
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Finds all solutions given a frequency fin and a list of desired output frequencies.  The output frequencies have a channel assigned to them so they are always returned in the same channel.
        /// The pfdInput, not Fin, is what is divided down to the VCO. This parameter allows you to provide your own pfd value for PLL locking.
        /// </summary>
        /// <param name="finHz">The input (clkin) frequency coming onto the device for locking (when the input to locking is not directly taken from the input pin).</param>
        /// <param name="fouts">The frequency desired on each output driver</param>
        /// <param name="pfdInput">The actual frequency used to lock the PLL.</param>
        /// <param name="P0">The divider to set through FIN mode.  If not using clkin through the divider, set this to 1.</param>
        /// <param name="bestChannel">Which output channel the VCO is derived from</param>
        public FreqPlanComponents FindDividers(long finHz, RationalFraction[] fouts, RationalFraction pfdInput, byte P0, byte bestChannel)
        {

            if (fouts.Length > 4)
            {
                throw new ArgumentOutOfRangeException("fouts", "There is a maximum number of " + 4 + " output frequencies for this frequency planner.");
            }

            if (bestChannel > 3)
            {
                throw new ArgumentOutOfRangeException("outputChannelNum", "This has to map onto the real defined channels which is constant.  The real output array must have a size of its defined channels, " + 3);
            }


            if (bestChannel >= fouts.Length)
            {
                throw new ArgumentOutOfRangeException("outputChannelNum", "This specifies the index of the fouts array that the output chain must go through.");
            }



            RationalFraction VCO = new RationalFraction(0);
            bool fvcoUnderConstraint = false;

            long N1 = 0;


            RationalFraction fvcoMin = new RationalFraction(Common.MINIMUM_FVCO_HZ);
            RationalFraction fvcoMax = new RationalFraction(Common.MAXIMUM_FVCO_HZ);
            RationalFraction out1ND = null;
            RationalFraction Nx;


            // N1 is stepped down from 1024 in even steps, so the first value that fits is the
            // largest even multiplier that puts the VCO inside the limits.
            for (N1 = 1024; N1 >= 4; N1 -= 2)
            {
                VCO = fouts[bestChannel] * new RationalFraction(N1);


                // if a value of fvco is found, then use such fvco for dividers
                if (VCO >= fvcoMin)
                {
                    if (VCO <= fvcoMax)
                    {
                        fvcoUnderConstraint = true;
                        out1ND = new RationalFraction(N1);
                        break;
                    }
                }
            }


            if (!fvcoUnderConstraint)
            {
                // An empty plan is returned instead of null when no even multiplier lands in the
                // VCO range, so callers have to check the plan itself.
                return new FreqPlanComponents();// return a null plan
            }


            FreqPlanComponents plan = new FreqPlanComponents(new RationalFraction(finHz), pfdInput, VCO, P0);

            plan.usePLL = true;

            plan.SetOutputChannel(bestChannel, new OutputClockComponents(fouts[bestChannel], OutputClockComponents.ODInputModeType.IDn, out1ND));

            plan.channelsUsedCount = 1;

            // calculate dividers for remaining frequencies

            for (int i = 0; i < fouts.Length; i++)
            {
                if (i != bestChannel)
                {
                    // Here the other channels get a plain fvco/fout ratio with no range check, so
                    // a ratio that is not an integer or that is very small is kept as it is.
                    Nx = fouts[i].ConvertToDouble() == 0 ? new RationalFraction(0) : plan.fvcoFrac / fouts[i];

                    plan.SetOutputChannel((byte)i, new OutputClockComponents(fouts[i], OutputClockComponents.ODInputModeType.IDn, Nx));

                    plan.channelsUsedCount++;
                }

            }


            for (int i = 0; i < fouts.Length; i++)
            {
                // finFrac of zero would make this division fail; FIN is never cleared on this
                // path.
                plan.outClks[i].ratioWithFin = plan.outClks[i].freqFrac / plan.finFrac;

            }

            return plan;
        }

        /// <summary>
        /// Finds the dividers given an input frequency, output frequencies and an fvco.  This allows the user to specify the output frequency
        /// precisely as it achieved by only dividing by 2,3 and 5 after a VCO.
        /// </summary>
        /// <param name="finHz">The input (clkin) frequency into the device for locking to the PLL.</param>
        /// <param name="fouts">The desired output frequency on each output driver</param>
        /// <param name="fvcoHz">A specific value of the FVCO PLL.  This allows a design to set the locking for some specific levels of denominator, numerator, etc.</param>
        public FreqPlanComponents FindDividers(long finHz, RationalFraction[] fouts, RationalFraction fvcoHz)
        {
            RationalFraction out1ND = null;
            byte P1 = GetFMEAS_P1(finHz);
            RationalFraction pfd = new RationalFraction(finHz) / new RationalFraction(P1);


            FreqPlanComponents plan = new FreqPlanComponents(new RationalFraction(finHz), pfd, fvcoHz, P1);

            plan.usePLL = true;



            // calculate dividers for all frequencies

            for (int i = 0; i < fouts.Length; i++)
            {
                // Every output is divided straight from the given VCO; channelsUsedCount goes up
                // once per entry in fouts.
                out1ND = plan.fvcoFrac / fouts[i];

                plan.SetOutputChannel((byte)i, new OutputClockComponents(fouts[i], OutputClockComponents.ODInputModeType.IDn, out1ND));

                plan.channelsUsedCount++;
            }

            return plan;
        }

    }
}
