/*
 * Translates the family's own configuration enums and values into the option types of the legacy
 * FlexClockEVB frequency-plan model, with one static method per concept: chip type, input mode,
 * feedback input, pin function, loop bandwidth, output driver type and disabled state. Each method
 * is a pure lookup with no shared state, so calls can be made in any order and do not depend on
 * each other. Inputs with no legacy counterpart throw instead of defaulting. The one exception is
 * the enable mode in the Si5355 output-type method, which falls back to LVPECL. The two
 * output-type methods build an OutputType member name as text and parse it, so both the prefixes
 * and the voltage strings must spell existing member names exactly.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using System;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    public static class Si533xLegacyUtils
    {
        /// <summary>
        /// Only Si5334, Si533x and Si5356 have a legacy chip type, so any other ID, including
        /// Si5335 and Si5355, reaches the default and throws an InvalidOperationException with no
        /// message.
        /// </summary>
        public static Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.ChipTypeOption Get_Chip_Type_From_Part_ID(PartID part_id)
        {
            switch (part_id)
            {
                case PartID.Si5334:
                    return Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.ChipTypeOption.Si5334;
                case PartID.Si533x:
                    return Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.ChipTypeOption.Si533x;
                case PartID.Si5356:
                    return Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.ChipTypeOption.Si5356;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Collapses the four input modes into three legacy categories based on the config's
        /// Input_Type. CMOS and SSTL/HSTL single-ended inputs share one category. Because input is
        /// dereferenced directly, a null config throws NullReferenceException before any mapping.
        /// </summary>
        public static Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.InputModeType Get_Input_Mode_Type(Si533xClockInputConfig input)
        {
            if (input.Input_Type == Si533xClockInputModeID.Xtal)
                return Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.InputModeType.Crystal;
            else if (input.Input_Type == Si533xClockInputModeID.DifferentialClock)
                return Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.InputModeType.LVDS_LVPECL_HCSL;
            else if (input.Input_Type == Si533xClockInputModeID.SingleEndedClock_CMOS || 
                     input.Input_Type == Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL)
                return FrequencyPlan.Legacy.FlexClockEVB.InputModeType.CMOS_SSTL_HSTL;
            // Reached only when Input_Type matched none of the three branches above.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// The feedback mux mode is chosen from the input pin alone, and Input_Type is not
        /// consulted. IN4 is treated as single-ended and IN5_6 as differential, so the same config
        /// can map differently here than in Get_Input_Mode_Type.
        /// </summary>
        public static Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.InputModeType Get_Input_Mode_Type_Feedback_Mux(Si533xClockInputConfig input)
        {
            if (input.Input_Pin == Si533xClockInputPin.IN4)
                return FrequencyPlan.Legacy.FlexClockEVB.InputModeType.CMOS_SSTL_HSTL;
            else if (input.Input_Pin == Si533xClockInputPin.IN5_6)
                return FrequencyPlan.Legacy.FlexClockEVB.InputModeType.LVDS_LVPECL_HCSL;
            throw new InvalidOperationException("Feedback input pin not supported.");
        }

        /// <summary>
        /// Maps each pin-controlled function one-to-one onto the Si5335 legacy pin set: None
        /// becomes Unused and Spread_Spectrum_Enabled becomes SSCDIS. The single string given to
        /// InvalidEnumArgumentException is used as its message, so the error text is just the enum
        /// type name.
        /// </summary>
        public static Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5335PinFunction Get_Legacy_Si5335_Pin_Function(Si533xPinControlledFunction function)
        {
            switch (function)
            {
                case Si533xPinControlledFunction.OEB_All:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5335PinFunction.OEBAll;
                case Si533xPinControlledFunction.OEB0:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5335PinFunction.OEB0;
                case Si533xPinControlledFunction.OEB1:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5335PinFunction.OEB1;
                case Si533xPinControlledFunction.OEB2:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5335PinFunction.OEB2;
                case Si533xPinControlledFunction.OEB3:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5335PinFunction.OEB3;
                case Si533xPinControlledFunction.Frequency_Select0:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5335PinFunction.FS0;
                case Si533xPinControlledFunction.Frequency_Select1:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5335PinFunction.FS1;
                case Si533xPinControlledFunction.Reset:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5335PinFunction.Reset;
                case Si533xPinControlledFunction.Spread_Spectrum_Enabled:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5335PinFunction.SSCDIS;
                case Si533xPinControlledFunction.None:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5335PinFunction.Unused;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("Si533xPinControlledFunction");
            }
        }

        /// <summary>
        /// Same mapping for the Si5355 legacy pin set, where the all-outputs and per-output enables
        /// become OE and OEA through OED and None becomes NoConnect. Spread_Spectrum_Enabled has no
        /// case here, so it throws like any unlisted value.
        /// </summary>
        public static Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5355PinFunction Get_Legacy_Si5355_Pin_Function(Si533xPinControlledFunction function)
        {
            switch (function)
            {
                case Si533xPinControlledFunction.OEB_All:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5355PinFunction.OE;
                case Si533xPinControlledFunction.OEB0:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5355PinFunction.OEA;
                case Si533xPinControlledFunction.OEB1:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5355PinFunction.OEB;
                case Si533xPinControlledFunction.OEB2:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5355PinFunction.OEC;
                case Si533xPinControlledFunction.OEB3:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5355PinFunction.OED;
                case Si533xPinControlledFunction.Frequency_Select0:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5355PinFunction.FS0;
                case Si533xPinControlledFunction.Frequency_Select1:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5355PinFunction.FS1;
                case Si533xPinControlledFunction.Reset:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5355PinFunction.Reset;
                case Si533xPinControlledFunction.None:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClk.Si5355PinFunction.NoConnect;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("Si533xPinControlledFunction");
            }
        }


        /// <summary>
        /// The legacy option set knows only the 1.6 MHz and 475 kHz bandwidths, so every other
        /// bandwidth value throws.
        /// </summary>
        public static Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.FlexClkHelper.Si5335LoopBandwidthOption Get_Legacy_Loop_Bandwidth(Si533xLoopBandwidth lbw)
        {
            switch (lbw)
            {
                case Si533xLoopBandwidth.MHz_1_6:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClkHelper.Si5335LoopBandwidthOption.Bw1M6;
                case Si533xLoopBandwidth.kHz_475:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClkHelper.Si5335LoopBandwidthOption.Bw475k;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("Si533xLoopBandwidth");
            }
        }


        /// <summary>
        /// Builds the Si5355 legacy output type name in two parts: a driver prefix chosen by which
        /// of the A/B outputs are enabled, followed by the supply-voltage text. For example,
        /// Enable_A at 1.8 gives "HCSL_1.8", and Enable_B at 3.3 gives "CMOSD_3.3".
        /// </summary>
        public static Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.OutputDriver.OutputType Get_Legacy_OutputType_Si5355(Si533xClockOutputEnabledMode enable_mode, double supply_voltage)
        {
            // Starts empty; exactly one prefix branch and then one voltage branch each append to
            // it.
            string result = "";
            if (enable_mode == Si533xClockOutputEnabledMode.Enable_AB)
            {
                result += "LVPECL_";
            }
            else if (enable_mode == Si533xClockOutputEnabledMode.Enable_A)
            {
                result += "HCSL_";
            }
            else if (enable_mode == Si533xClockOutputEnabledMode.Enable_B)
            {
                result += "CMOSD_";
            }
            else
            {
                // Any enable mode other than AB, A or B also takes the LVPECL prefix, so the
                // enable mode alone never causes a throw in this method.
                result += "LVPECL_";
            }
            // The voltage test uses exact double equality, so only values that compare equal to
            // the literals 3.3, 2.5, 1.8 or 1.5 pass. A computed value such as 3.2999999 reaches
            // the throw.
            if (supply_voltage == 3.3)
            {
                result += "3.3";
            }
            else if (supply_voltage == 2.5)
            {
                result += "2.5";
            }
            else if (supply_voltage == 1.8)
            {
                result += "1.8";
            }
            else if (supply_voltage == 1.5)
            {
                result += "1.5";
            }
            else
            {
                throw new ArgumentOutOfRangeException("supply_voltage", "Must be 3.3, 2.5, 1.8, or 1.5.");
            }

            // Enum.Parse looks the composed text up by member name, case-sensitively, and throws
            // ArgumentException if OutputType has no member with that name.
            return (FrequencyPlan.Legacy.FlexClockEVB.OutputDriver.OutputType)Enum.Parse(typeof(FrequencyPlan.Legacy.FlexClockEVB.OutputDriver.OutputType), result);
        }

        /// <summary>
        /// Same prefix-plus-voltage scheme as the Si5355 method, but keyed on the output format and
        /// covering more driver kinds. The voltage is checked first, so a bad voltage throws
        /// ArgumentOutOfRangeException even when the format is also unsupported.
        /// </summary>
        public static Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.OutputDriver.OutputType Get_Legacy_OutputType(OutputModeID output_format, double supply_voltage)
        {
            string driver_suffix;

            if (supply_voltage == 3.3)
            {
                driver_suffix = "3.3";
            }
            else if (supply_voltage == 2.5)
            {
                driver_suffix = "2.5";
            }
            else if (supply_voltage == 1.8)
            {
                driver_suffix = "1.8";
            }
            else if (supply_voltage == 1.5)
            {
                driver_suffix = "1.5";
            }
            else
            {
                throw new ArgumentOutOfRangeException("supply_voltage", "Must be 3.3, 2.5, 1.8, or 1.5.");
            }

            string driver_prefix;

            switch (output_format)
            {
                // Both CML variants share one prefix, so CML and CML_2 become the same legacy
                // output type.
                case OutputModeID.CML:
                case OutputModeID.CML_2:
                    driver_prefix = "CML_";
                    break;
                // Plain CMOS uses the "CMOSD_" prefix, the same one the Si5355 method picks for
                // Enable_B.
                case OutputModeID.CMOS:
                    driver_prefix = "CMOSD_";
                    break;
                case OutputModeID.CMOS_2o:
                    driver_prefix = "CMOS2o_";
                    break;
                case OutputModeID.CMOS_2p:
                    driver_prefix = "CMOS2p_";
                    break;
                case OutputModeID.CMOS_2pp:
                    driver_prefix = "CMOS2pp_";
                    break;
                case OutputModeID.HCSL:
                    driver_prefix = "HCSL_";
                    break;
                case OutputModeID.LVDS:
                    driver_prefix = "LVDS_";
                    break;
                case OutputModeID.LVDS_LowI:
                    driver_prefix = "LVDS_LowI_";
                    break;
                case OutputModeID.LVPECL:
                    driver_prefix = "LVPECL_";
                    break;
                // Reached only after the voltage has passed, for any format without a case above.
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("OutputModeID");
            }

            // Example: LVDS_LowI at 2.5 joins "LVDS_LowI_" and "2.5" into "LVDS_LowI_2.5" before
            // the by-name parse.
            return (Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.OutputDriver.OutputType)
                Enum.Parse(typeof(Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.OutputDriver.OutputType), driver_prefix + driver_suffix);
        }

        /// <summary>
        /// Maps disabled-output states one-to-one, with HiZ becoming Tristate; unlisted values
        /// throw.
        /// </summary>
        public static Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.OutputDriver.OutputDisableStateOption
            Get_Legacy_Driver_Disabled_State(Si533xOutputDisabledStateID disabled_state)
        {
            switch (disabled_state)
            {
                case Si533xOutputDisabledStateID.HiZ:
                    return FrequencyPlan.Legacy.FlexClockEVB.OutputDriver.OutputDisableStateOption.Tristate;
                case Si533xOutputDisabledStateID.StopHigh:
                    return FrequencyPlan.Legacy.FlexClockEVB.OutputDriver.OutputDisableStateOption.StopHigh;
                case Si533xOutputDisabledStateID.StopLow:
                    return FrequencyPlan.Legacy.FlexClockEVB.OutputDriver.OutputDisableStateOption.StopLow;
                case Si533xOutputDisabledStateID.AlwaysOn:
                    return FrequencyPlan.Legacy.FlexClockEVB.OutputDriver.OutputDisableStateOption.AlwaysOn;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("Si533xOutputDisabledStateID");
            }
        }

        /// <summary>
        /// Like Get_Input_Mode_Type, this merges both single-ended variants, but it takes the mode
        /// itself rather than a config. Unmatched values throw InvalidEnumArgumentException here
        /// instead of InvalidOperationException.
        /// </summary>
        public static Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.FlexClkHelper.Si5335InputModeOption Get_Legacy_Input_Mode(Si533xClockInputModeID input_mode)
        {
            switch (input_mode)
            {
                case Si533xClockInputModeID.Xtal:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClkHelper.Si5335InputModeOption.Xtal;
                case Si533xClockInputModeID.DifferentialClock:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClkHelper.Si5335InputModeOption.Diff;
                case Si533xClockInputModeID.SingleEndedClock_CMOS:
                case Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL:
                    return FrequencyPlan.Legacy.FlexClockEVB.FlexClkHelper.Si5335InputModeOption.SingleEnded;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("Si533xClockInputModeID");
            }
        }
    }
}
