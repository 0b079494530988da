/*
 * Computes the output side of a frequency plan for one device variant by overriding steps of
 * Si512xFreqPlanSolver. Define_Output_Muxes turns the pin modes of pads 2, 3 and 9 into Solution
 * mux settings. Calculate_Target_Frequencies uses those muxes and the pad clocks to fill in the
 * input and target frequencies of the SELOUT, REFOUT and IO divider paths. Set_Dividers picks
 * divider values from those targets, and Calculate_Output_Frequencies divides back down to record
 * what each output pad actually gets against what it asked for. Every step after the first reads
 * the Solution mux values, so those must be set first.
 */
using System.Collections.Generic;
using System.Numerics;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.FrequencyPlan
{
    public class Si51218FreqPlanSolver : Si512xFreqPlanSolver
    {
        #region CONSTRUCTORS

        public Si51218FreqPlanSolver(Si512xDesign design)
            : base(design)
        {
        }
        #endregion

        #region METHODS

        /// <summary>
        /// Pad 2 used as a reference output passes the input clock through with no division, so
        /// wanted and calculated frequency are the same value and both output clocks of the pad are
        /// set to it. A null plan returns before anything is changed, including the pad.
        /// </summary>
        protected override void Calculate_Output_Dividers_Ref_Pad_2(Si512xMiniFreqPlan selected_Plan, IClockIndexedConfig input_clock, Si512xIOPin pad_2)
        {
            
            //validation of input parameter
            if (selected_Plan == null) return;

            // this was put here to make sure that the pad 2 clock frequency is set (when pad2 is output)
            var input_freq = input_clock.Frequency;

            var output = new Si512xFreqPlanOutputFrequency
            {
                Calculated_Frequency = input_freq,
                Wanted_Frequency = input_freq
            };

            selected_Plan.FS0.Output_Pad_2 = output;
            selected_Plan.FS0.Output_Pad_2.Used = true;
            pad_2.Output_Clock1.Frequency = input_freq;
            pad_2.Output_Clock2.Frequency = input_freq;
        }
        /// <summary>
        /// Fills a TargetFrequencies from the current Solution muxes and pad clocks. Any field
        /// whose condition is not met is left unassigned here.
        /// </summary>
        protected override Si512xFreqPlanSolver.TargetFrequencies Calculate_Target_Frequencies(Si512xFreqSelectPlan select_plan, Si512xIOPinClock clock_pad_2, Si512xIOPinClock clock_pad_3, Si512xIOPinClock clock_pad_9)
        {
            var result = new Si512xFreqPlanSolver.TargetFrequencies();
            
            result.SELOUT_input_freq = select_plan.Fvco;

            if (clock_pad_9 != null)
            {
                if (clock_pad_9.Pin.Is_Output)
                {
                    if (Solution.Mux_Pad_9 == 1)
                    {
                        result.Target_CLK2A_freq = clock_pad_9.Frequency;
                        result.REFOUT_input_freq = select_plan.Fvco;
                    }
                    else
                    {
                        // With mux 0, pad 9 forwards the input clock, so its target is Fin rather
                        // than the pad's own frequency.
                        result.Target_CLK2A_freq = select_plan.Fin;
                    }
                }
            }

            if (clock_pad_2 != null)
            {
                if (clock_pad_2.Pin.Is_Output)
                {
                    if (Solution.Mux_Pad_2 == 1)
                    {
                        // A muxed output pad 2 overrides the REFOUT input that pad 9 may have set:
                        // Fin when pad 2 is in Ref_Clk mode, Fvco otherwise.
                        result.REFOUT_input_freq = clock_pad_2.Pin.Pin_Mode == Si512xIOPinMode.Ref_Clk ?
                            select_plan.Fin : select_plan.Fvco;
                    }
                }
            }


            // Pad 2 takes priority for the CLK1A target. Pad 3 only supplies it when pad 2 is not
            // a muxed output clock.
            if (clock_pad_2 != null
                    && clock_pad_2.Pin.Pin_Mode == Si512xIOPinMode.Out_Clk
                    && Solution.Mux_Pad_2 == 1
                )
            {
                result.Target_CLK1A_freq = clock_pad_2.Frequency;
            }
            else if (clock_pad_3 != null)
            {
                if (clock_pad_3.Pin.Pin_Mode == Si512xIOPinMode.Out_Clk
                        && Solution.Mux_Pad_3 == 1
                    )
                {
                    result.Target_CLK1A_freq = clock_pad_3.Frequency;
                }
            }

            if (Design.Meta.Is_3_Output)
            {
                //setting of CLK 1B target frequency
                if (Solution.Mux_Pad_3 == 0)
                {
                    // CLK1B is a separate pad-3 target, set only when pad 3 does not share the
                    // SELOUT output (mux 0) and a CLK1A target exists, because the IO divider is
                    // chained after the SELOUT divider.
                    result.Target_CLK1B_freq =
                        (clock_pad_3 != null
                        && clock_pad_3.Pin.Pin_Mode == Si512xIOPinMode.Out_Clk
                        && !RationalFraction.Eq(result.Target_CLK1A_freq, null)) ? clock_pad_3.Frequency : null;
                }
            }

            return result;
        }
        protected override void Set_Dividers(Si512xFreqPlanSolver.TargetFrequencies target_frequencies, Si512xFreqSelectPlan select_plan)
        {
            

            // The Sel_Out divider maps the SELOUT input (Fvco) to the CLK1A target within
            // Sel_Out_Min..Sel_Out_Max.
            select_plan.Sel_Out_Divider = 
                Find_Best_Divider_Value(target_frequencies.SELOUT_input_freq, target_frequencies.Target_CLK1A_freq
                    , Sel_Out_Min, Sel_Out_Max);

            // This reads the plan's own Mux_Pad_9, not Solution.Mux_Pad_9 as the other methods do.
            // When it is not 1, Ref_Out_Divider keeps its earlier value.
            if (select_plan.Plan.Mux_Pad_9 == 1)
            {
                select_plan.Ref_Out_Divider =
                    Find_Best_Divider_Value(
                        target_frequencies.REFOUT_input_freq,
                        target_frequencies.Target_CLK2A_freq, Ref_Out_Min, Ref_Out_Max);
            }

            // A nonzero divider is cast to int and replaced by the nearest value the three chained
            // long dividers can build. The total of that split is stored, so later frequency math
            // uses the divider that is actually achievable.
            if (select_plan.Ref_Out_Divider != 0)
            {
                Si512xUtils.LongDivider divider_3_ways = Si512xUtils.Get_Closest_Ideal_Divider((int)select_plan.Ref_Out_Divider);
                select_plan.Ref_Out_Divider = divider_3_ways.Total_Divider;
                select_plan.Ref_Out_Long_Divider_1 = divider_3_ways.Divider_1;
                select_plan.Ref_Out_Long_Divider_2 = divider_3_ways.Divider_2;
                select_plan.Ref_Out_Long_Divider_3 = divider_3_ways.Divider_3;
            }

            if (target_frequencies.Target_CLK1B_freq != null)
            {
                // The IO divider works on the SELOUT output, so its input is Fvco divided by
                // Sel_Out_Divider. For example, 2400 MHz with Sel_Out_Divider 24 gives 100 MHz,
                // and a 25 MHz CLK1B target would be met exactly by 4.
                select_plan.IO_Divider =
                      Find_Best_Divider_Value(
                          target_frequencies.SELOUT_input_freq / select_plan.Sel_Out_Divider,
                          target_frequencies.Target_CLK1B_freq,
                          IO_Div_Min, IO_Div_Max);
            }
        }
        /// <summary>
        /// Records, for each output pad, the Wanted_Frequency it was solved for and the
        /// Calculated_Frequency the chosen dividers really give, and marks the entry Used. Pads
        /// that are null or not outputs get no entry.
        /// </summary>
        protected override void Calculate_Output_Frequencies(Si512xFreqSelectPlan select_plan, Si512xFreqPlanSolver.TargetFrequencies target_frequencies, Si512xIOPinClock clock_pad_2, Si512xIOPinClock clock_pad_3, Si512xIOPinClock clock_pad_9)
        {
            if (clock_pad_9 != null)
            {
                if (clock_pad_9.Pin.Is_Output)
                {
                    // Mux 0 forwards Fin untouched. Mux 1 divides the REFOUT input by the Ref_Out
                    // divider after it was rounded to a buildable value.
                    RationalFraction selected_freq =
                         Solution.Mux_Pad_9 == 0 ?
                         select_plan.Fin :
                         target_frequencies.REFOUT_input_freq / select_plan.Ref_Out_Divider;

                    select_plan.Output_Pad_9 = new Si512xFreqPlanOutputFrequency
                    {
                        Wanted_Frequency = target_frequencies.Target_CLK2A_freq,
                        Calculated_Frequency = selected_freq,
                        Used = true
                    };
                }
            }

            if (clock_pad_2 != null)
            {
                if (clock_pad_2.Pin.Is_Output)
                {

                    RationalFraction selected_freq;

                    RationalFraction target_freq;

                    if (Solution.Mux_Pad_2 == 1)
                    {
                        selected_freq = target_frequencies.SELOUT_input_freq / select_plan.Sel_Out_Divider;
                        target_freq = target_frequencies.Target_CLK1A_freq;
                    }
                    else
                    {
                        // Without the mux, pad 2 gets the undivided SELOUT input, while its wanted
                        // value is still the CLK1A target.
                        selected_freq = target_frequencies.SELOUT_input_freq;
                        target_freq = target_frequencies.Target_CLK1A_freq;
                    }

                    select_plan.Output_Pad_2 = new Si512xFreqPlanOutputFrequency
                    {
                        Wanted_Frequency = target_freq,
                        Calculated_Frequency = selected_freq,
                        Used = true
                    };
                }
            }

            // Pad 3 is only checked for Is_Output, not for Out_Clk mode, before its entry is
            // written.
            if (clock_pad_3 != null
                    && clock_pad_3.Pin.Is_Output
                )
            {
                RationalFraction selected_freq;
                RationalFraction target_freq;

                if (Solution.Mux_Pad_3 == 0)
                {
                    // Mux 0 chains both dividers: 2400 MHz with Sel_Out_Divider 24 and IO_Divider
                    // 4 gives 25 MHz.
                    selected_freq = target_frequencies.SELOUT_input_freq / select_plan.Sel_Out_Divider / select_plan.IO_Divider;
                    target_freq = target_frequencies.Target_CLK1B_freq;
                }
                else
                {
                    // Mux 1 makes pad 3 share the SELOUT divider output, and so the CLK1A target,
                    // with pad 2.
                    selected_freq = select_plan.Fvco / select_plan.Sel_Out_Divider;
                    target_freq = target_frequencies.Target_CLK1A_freq;
                }

                select_plan.Output_Pad_3 = new Si512xFreqPlanOutputFrequency
                {
                    Wanted_Frequency = target_freq,
                    Calculated_Frequency = selected_freq,
                    Used = true
                };
            }
        }
        /// <summary>
        /// Derives every mux setting from pin modes alone. Pads 2, 3 and 9 are used without a null
        /// check, so they must exist in IO_Pins.
        /// </summary>
        protected override void Define_Output_Muxes()
        {

            var io_pins = Design.Config.IO_Pins;
            var pad = io_pins.Find_By_Pad_Number(9);
            var pad_3 = io_pins.Find_By_Pad_Number(3);
            var pad_2 = io_pins.Find_By_Pad_Number(2);

            Solution.Mux_Pad_9 =
                pad.Pin_Mode == Si512xIOPinMode.Out_Clk ? (ushort)1 : (ushort)0;

            if (pad.Pin_Mode == Si512xIOPinMode.Ref_Clk)
            {
                Solution.Mux_Vco_Clkin = 1;
            }
            else
            {
                Solution.Mux_Vco_Clkin = 0;
            }



            // The flag is set only when pad 2 is an output clock. Despite its name, it does not
            // compare any frequencies by itself.
            bool frequencies_same = false;

            if (pad_2.Pin_Mode == Si512xIOPinMode.Out_Clk)
            {
                Solution.Mux_Pad_2 = 1;
                frequencies_same = true;
            }
            else
            {
                Solution.Mux_Pad_2 = 0;
            }

            // Pad 3 gets mux 0 (its own IO divider after SELOUT) only when pad 2 is an output
            // clock at a different frequency. For example, pad 2 at 100 MHz and pad 3 at 25 MHz
            // give mux 0, while both at 100 MHz give mux 1 and share one divider.
            if (!frequencies_same
                    || RationalFraction.Eq(pad_2.Output_Clock1.Frequency, pad_3.Output_Clock1.Frequency)
                )
            {
                Solution.Mux_Pad_3 = 1;
            }
            else
            {
                Solution.Mux_Pad_3 = 0;
            }
        }

        #endregion

        /// <summary>
        /// Both parts start at zero, so a new instance has a zero denominator until Denominator is
        /// set.
        /// </summary>
        private class BigFraction
        {
            #region  FIELDS AND AUTOPROPERTIES

            private BigInteger _numerator;
            private BigInteger _denominator;

            #endregion

            public BigFraction()
            {
                _numerator = BigInteger.Zero;
                _denominator = BigInteger.Zero;
            }

            public System.Numerics.BigInteger Numerator
            {
                get { return _numerator; }
                set { _numerator = value; }
            }

            public System.Numerics.BigInteger Denominator
            {
                get { return _denominator; }
                set { _denominator = value; }
            }
        }
        /// <summary>
        /// Both lists are created in the constructor and their setters are private, so callers can
        /// add or remove pins but not replace either list.
        /// </summary>
        private class ClockSourcePins
        {
            #region FIELDS

            private List<Si512xIOPin> _from_pll;
            private List<Si512xIOPin> _from_input;

            #endregion
            public ClockSourcePins()
            {
                from_pll = new List<Si512xIOPin>();
                from_input = new List<Si512xIOPin>();
            }
            public List<Si512xIOPin> from_pll
            {
                get { return _from_pll; }
                private set { _from_pll = value; }
            }

            public List<Si512xIOPin> from_input
            {
                get { return _from_input; }
                private set { _from_input = value; }
            }
        }
    }
}
