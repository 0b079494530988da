/*
 * Derives grade information for an Si5332 frequency plan from the plan and its design.
 * Synthesis_Mode is fractional when any used N divider holds a value past the valid integer limit.
 * Supported_Grades combines that with whether any output in the plan runs at or below 200 MHz to
 * pick one of four grade sets. Grade takes the last entry of that set, and Grade_Letter turns it
 * into a letter, shifted to E–H when the design reports an embedded crystal. No results are
 * cached, so each read is computed again from the current plan.
 */
using System;
using System.Linq;

using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan
{
    public class Si5332FreqPlanMeta
    {
        private Si5332FreqPlan plan;

        public Si5332FreqPlanMeta(Si5332FreqPlan plan)
        {
            this.plan = plan;
        }

        public PlanGrade Grade
        {
            get
            {
                // Takes the last, most restricted grade in the set. For example, a 100 MHz output
                // with integer synthesis gives {A, C}, so the grade is C.
                return Supported_Grades().Last();
            }
        }

        public string Grade_Letter
        {
            get
            {
                // A plan with no design counts as not embedded here.
                var embedded = this.plan.Design != null && this.plan.Design.Meta.Is_Embedded_Crystal;

                switch (this.Grade)
                {
                    case PlanGrade.A:
                        return embedded ? "E" : "A";
                    case PlanGrade.B:
                        return embedded ? "F" : "B";
                    case PlanGrade.C:
                        return embedded ? "G" : "C";
                    case PlanGrade.D:
                        return embedded ? "H" : "D";

                    default:
                        // Reached only for a grade outside A to D, which Supported_Grades never
                        // returns.
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Grade A supports all features of all grades.
        /// If Grade A is supported then all grades are supported.
        /// </summary>
        /// <returns></returns>
        public PlanGrade[] Supported_Grades()
        {
            // Determine whether any output in the frequency plan runs at or below 200 MHz.
            var enabledNumOutputs =  this.Design.Config.Outputs.Items.Any(
                x => x.Include_In_Freq_Plan && x.Frequency <= 200.MHz() || 
                     (x.Include_In_Freq_Plan && x.Is_FSel_Enabled &&  x.FSel_Clock.Frequency <= 200.MHz()));

            var isFractionalSynthesis = Synthesis_Mode == SynthesisMode.Fractional;

            // Four cases: low frequency with fractional synthesis gives only A. Low frequency with
            // integer synthesis gives A and C. Fractional synthesis with no output at or below 200
            // MHz gives A and B. Neither gives all four grades.
            if (enabledNumOutputs && isFractionalSynthesis)
            {
                return new[] { PlanGrade.A };
            }
            else if (enabledNumOutputs && !isFractionalSynthesis)
            {
                return new[] { PlanGrade.A, PlanGrade.C };
            }
            else if (!enabledNumOutputs && isFractionalSynthesis)
            {
                return new[] { PlanGrade.A, PlanGrade.B };
            }
            else
            {
                return new[] { PlanGrade.A, PlanGrade.B, PlanGrade.C, PlanGrade.D };
            }            
        }

        public SynthesisMode Synthesis_Mode
        {
            get
            {
                // Is_Used is tested first, so the values of unused dividers are never read.
                return plan.N.Any(x => x.Is_Used && x.Value.Exceeds_Valid_Integer_Limit())
                    ? SynthesisMode.Fractional
                    : SynthesisMode.StandardSynthesisMode;
            }
        }

        private Si5332Design Design { get { return this.plan.Design; } }
    }
}
