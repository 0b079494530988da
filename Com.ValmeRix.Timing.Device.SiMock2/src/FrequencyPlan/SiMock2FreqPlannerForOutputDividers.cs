/*
 * Adapts the generic output-divider planner to SiMock2. It offers every O divider and then every N
 * divider that the part metadata allows, and maps divider base names to the solver's limits. It
 * reads the VCO bounds and R limits from the solver, uses each output's Divider property as its
 * fixing, and solves fids Back_to_Front. It also supplies the messages shown when no divider
 * arrangement works.
 */
using System;
using System.Collections.Generic;
using MUL = System.Numerics.BigInteger;
using STROPT = A.FidSolveOrder;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan
{
    public class SiMock2FreqPlannerForOutputDividers : FreqPlannerForOutputDividers<SiMock2Design, SiMock2FreqPlanSolver, SiMock2ClockOutputConfig>
    {
        public SiMock2FreqPlannerForOutputDividers(SiMock2Design design, SiMock2FreqPlanSolver solver, IEnumerable<SiMock2ClockOutputConfig> outputs) : base(design, solver, outputs) { }

        protected override string No_More_Dividers_Explain(RationalFraction divider_value)
        {
            // A zero divider value gets its own message, because no divider produces 0 Hz. Any
            // other value gets the text about exhausted integer combinations.
            if (divider_value.IsZero)
                return "There are no output dividers capable of configuring a frequency of 0 Hz. "
                + Design.Part_Name + " requires that an output divider be used to configure each output frequency, "
                + "therefore this frequency can not be configured.";
            return "The runtime for the SiMock2 frequency planner has felt compelled to try all possible integer "
            + "combinations of output dividers, but it has run out of integer combinations to try. "
            + "There are no more ways to configure all frequencies with integer combinations of the "
            + Design.Part_Name + " output dividers, i.e., this problem can not "
            + "be solved with finite accuracy at this scale using the available numeric types.";
        }

        /// <summary>
        /// Yields all O dividers first and then all N dividers. For example, with metadata counts 2
        /// and 3 the sequence is ODivider 0 and 1, then NDivider 0, 1 and 2. A count of 0 yields
        /// none of that kind, and each enumeration constructs new divider objects.
        /// </summary>
        protected override IEnumerable<OutputDivider<SiMock2Design, SiMock2ClockOutputConfig>> Create_Available_Dividers()
        {
            for (int i = 0; i < Design.Meta.Max_Num_O_Dividers; i++)
            {
                yield return new ODivider(Design, i);
            }
            for (int i = 0; i < Design.Meta.Max_Num_N_Dividers; i++)
            {
                yield return new NDivider(Design, i);
            }
        }

        protected override IDividerLimits Limits_For_Divider(string divider_base_name)
        {
            // Compares the name with the Base_Name of temporary NDivider and ODivider objects made
            // with their parameterless constructors. Any other name throws ArgumentException.
            if (divider_base_name == new NDivider().Base_Name)
                return Solver.N_Limits;
            else
                if (divider_base_name == new ODivider().Base_Name)
                return Solver.O_Limits;
            else
                throw new ArgumentException("Unknown divider base name");
        }

        protected override STROPT Fid_Solve_Order()
        {
            // The order is Back_to_Front for every SiMock2 design.
            return STROPT.Back_to_Front;
        }

        protected override DividerName? Fixed_Divider_For_Output(SiMock2ClockOutputConfig output)
        {
            // Passes the output's nullable Divider through unchanged, so an output whose Divider
            // is null has no fixing.
            return output.Divider;
        }

        /// <summary>
        /// Fvco bounds and R limits are read from the solver on each call rather than stored here.
        /// </summary>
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

        /// <summary>
        /// Design.Part_Name fills {0}. The text names the VCO frequency, the reference division,
        /// any fixings and the output frequency as the values to adjust.
        /// </summary>
        protected override string Ran_Out_Of_Dividers_Explanation()
        {
            return string.Format("The solver has not been able to find any more ways to "
            + "arrange {0}'s output dividers, and it has run out of options, i.e., this frequency plan problem appears to be unsolvable. "
            + "The PLL VCO frequency, the reference division factor, any divider fixings (if any),"
            + " or the output frequency value, must be adjusted. This can also happen with very high resolution plans, "
            + "where you may be passed the value of the "
            + "resolution setting for the spacing of the plan's available output frequency values, "
            + "but you haven't arranged your plan to leave room for finer resolution.", Design.Part_Name);
        }
    }
}
