/*
 * Maps Si5332 identifiers (package types, part IDs, revision and grade indices) to size indices,
 * ordering numbers, descriptions and revision names, and finds the configured input pin that
 * drives an output's enable, input select or frequency select. The pin lookups scan
 * design.Config.Misc.Input_Pins in list order and return the first pin whose control-function
 * selection matches and whose Control_Functions flags include a function parsed from a built name;
 * an empty string means no pin. Calc_Spread_Spectrum_Settings splits a divider ratio with
 * Si5332DUTDividerFraction, enlarges its denominator, and derives the spread step values from it.
 * The one-line members pass straight through to these helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Misc;
using Free.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    public static partial class Si5332Utils
    {
        /// <summary>
        /// Returns the package size index (1 for 32-pin, 2 for 40-pin, 3 for 48-pin)
        /// </summary>
        /// <param name="package">Package type</param>
        /// <returns>Package size index</returns>
        internal static int Package_Size_Index(Si5332PackageType package)
        {
            // Each automotive package gets the same index as its standard counterpart. Any package
            // not listed falls to the default, which returns the enum's own numeric value rather
            // than a size index.
            switch (package)
            {
                case Si5332PackageType.QFN_32:
                    return 1;
                case Si5332PackageType.QFN_40:
                    return 2;
                case Si5332PackageType.QFN_48:
                    return 3;
                case Si5332PackageType.QFN_32_Automotive:
                    return 1;
                case Si5332PackageType.QFN_40_Automotive:
                    return 2;
                case Si5332PackageType.QFN_48_Automotive:
                    return 3;
                default:
                    return (int)package;
            }
        }

        /// <summary>
        /// The grade text depends on is_i2c and sits between the common prefix and a part-specific
        /// suffix. SI5332H_A returns a fixed number whatever the grade. Parts not listed fall back
        /// to their enum name.
        /// </summary>
        internal static string Get_Ordering_Part_Number(PartID part, bool is_i2c)
        {
            string grade = is_i2c ? "<i2c grade>" : "<grade>";
            switch (part)
            {
                case PartID.SI5332B_A:
                    return "<part prefix>" + grade + "<B_A suffix>";
                case PartID.SI5332C_A:
                    return "<part prefix>" + grade + "<C_A suffix>";
                case PartID.SI5332D_A:
                    return "<part prefix>" + grade + "<D_A suffix>";
                case PartID.SI5332H_A:
                    return "Si53336";
                default:
                    return part.ToString();
            }
        }

        /// <summary>
        /// Only the B_A, C_A and D_A texts include the grade. The others are fixed, and unlisted
        /// parts return their enum name.
        /// </summary>
        internal static string Get_Part_Description(PartID part, bool is_i2c)
        {
            string grade = is_i2c ? "<i2c grade>" : "<grade>";
            switch (part)
            {
                case PartID.SI5332H_A:
                    return "<H_A description>";
                case PartID.SI5332B_A:
                    return "<part prefix>" + grade + "<B_A description>";
                case PartID.SI5332C_A:
                    return "<part prefix>" + grade + "<C_A description>";
                case PartID.SI5332D_A:
                    return "<part prefix>" + grade + "<D_A description>";
                case PartID.SI5332I_G:
                    return "<I_G description>";
                case PartID.SI5332J_G:
                    return "<J_G description>";
                case PartID.SI5332A_A:
                    return "<J_G description>";
                case PartID.SI5332N_G:
                    return "<N_G description>";
                case PartID.SI5332G_A:
                    return "<G_A description>";
                case PartID.SI5332G_B:
                    return "<G_B description>";
                case PartID.SI5332H_G:
                    return "<G_B description>";
                case PartID.SI5332K_A:
                    return "<K_A description>";
                case PartID.SI5332M_G:
                    return "<M_G description>";
                default:
                    return part.ToString();
            }
        }

        /// <summary>
        /// Only indices 0 through 9 have names; any other index throws.
        /// </summary>
        internal static string Get_Revision_Name(int index)
        {
            switch (index)
            {
                case 0:
                    return "REVA";
                case 1:
                    return "REVB";
                case 2:
                    return "REVC";
                case 3:
                    return "REVD";
                case 4:
                    return "REVD1";
                case 5:
                    return "REVD2";
                case 6:
                    return "REVD3";
                case 7:
                    return "REVD4";
                case 8:
                    return "REVD5";
                case 9:
                    return "REVD6";
                default: throw new Exception("Unrecognized index for revision");
            }
        }

        internal static PartID Get_Part_ID(int revisionIndex, int gradeIndex)
        {
            // Revision index 0 is resolved by grade. Grades 1 and 4 give B_A, 2 and 5 give C_A,
            // and 3 and 6 give D_A, so (0, 5) gives SI5332C_A. Any other grade falls through to
            // the switch below, where revision 0 hits the default and returns Invalid.
            if (revisionIndex == 0)
            {
                switch (gradeIndex)
                {
                    case 1:
                    case 4:
                        return PartID.SI5332B_A;
                    case 2:
                    case 5:
                        return PartID.SI5332C_A;
                    case 3:
                    case 6:
                        return PartID.SI5332D_A;
                }
            }

            // Revisions 1 and 2 and any index above 11 return Invalid. Revision 10 is the only one
            // that also depends on the grade.
            switch (revisionIndex)
            {
                case 3:
                    return PartID.SI5332H_A;
                case 4:
                    return PartID.SI5332G_A;
                case 5:
                    return PartID.SI5332J_G;
                case 6:
                    return PartID.SI5332K_A;
                case 7:
                    return PartID.SI5332M_G;
                case 8:
                    return PartID.SI5332N_G;
                case 9:
                    return PartID.SI5332I_G;
                case 10:
                    // At revision 10, grade 1 gives G_B and grade 2 gives H_G; any other grade
                    // throws instead of returning Invalid.
                    if (gradeIndex == 1)
                    {
                        return PartID.SI5332G_B;
                    }
                    else if (gradeIndex == 2)
                    {
                        return PartID.SI5332H_G;
                    }
                    else throw new Exception("Unrecognized grade for revision");
                case 11:
                    return PartID.SI5332A_A;
                default:
                    return PartID.Invalid;
            }
        }

        /// <summary>
        /// Gets the name of the OEB pin that controls the given output
        /// </summary>
        internal static string Get_OEB_Pin_Name(Si5332Design design, Si5332ClockOutputConfig output)
        {
            foreach (Si5332PinConfig pin in design.Config.Misc.Input_Pins)
            {
                if (pin.Control_Function_Selection == Si5332PinControlledSelection.OEB)
                {
                    // The output's pin label from Output_Map, with every "P" removed and "OEB_"
                    // added in front, must be a member name of Si5332PinControlledFunction, or
                    // Enum.Parse throws. The lookup runs only once an OEB pin is found.
                    string text = Si5332Globals.Output_Map[design.Part_ID][output.Name];
                    text = text.Replace("P", "");
                    Si5332PinControlledFunction function = (Si5332PinControlledFunction)System.Enum.Parse(typeof(Si5332PinControlledFunction), "OEB_" + text);
                    // Control_Functions is tested as flags, so one pin can carry several
                    // functions; the first matching pin in list order wins.
                    if (pin.Control_Functions.HasFlag(function))
                    {
                        return pin.Name;
                    }
                }
            }
            // No pin set to OEB carries this output's flag.
            return "";
        }

        /// <summary>
        /// Gets the name of the input select pin
        /// </summary>
        internal static string Get_Input_Select_Pin_Name(Si5332Design design, Si5332ClockOutputConfig output)
        {
            foreach (Si5332PinConfig pin in design.Config.Misc.Input_Pins)
            {
                if (pin.Control_Function_Selection == Si5332PinControlledSelection.In_Sel_0)
                {
                    // The function looked for is the same for every output, so the result depends
                    // only on the design's pins.
                    Si5332PinControlledFunction function = (Si5332PinControlledFunction)System.Enum.Parse(typeof(Si5332PinControlledFunction), "<input select function>");
                    if (pin.Control_Functions.HasFlag(function))
                    {
                        return pin.Name;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Gets the name of the frequency select pin that controls the divider of the given output
        /// </summary>
        internal static string Get_Frequency_Select_Pin_Name(Si5332Design design, Si5332ClockOutputConfig output)
        {
            // An output with no divider has no frequency-select pin. Returning here also avoids
            // parsing a name from a missing divider.
            if (!output.Divider.HasValue)
            {
                return "";
            }
            foreach (Si5332PinConfig pin in design.Config.Misc.Input_Pins)
            {
                if (pin.Control_Function_Selection == Si5332PinControlledSelection.FS)
                {
                    // The function name is a fixed prefix plus the divider's Name. If that is not
                    // an enum member, Enum.Parse throws.
                    Si5332PinControlledFunction function = (Si5332PinControlledFunction)System.Enum.Parse(typeof(Si5332PinControlledFunction), "<frequency select prefix>" + output.Divider.Value.Name);
                    if (pin.Control_Functions.HasFlag(function))
                    {
                        return pin.Name;
                    }
                }
            }
            return "";
        }

        // The name the design report calls it by.
        internal static string Get_FSel_Input_Pin_Name(Si5332Design design, Si5332ClockOutputConfig output) => Get_Frequency_Select_Pin_Name(design, output);

        /// <summary>
        /// Gets the register name of the divider of the given output
        /// </summary>
        internal static string Get_Divider_Register_Name(Si5332Design design, Si5332ClockOutputConfig output)
        {
            if (!output.Divider.HasValue)
            {
                return "";
            }
            // Only a Prefix equal to "hsdiv" selects the hsdiv format; every other prefix uses the
            // N format. The divider's Index fills the placeholder.
            return string.Format(output.Divider.Value.Prefix == "hsdiv" ? "<hsdiv register {0}>" : "<N register {0}>", output.Divider.Value.Index);
        }

        // The name the design report calls it by: a register-selected frequency is chosen by the divider's register.
        internal static string Get_FSel_Register_Name(Si5332Design design, Si5332ClockOutputConfig output) => Get_Divider_Register_Name(design, output);

        internal static bool Inputs_Not_Using_PLL(params Si5332ClockInputConfig[] inputs)
        {
            // Enumerable.All is true for an empty array, so a call with no inputs returns true.
            // Otherwise the result is true only when no input uses PLL or Buffer_PLL.
            return inputs.All((v) => v.Input_Use != Si5332UseType.Buffer_PLL && v.Input_Use != Si5332UseType.PLL);
        }
        internal static bool Is_Setting_Reported(PartID part, string setting_name, bool customer_only)
        {
            Dictionary<string, Si5332Globals.BaselineSettingInfo> dictionary = Si5332Globals.Baseline_Settings_Info[part];
            // The table is read only when customer_only is set. In that case a setting missing
            // from the table is still reported; only a listed setting whose Report_To_Customer is
            // false is left out.
            if (customer_only)
            {
                Si5332Globals.BaselineSettingInfo baselineSettingInfo;
                if (dictionary.TryGetValue(setting_name, out baselineSettingInfo))
                {
                    return baselineSettingInfo.Report_To_Customer;
                }
            }
            // Without customer_only, every setting is reported.
            return true;
        }
        internal static Si5332EasyDUT.SpreadSpectrumSettings Calc_Spread_Spectrum_Settings(RationalFraction n, RationalFraction ssFreq, double ssPpm, double dutFrequency, bool isCenter)
        {
            Si5332DUTDividerFraction si5332DUTDividerFraction = new Si5332DUTDividerFraction(n);
            RationalFraction n_Den = (RationalFraction)si5332DUTDividerFraction.Den;
            RationalFraction N_Res = (RationalFraction)si5332DUTDividerFraction.Res;
            // n2 is the whole number of times the current denominator fits into the limit's
            // Max_Den. For a denominator of 3 and a maximum of 100 it is 33. Den and Res are both
            // multiplied by it, so the fraction keeps its value while its denominator grows as
            // large as the limit allows.
            RationalFraction n2 = ((RationalFraction)new Si5332FractionalDividerLimits((RationalFraction)10, (RationalFraction)255).Max_Den / n_Den).Floor();
            n_Den = n2 * n_Den;
            N_Res = n2 * N_Res;
            // Only the magnitude of ssPpm is used, so its sign has no effect. Center spread
            // doubles the amount.
            double num = System.Math.Abs(ssPpm / 100.0);
            if (isCenter)
            {
                num *= 2.0;
            }
            // The step count is ssFreq / (4 × dutFrequency), rounded. With ssFreq 1,000,000 and
            // dutFrequency 31,250 that is 1,000,000 / 125,000 = 8.
            RationalFraction den = (ssFreq / (RationalFraction)(dutFrequency * 4.0)).Round();
            // This uses the scaled denominator and the full ratio n, not the residue. It is num ×
            // N_Den × n × 128, divided by twice the step count from the line above, then rounded.
            RationalFraction n3 = (((RationalFraction)num * n_Den * n * (RationalFraction)128) / ((RationalFraction)2 * den)).Round();
            // N_Int is the fraction's integer part, which the scaling leaves unchanged. N_Den and
            // N_Res are the scaled values.
            return new Si5332EasyDUT.SpreadSpectrumSettings
            {
                N_Int = (RationalFraction)si5332DUTDividerFraction.Int,
                N_Den = n_Den,
                N_Res = N_Res,
                SS_Step_Num = den,
                SS_Step_Res = n3
            };
        }

        /// <summary>
        /// Returns output mode based on an output format string
        /// </summary>
        /// <param name="s">Output format string</param>
        /// <returns>Output mode</returns>
        internal static OutputModeID Output_Mode_From_String(string s)
        {
            // The tests run in this order with case-sensitive Contains, so a string holding both
            // "LVDS" and "HCSL" yields LVDS. Strings matching none of the tests yield Normal, the
            // same as LVCMOS.
            if (s.Contains("LVDS"))
            {
                return OutputModeID.LVDS;
            }
            else if (s.Contains("LVPECL"))
            {
                return OutputModeID.CMOS_Divided;
            }
            else if (s.Contains("LVCMOS"))
            {
                return OutputModeID.Normal;
            }
            else if (s.Contains("HCSL"))
            {
                return OutputModeID.HCSL;
            }
            else
                return OutputModeID.Normal;
        }

        // The name the project-file import calls it by.
        internal static OutputModeID Parse_Output_Format(string s) => Output_Mode_From_String(s);
    }
}
