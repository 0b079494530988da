/*
 * Holds the phase delay goal for one Si535x clock output and turns it into an 8-bit delay code
 * counted in quarter periods of the VCO that drives that output. The VCO is taken from PLL 0 if
 * its outputs list this output's Index, otherwise from PLL 1 when a second PLL exists. Encode,
 * Delay_Time_Actual, Min_Delay, Max_Delay and Check all go through that VCO frequency, so Design
 * and Index must be set and a plan must exist before they are read.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Free.Misc;
using NativeInterop;
using EnumHelper = NativeInterop.EnumHelper;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
    [Serializable]
    public class Si535xPhaseDelayForOutput : NotifyPropertyChanged
    {
        /// <summary>
        /// Parameterless constructor for XML deserialization; the goal starts at zero and Clock
        /// stays null until Post_Deserialize.
        /// </summary>
        public Si535xPhaseDelayForOutput()
        {
            Delay_Time_Goal = new RationalFraction(0);
        }

        public Si535xPhaseDelayForOutput(Si535xClockOutputConfig clock)
        {
            Clock = clock;
            Delay_Time_Goal = new RationalFraction(0);
        }


        public static readonly string Delay_Time_Goal_Key = ("Delay_Time_Goal");


        /// <summary>
        /// True only when an error-free plan lists this output under PLL 0 and its N divider is
        /// divisible by 8, with FSel_N also divisible by 8 when FSel is enabled; no plan, or an
        /// output not under PLL 0, gives false.
        /// </summary>
        public bool Resolution_Delay
        {
            get
            {
                // check that we have a plan
                var m_design = Design;
                if (m_design == null || m_design.Plan == null || m_design.Plan.Has_Error)
                    return false;

                // check that plan includes the clock
                var m_clock_out = m_design.Plan.PLLs[0].Outputs.FirstOrDefault(x => x.Index == Index);
                if (m_clock_out == null)
                    return false;

                if (!m_clock_out.FSel_Enabled)
                    return RationalFraction.Divisible(m_clock_out.N, 8);
                else
                    return RationalFraction.Divisible(m_clock_out.N, 8) && RationalFraction.Divisible(m_clock_out.FSel_N, 8);
            }
        }

        [XmlIgnore] public Si535xDesign Design { get; internal set; }
        [XmlIgnore] public Si535xClockOutputConfig Clock { get; internal set; }

        /// <summary>
        /// Delegates to Design, so Design must be assigned before this or anything that depends on
        /// it is read.
        /// </summary>
        public bool Has_Plan => Design.Has_Plan;
        [XmlIgnore] public int Index { get; internal set; }
        #region Delay_Time_Goal Property

        public RationalFraction Delay_Time_Goal
        {
            // The goal is kept in the base class's keyed value store under Delay_Time_Goal_Key
            // rather than in a field.
            get { return GetValue<RationalFraction>(Delay_Time_Goal_Key); }
            set { SetValue(Delay_Time_Goal_Key, value); }
        }

        #endregion
        /// <summary>
        /// The delay the encoded register really produces, which can be below the goal because
        /// encoding floors it.
        /// </summary>
        public RationalFraction Delay_Time_Actual => NP();

        /// <summary>
        /// Shows "N/A" when there is no plan or when the output is found under neither PLL.
        /// </summary>
        public string Delay_Time_Actual_Formatted => Delay_Time_Actual != null? NumberFormatter.ToEngineeringFormat((double)Delay_Time_Actual, 3) : "N/A";

        public RationalFraction Max_Delay
        {
            get
            {
                if (!Has_Plan)
                    return null;
                var m_fvco = Fvco;
                // An output without a known VCO gets a zero limit rather than null, so Check still
                // compares the goal against it.
                if( m_fvco == null)
                    return new RationalFraction(0);

                // The largest 8-bit code, integer-divided by four, is the longest delay in VCO
                // periods; dividing that by Fvco gives the delay in time.
                var P0 = new RationalFraction(EnumHelper.MaxValueForBits(8) / 4L);
                return P0 / m_fvco;
            }
        }

        public RationalFraction Min_Delay
        {
            get
            {
                if (!Has_Plan)
                    return null;
                var m_fvco = Fvco;
                if (m_fvco == null)
                    return new RationalFraction(0);

                var P0 = new RationalFraction(EnumHelper.MinValueForBits(8) / 4L);
                return P0 / m_fvco;
            }
        }

        public void Post_Deserialize(Si535xClockOutputConfig clock)
        {
            // Sets only Clock, because Clock is excluded from XML.
            Clock = clock;
        }

        public DelayValue Encode()
        {
            return new DelayValue(Design, Fvco, Delay_Time_Goal);
        }

        /// <summary>
        /// Turned-off or unattached clocks pass without checks; a null limit skips its comparison,
        /// and a goal outside either limit adds the same out-of-range error.
        /// </summary>
        public DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            var result = new DesignCheckResult();

            if (Clock == null || Clock.Mode == ClockConfigMode.Clock_Off)
                return result;

            if (Min_Delay != null && Delay_Time_Goal != null)
            {
                if (Delay_Time_Goal < Min_Delay)
                    result.Add_Error(PlanCalc.NULL, "The goal delay of clock '" + Clock.User_Name + "' is out of range.");
            }

            if (Max_Delay != null && Delay_Time_Goal != null)
            {
                if (Delay_Time_Goal > Max_Delay)
                    result.Add_Error(PlanCalc.NULL, "The goal delay of clock '" + Clock.User_Name + "' is out of range.");
            }
            return result;
        }

        //
        // Private
        //
        private RationalFraction NP()
        {
            // Looks for the output in PLL 0 first, then in PLL 1, and divides the encoded
            // quarter-period count by that PLL's VCO frequency to get seconds; null when neither
            // PLL lists the output.
            if (!Has_Plan || !Design.Plan.PLLs.Any())
                return null;

            // we care about P and N, easiest to search the clock output array
            var clock_plan = Design.Plan.PLLs[0].Outputs.FirstOrDefault(x=>x.Index == Index);
            if (clock_plan != null)
            {
                return Encode().Decimal / Design.Plan.PLLs[0].Fvco;
            }

            if (Design.Plan.PLLs.Count == 1)
                return null;

            clock_plan = Design.Plan.PLLs[1].Outputs.FirstOrDefault(x => x.Index == Index);
            if (clock_plan != null)
            {
                return Encode().Decimal / Design.Plan.PLLs[1].Fvco;
            }

            return null;
        }

        private RationalFraction Fvco
        {
            get
            {
                // Unlike NP, this falls back to PLL 1 without checking that PLL 1 lists the
                // output.
                if(!Design.Plan.PLLs.Any())  // we need the plan only
                    return null;

                // search for the appropriate PxVCO

                // we care about P and N, easiest to search the clock output array
                var clock_plan = Design.Plan.PLLs[0].Outputs.FirstOrDefault(x => x.Index == Index);
                if(clock_plan != null)
                {
                    return Design.Plan.PLLs[0].Fvco;
                }
                // use the second one
                else if (Design.Plan.PLLs.Count != 1)
                {
                    return Design.Plan.PLLs[1].Fvco;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The encoded form of a delay goal: the 8-bit register code and the delay it represents,
        /// counted in VCO periods.
        /// </summary>
        public class DelayValue
        {
            public readonly RationalFraction Decimal;
            public readonly Int16 Register;

            public DelayValue(Si535xDesign design, RationalFraction fvco, RationalFraction desired_delay)
            {
                // No plan, a plan with errors, or an unknown VCO yields register 0 and a zero
                // delay.
                if (design == null || design.Plan == null || design.Plan.Has_Error || fvco == null)
                {
                    Register = 0;
                    Decimal = new RationalFraction(0);
                    return;
                }

                //  D = delay_goal * 4 * fvco
                var D = AppHelpers.Floor((double)(desired_delay * 4 * fvco));

                // A code outside the 8-bit range falls back to zero, just like a missing plan.
                if (EnumHelper.FitsInBits((Int16)D, 8))
                {
                    Register = (Int16)EnumHelper.ToBits((Int16)D, 8);
                    Decimal = new RationalFraction(D, 4d);
                }
                else
                {
                    this.Register = 0;
                    this.Decimal = new RationalFraction(0);
                }
            }
        }

        
    }
}
