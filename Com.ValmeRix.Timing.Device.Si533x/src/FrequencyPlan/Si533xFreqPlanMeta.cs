/*
 * Classifies a frequency plan into grades by its highest desired output frequency.
 * Supported_Grades picks a grade set by thresholds, Grade takes that set's last entry, and
 * Grade_Letter maps the grade to a letter from the plan's design. Nothing is cached: every read
 * rescans the outputs.
 */
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using System;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
    public class Si533xFreqPlanMeta
    {
        private Si533xFreqPlan FreqPlan;

        public Si533xFreqPlanMeta(Si533xFreqPlan plan)
        {
            FreqPlan = plan;
        }

        public Si533xPlanGrade Grade
        {
            get
            {
                // With outputs peaking at 250 MHz the set is {HighFreq, MidFreq}, so this yields
                // MidFreq.
                return Supported_Grades().Last();
            }
        }

        public string Grade_Letter
        {
            get
            {
                // Letters map by position: indexes 0, 1 and 2 pair with HighFreq, MidFreq and
                // LowFreq, so LowFreq needs at least three entries.
                var letters = Design.Grade_Letters(false).ToArray();
                switch (Grade)
                {
                    case Si533xPlanGrade.HighFreq:
                        return letters[0];
                    case Si533xPlanGrade.MidFreq:
                        return letters[1];
                    case Si533xPlanGrade.LowFreq:
                        return letters[2];
                    default:
                        throw new InvalidOperationException("Unknown plan grade");
                }
            }
        }

        public Si533xPlanGrade[] Supported_Grades()
        {
            // The comparisons use GreaterThan, so a plan whose highest output is exactly 200 MHz
            // stays in the three-grade tier.
            if (FreqPlan.Output_Frequencies.Any(output=>output.Desired.GreaterThan(350E6)))
            {
                return new Si533xPlanGrade[1];
            }
            else if (FreqPlan.Output_Frequencies.Any(output=>output.Desired.GreaterThan(200E6)))
            {
                return new Si533xPlanGrade[]
                {
                    Si533xPlanGrade.HighFreq,
                    Si533xPlanGrade.MidFreq,
                };
            }
            else
            {
                return new Si533xPlanGrade[]
                {
                    Si533xPlanGrade.HighFreq,
                    Si533xPlanGrade.MidFreq,
                    Si533xPlanGrade.LowFreq,
                };
            }
        }

        private Si533xDesign Design
        {
            get
            {
                return FreqPlan.Design;
            }
        }
    }
}
