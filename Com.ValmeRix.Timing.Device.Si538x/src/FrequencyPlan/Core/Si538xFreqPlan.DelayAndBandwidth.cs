/*
 * Computes per-divider static output delays for the Si538x plan, picks the PLL loop-bandwidth
 * table, computes loop bandwidths, and writes the finished plan to a device.
 * Compute_Enhanced_Static_Delay takes each divider's worst-case IO delay, chooses one common
 * target and stores it in Design.Config.Enhanced_Phase_Delay.Target_Static_IO_Delay. It then calls
 * Compute_Enhanced_Static_Delay_For_Clock in two passes: first to equalize every divider to that
 * target, then to re-shift dividers with no static goal so they follow their DCLK. That helper
 * reads the stored target, so the target must be written before either pass. For bandwidth, the
 * nominal result is computed first because the fastlock and holdover calculations take it as
 * input.
 */
using EpicException = Com.ValmeRix.Timing.Misc.FormattedException;
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Free;
using Si538xIO = Com.ValmeRix.Timing.Device.Si538x.IO;
using Si538xMisc = Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    abstract public partial class Si538xFreqPlan : FreqPlan<Si538xDesign, Si538xEstimatedPowerSet, Si538xEasyDUT>
    {
        public void Compute_Enhanced_Static_Delay() {

            // A lazy query: each later foreach re-runs it, so the zero-goal filter below sees
            // goals as they stand when that loop starts.
            IEnumerable<Si538xEnhancedPhaseDelayForDivider> outputs = Design.Config.Enhanced_Phase_Delay.Delays.Where(o => !o.N_Divider(this).Is_Bypass);

            foreach (Si538xEnhancedPhaseDelayForDivider output in outputs) {
                // Dividers that are not manually assigned get zero goals, and a zero static goal
                // is what selects them for the DCLK-following pass further down.
                if (output.N_Divider(this) != null && output.N_Divider(this).Is_Manually_Assigned) {
                    output.Static.Calc_IO_Delay_For_Plan_By_Output(this);
                } else {
                    output.Static.Goal = new RationalFraction(0);
                    output.Dynamic.Goal = new RationalFraction(0);
                }
            }

            foreach (Si538xEnhancedPhaseDelayForDivider output in outputs) {
                // Each divider entry takes the largest plan IO delay among its clock outputs, so
                // one delay setting covers the slowest output on it.
                Si538xClockOutputConfig output2 = output.N_Divider(this).Outputs.MaxByValue(o => o.JESD204.Static_IO_Delay_For_Plan_Tvco);
                output.Static.IO_Delay_For_Plan_Tvco = output2.JESD204.Static_IO_Delay_For_Plan_Tvco;
            }

            // Non-low-jitter outputs must have a delay greater than low jitter outputs
            IEnumerable<Si538xEnhancedPhaseDelayForDivider> lowJitterOutputs = outputs.Where(o => o.N_Divider(this).Is_Low_Jitter);
            // The starting target is the largest IO delay among low-jitter dividers, or among all
            // dividers when none is low-jitter.
            RationalFraction temptativeMinIODelayForLowJitterOutputs = lowJitterOutputs.Any()
                ? lowJitterOutputs.Select(output => output.Static.IO_Delay_For_Plan_Tvco).Maximum()
                : outputs.Select(output => output.Static.IO_Delay_For_Plan_Tvco).Maximum();

            IEnumerable<NDivider> regularOutputsThatExceedMinDelayForLowJitterOutputs = outputs
                .Select(output => output.N_Divider(this)).Where(n => n.Value.IsInteger);
            // If any divider has an integer value, the target is moved to the delay of the largest
            // such divider plus a whole number of Tvco. For example, a tentative target of 5.3 and
            // a delay of 2.7 give ceiling(2.6) = 3, so the target becomes 5.7. This is never below
            // the tentative value.
            if (regularOutputsThatExceedMinDelayForLowJitterOutputs.Any()) {
                NDivider maxDelayForNonLowJitterOutputs = regularOutputsThatExceedMinDelayForLowJitterOutputs.MaxByValue(n => n.Value);
                // Single throws unless exactly one delay entry uses that divider.
                RationalFraction outputWithMaxIODelay = outputs.Single(output => output.N_Divider(this) == maxDelayForNonLowJitterOutputs).Static.IO_Delay_For_Plan_Tvco;
                RationalFraction llMultiple = RationalFraction.Subtract(
                                   temptativeMinIODelayForLowJitterOutputs,
                                   outputWithMaxIODelay).Ceiling();
                temptativeMinIODelayForLowJitterOutputs = RationalFraction.Add(
                                       outputWithMaxIODelay,
                                       llMultiple);
            }

            // This must be stored before the passes below, because the helper computes each
            // output's OO delay against this stored value.
            Design.Config.Enhanced_Phase_Delay.Target_Static_IO_Delay = temptativeMinIODelayForLowJitterOutputs;

            Epic.Log("== Processing shifted outputs");
            // Pass 1b.  Everyone gets a shift to equalize IO delay.
            foreach (Si538xEnhancedPhaseDelayForDivider output in outputs) {
                // In this pass, low-jitter and integer dividers round their shift up to a whole
                // Tvco, so none ends below the target.
                Compute_Enhanced_Static_Delay_For_Clock(output, temptativeMinIODelayForLowJitterOutputs, GoalReason.Equalize_IO_Delay   );
            }

            // Fixup clock PFD shifts
            Epic.Log("== Processing extra delayed outputs");
            IEnumerable<Si538xEnhancedPhaseDelayForDivider> allOutputsWithoutAnyStaticDelayGoal = outputs.Where(o => o.Static.Goal.IsZero);
            foreach (Si538xEnhancedPhaseDelayForDivider dividerThatNeedsNewShifting in allOutputsWithoutAnyStaticDelayGoal) {
                // The output that leads the divider names the DCLK whose OO delay the divider must
                // follow. That OO delay was set by the equalize pass, so this loop must run after
                // it.
                Si538xClockOutputConfig controllingClockOutput = dividerThatNeedsNewShifting.N_Divider(this).Outputs.First(clockOutput => clockOutput.Is_Highest_Value_In_Divider);
                Si538xClockOutputConfig dclkData = controllingClockOutput.JESD204.DCLK;
                Si538xEnhancedPhaseDelayForDivider outputWhichControlsDividerPhaseDelay = outputs.First(o => o.N_Divider(this) == Find(dclkData));
                Compute_Enhanced_Static_Delay_For_Clock(dividerThatNeedsNewShifting,
                                                 RationalFraction.Add(Design.Config.Enhanced_Phase_Delay.Target_Static_IO_Delay, dclkData.JESD204.OO_Delay_Tvco),
                                                 GoalReason.Different_PFD_Shift_Than_Controlling_DCLK);
            }

            foreach (Si538xClockOutputConfig outputConfig in Design.Meta.Assigned_Outputs().Where(o => o.Is_SYSREF)) {
                Si538xClockOutputConfig dclk = outputConfig.JESD204.DCLK;
                // The offset uses OO delays from both passes, so it is computed last. For example,
                // a SYSREF at 3 Tvco with a DCLK at 1 Tvco gets an offset of 2.
                outputConfig.JESD204.Sysref_Offset_From_DCLK_Tvco = RationalFraction.Subtract(outputConfig.JESD204.OO_Delay_Tvco, dclk.JESD204.OO_Delay_Tvco);
            }

            // Switch to using the real IO delay (instead of the max delay approximation)
            Design.ProgramEstimatedEnhancedPhaseDelayWithIODelay();

        }

        /// <summary>
        /// Chooses the loop-bandwidth table from the architecture, variant and part. PLL 1 of an
        /// Si5381 is checked first, then any Si5380 part, and all other cases use Standard.
        /// </summary>
        public Si538xMisc.Si538xLoopBandwidthTableType Bandwidth_Table_Type(Si538xMisc.Si538xLoopBandwidthTableUse use, int pll_i) {

            if (Design.Arch_ID == Si538xMisc.Si538xArchID.Si5381 && pll_i == 1) {
                return (Design.Variant_ID == Si538xMisc.Si538xVariantID.Si5349) ? Si538xMisc.Si538xLoopBandwidthTableType.Standard : Si538xMisc.Si538xLoopBandwidthTableType.Si5380_New;
            }

            if (Design.Arch_ID == Si538xMisc.Si538xArchID.Si5380) {
                return (Design.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5380B) ? Si538xMisc.Si538xLoopBandwidthTableType.Si5380 : Si538xMisc.Si538xLoopBandwidthTableType.Si5380_New;
            }

            return Si538xMisc.Si538xLoopBandwidthTableType.Standard;
        }

        /// <summary>
        /// Sets the delay to program for one divider entry: the shift needed to reach
        /// tempTargetIODelay, plus the static goal, limited to the register range and quantized by
        /// the register values. It then updates the OO delay of each clock output on that divider.
        /// </summary>
        private void Compute_Enhanced_Static_Delay_For_Clock(Si538xEnhancedPhaseDelayForDivider output, RationalFraction tempTargetIODelay, GoalReason goalReason) {
            Epic.Log("Static shift for delay output goal: " + output.N_Divider(this).Name + ": " + tempTargetIODelay.ToShortString(3, false) + " secs...");
            RationalFraction minDelayTime = new RationalFraction(-128);
            RationalFraction maxDelayTime = new RationalFraction(127);
            RationalFraction maxIntegerDelayTime = new RationalFraction(127, 255, 256);

            NDivider n = output.N_Divider(this);
            RationalFraction min = n.R(this).Min();
            RationalFraction max = n.R(this).Max();

            // For example, a target of 5.7 and a plan delay of 2.2 give 3.5. In the equalize pass,
            // low-jitter or integer dividers round this to 4; in the DCLK pass they round it to 3.
            RationalFraction tempIODelayAdjustedTvco = RationalFraction.Subtract(tempTargetIODelay, output.Static.IO_Delay_For_Plan_Tvco);

            if (n.Is_Low_Jitter || n.Value.IsInteger) {
                tempIODelayAdjustedTvco = (goalReason == GoalReason.Equalize_IO_Delay) ? tempIODelayAdjustedTvco.Ceiling() : tempIODelayAdjustedTvco.Floor();
            }

            output.Static.IO_Delay_Adjusted_Tvco = tempIODelayAdjustedTvco;
            // The static goal is multiplied by Fvco and added to the rounded shift, giving the
            // desired delay in Tvco.
            output.Static.IO_Delay_Desired_Tvco = RationalFraction.Add(RationalFraction.Multiply(output.Static.Goal, Fvco), output.Static.IO_Delay_Adjusted_Tvco);
            RationalFraction tempGoalDelayTimeWithoutPadding = output.Static.IO_Delay_Desired_Tvco;

            RationalFraction tempMinDelayTimeTvco;
            RationalFraction tempMaxDelayTimeTvco;

            // Dividers below 11 have the base range, with the odd/even value choosing the upper
            // bound. Larger dividers widen both ends by Max_Step_Count_Product.
            if (RationalFraction.LessThan(n.Value, 11)) {
                tempMinDelayTimeTvco = minDelayTime;
                tempMaxDelayTimeTvco = n.Value.IsOdd ? maxIntegerDelayTime : maxDelayTime;
            } else {
                tempMinDelayTimeTvco = RationalFraction.Subtract(minDelayTime,
                                      RationalFraction.Convert(
                                      Si538xEnhancedPhaseDelayForDivider.DelayTime.Max_Step_Count_Product));
                tempMaxDelayTimeTvco = RationalFraction.Add(maxIntegerDelayTime,
                                       RationalFraction.Convert(
                                             Si538xEnhancedPhaseDelayForDivider.DelayTime.Max_Step_Count_Product));
            }
            output.Static.IO_Delay_To_Program_Tvco = RationalFraction.Clamp(tempGoalDelayTimeWithoutPadding,
                                            tempMinDelayTimeTvco, tempMaxDelayTimeTvco);

            // Recaclulate the actual IO delay added.
            Si538xEnhancedPhaseDelayForDivider.StaticDelayRegisterValues tempRegVals = new Si538xEnhancedPhaseDelayForDivider.StaticDelayRegisterValues(
                this.Design, RationalFraction.Divide(output.Static.IO_Delay_To_Program_Tvco, Fvco), n);

            // The register values are built from the clamped delay converted back through Fvco.
            // Actual(1) gives the delay the registers really produce, which can differ from the
            // clamped request.
            output.Static.IO_Delay_Programmed_Tvco = tempRegVals.Actual(RationalFraction.Convert(1));

            // Update SYSREF times
            foreach (Si538xClockOutputConfig cfg in output.N_Divider(this).Outputs) {
                // Each output's OO delay is measured from the stored common target rather than
                // from tempTargetIODelay. In the DCLK pass this keeps the added DCLK offset in the
                // result.
                RationalFraction additionalDelay = RationalFraction.Add(cfg.JESD204.Static_IO_Delay_For_Plan_Tvco, output.Static.IO_Delay_Programmed_Tvco);
                cfg.JESD204.OO_Delay_Tvco = RationalFraction.Subtract(additionalDelay, Design.Config.Enhanced_Phase_Delay.Target_Static_IO_Delay);
            }
        }

        internal void Calc_Bandwidth(Si538xPLLConfig pll) => Compute_PLL_Loop_Bandwidth(pll);

        internal void Compute_PLL_Loop_Bandwidth(Si538xPLLConfig pll) {
            // Spur powers are absorbed before any bandwidth is calculated.
            Absorb_Spur_Powers();
            // Without advanced wireless, both benefits stay at 1 and both flags stay false.
            int nom_bw_benefit = 1;
            int fast_bw_benefit = 1;
            bool use_fast_bw_in_nom_bw_calc = false;
            bool assume_nom_bw_1_using_fast_bw_ii = false;

            if (Design.Meta.Enable_Advanced_Wireless) {
                nom_bw_benefit = pll.Fzero_Scale;
                // Mode1 keeps the fastlock and holdover benefit at 1 and the flag false. Any other
                // mode uses Fzero_Scale and sets the flag.
                fast_bw_benefit = Design.Config.Wireless_Unlock_Mode == Si538xWirelessUnlockMode.Mode1 ? 1 : pll.Fzero_Scale;
                assume_nom_bw_1_using_fast_bw_ii = Design.Config.Wireless_Unlock_Mode == Si538xWirelessUnlockMode.Mode1 ? false : true;
            }

            // Nominal is computed first with no reference result, and its actual bandwidth is
            // copied into the PLL config.
            Bandwidth_Nominal[pll.Index] = Si538xLoopBandwidthCalculator.Calculate(this, pll.Index, Si538xLoopBandwidthType.Nominal, pll.Bandwidth, null, nom_bw_benefit, use_fast_bw_in_nom_bw_calc);
            Design.Config.PLLs[pll.Index].Bandwidth_Actual = Bandwidth_Nominal[pll.Index].Actual_Bandwidth;
            // Fastlock and holdover both take the nominal result as a reference and use the same
            // benefit and flag.
            Bandwidth_Fastlock[pll.Index] = Si538xLoopBandwidthCalculator.Calculate(this, pll.Index, Si538xLoopBandwidthType.Fast, pll.Fastlock_Bandwidth, Bandwidth_Nominal[pll.Index], fast_bw_benefit, assume_nom_bw_1_using_fast_bw_ii);
            Design.Config.PLLs[pll.Index].Fastlock_Bandwidth_Actual = Bandwidth_Fastlock[pll.Index].Actual_Bandwidth;
            Bandwidth_Holdover[pll.Index] = Si538xLoopBandwidthCalculator.Calculate(this, pll.Index, Si538xLoopBandwidthType.Holdover, pll.Holdover_Bandwidth, Bandwidth_Nominal[pll.Index], fast_bw_benefit, assume_nom_bw_1_using_fast_bw_ii);
            Design.Config.PLLs[pll.Index].Holdover_Bandwidth_Actual = Bandwidth_Holdover[pll.Index].Actual_Bandwidth;
        }

        internal void Oracle(IDUT o) {
            // Refuses to write a plan that already recorded an error, and reports that error in
            // the exception.
            if (Has_Error) throw new EpicException("Cannot run oracle due to earlier error, {0}", Error);
            // The plan is written into a new device model built from the design, and that model is
            // then written to the target device with the default write mode.
            Si538xEasyDUT t = new Si538xEasyDUT(Design);
            Write(t);
            ((OfflineDUT)t).Write(o, default(OfflineDUT.WriteMode));
        }
    }
}
