/*
 * Adapts the generic output-divider planner to SiMock1 by supplying the pieces it asks for. The
 * available dividers are N dividers up to the design's maximum. Every divider takes the solver's N
 * limits whatever its name. The VCO range and the R limits also come from the solver, and
 * candidate multiples are tried lowest first. The two explanation methods build the error text
 * used when dividers run out.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Core.Extensions;
using Com.ValmeRix.Timing.Misc;
using FidSolveOrder = A.FidSolveOrder;

namespace Com.ValmeRix.Timing.Device.SiMock1.FrequencyPlan
{
    /// <summary>
    /// Derived <see cref="FreqPlannerForOutputDividers{D, IFPS, FC}"/> class for the <see cref="SiMock1FreqPlanSolver"/>. 
    /// </summary>
    public class SiMock1FreqPlannerForOutputDividers : FreqPlannerForOutputDividers<SiMock1Design, SiMock1FreqPlanSolver, SiMock1ClockOutputConfig>
    {
        public SiMock1FreqPlannerForOutputDividers(SiMock1Design design, SiMock1FreqPlanSolver solver, IEnumerable<SiMock1ClockOutputConfig> outputs) : base(design, solver, outputs) { }

        protected override IEnumerable<OutputDivider<SiMock1Design, SiMock1ClockOutputConfig>> Create_Available_Dividers()
        {

            // Dividers are yielded lazily, one NDivider per index from 0 up to Max_Num_N_Dividers
            // minus one. With a maximum of 4, the planner sees indexes 0, 1, 2 and 3.
            for (Int32 I = 0; I < Design.Meta.Max_Num_N_Dividers; ++I)
            {

                yield return new NDivider(Design, I);
            }
        }

        protected override IDividerLimits Limits_For_Divider(String divider_base_name)
        {

            return Solver.N_Limits;
        }

        protected override FidSolveOrder Fid_Solve_Order()
        {
            // Candidate multiples are taken lowest first.
            return FidSolveOrder.Min;
        }

        protected override DividerName? Fixed_Divider_For_Output(SiMock1ClockOutputConfig output)
        {

            // Defers to the base choice, with no SiMock1-specific fixed divider.
            return base.Fixed_Divider_For_Output(output);
        }

        protected override RationalFraction Fvco_Min()
        {
            return Solver.Fvco_Min;
        }

        protected override RationalFraction Fvco_Max()
        {
            return Solver.Fvco_Max;
        }

        protected override IntegerRDividerLimits Get_R_Limits()
        {
            return Solver.R_Limits;
        }

        protected override String Ran_Out_Of_Dividers_Explanation()
        {
            // Built as three newline-ended lines that name the part and the assumed divider count,
            // so the text follows Max_Num_N_Dividers from the design meta.
            var message = "There are no more output divider combinations available and no solution\n";
            message += String.Format("has been found for the {0}.\n", Design.Part_Name);
            message += String.Format("This code assumes there are {0} N Dividers.\n", Design.Meta.Max_Num_N_Dividers);

            return message;
        }

        /// <summary>
        /// The error text when no divider is left for a value, quoting the value and the part name.
        /// </summary>
        protected override String No_More_Dividers_Explain(RationalFraction divider_value)
        {
            return String.Format("There are no more output dividers available for a divider of {0} on the {1}.",
                divider_value, Design.Part_Name);
        }
    }
}
