using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using Free.Misc;
using ArgumentException = System.ArgumentException;
using static Com.ValmeRix.Timing.Misc.Extensions;
using RangeDoubleCollection = A.FrequencyRangeList;
using OutputTerminationMode = Com.ValmeRix.Timing.Device.Si5332.Data.Si5332ClockTerminationType;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    /// <summary>
    /// Utility functions specific to this DLL
    /// </summary>
    public static partial class Si5332Utils
    {
        #region used local only

        /// <summary>
        /// Return a string of part name referenced by part ID and package
        /// </summary>
        /// <param name="part_id">Part ID</param>
        /// <param name="package">Package</param>
        /// <returns>Part name</returns>
        public static string Get_Part_Name(PartID part_id, Si5332PackageSelection package)
        {
            // Returns an empty string, never null, when either the part or the package has no
            // entry in Part_Names, so callers cannot tell a missing name from a blank one.
            Dictionary<Si5332PackageSelection, string> map_name;
            string ret_val;
            if (Si5332Globals.Part_Names.TryGetValue(part_id, out map_name))
            {
                if (map_name.TryGetValue(package, out ret_val))
                {
                    return ret_val;
                }
            }
            return string.Empty;
        }


        /// <summary>
        /// Checks the position of output divider setting override and returns profile.
        /// Note that for output divider setting override it will check only output divider A (no B)
        /// </summary>
        /// <param name="design"></param>
        /// <param name="output"></param>
        public static Si5332EasyDUT.Profile Get_Forced_Profile(Si5332Design design, Si5332ClockOutputConfig output)
        {
            // An output with no divider assigned has no override to look up and is treated as
            // profile A.
            if (!output.Divider.HasValue) return Si5332EasyDUT.Profile.A;

            // Get register out of force overrides
            DividerName div_name = output.Divider.Value;
            // Only the "-1" override of divider A is searched; an override on divider B never
            // selects profile B here.
            string name_to_find = string.Empty;
            // Any prefix other than "N" is taken to be "hsdiv", so a third divider kind would be
            // looked up under an HS_DIV name.
            if (div_name.Prefix == "N")
            {
                name_to_find = string.Format("N_N{0}_A-1", div_name.Index);
            }
            else//So prefix = "hsdiv"
            {
                name_to_find = string.Format("N_HS_DIV{0}_A-1", div_name.Index);
            }

            // FirstOrDefault takes the first override with a matching name; later duplicates are
            // ignored, and no match yields null.
            DUTSettingOverride setting_override = design.Setting_Overrides.Items.FirstOrDefault(delegate (DUTSettingOverride value) { return value.Name == name_to_find; });

            if (setting_override != null)
            {
                // Any nonzero override value selects profile B; zero, or no override at all, gives
                // profile A.
                if (setting_override.Value != 0)
                {
                    return Si5332EasyDUT.Profile.B;
                }
                else
                {
                    return Si5332EasyDUT.Profile.A;
                }
            }

            return Si5332EasyDUT.Profile.A;
        }

        /// <summary>
        /// Device specific implementation of converting int value to package type
        /// </summary>
        /// <param name="register_value">value of the register</param>
        /// <returns>package type</returns>
        public static Si5332PackageType Register_To_Package(int register_value)
        {
            return register_value.As<Si5332PackageType>();
        }

        /// <summary>
        /// Returns caption for pin
        /// </summary>
        /// <param name="function">Pin function</param>
        /// <returns>Caption string</returns>
        public static string Global_Profile_Pin_Caption(Si5332PinControlledFunction function)
        {
            // A function that is not a multiprofile select gives index -1, so the caption reads
            // "Pin -1".
            return string.Format("Pin {0}", Global_Profile_Pin_Index(function));
        }

        /// <summary>
        /// Returns caption for pin
        /// </summary>
        /// <param name="function">Pin function</param>
        /// <returns>Caption string</returns>
        public static string Global_Profile_Group_Selection_Caption(Si5332PinControlledSelection function)
        {
            // A selection outside Multiprofile_Sel_0..5 gives index -1, so the caption reads "Pin
            // -1".
            return string.Format("Pin {0}", Global_Profile_Pin_Selection_Index(function));
        }

        /// <summary>
        /// Returns string representing input type
        /// </summary>
        /// <param name="type">Input port type</param>
        /// <returns>string</returns>
        public static string Input_Type_String(Si5332ClockInputType type)
        {
            switch (type)
            {
                // Both LVCMOS and oscillator inputs are shown as "Single Ended", and both crystal
                // kinds as "Crystal"; any other type shows "--".
                case Si5332ClockInputType.Enabled_Differential: return "Differential"; 
                case Si5332ClockInputType.Enabled_LVCMOS: return "Single Ended";
                case Si5332ClockInputType.Enabled_Embedded_Xtal: return "Crystal";
                case Si5332ClockInputType.Enabled_Osc: return "Single Ended";
                case Si5332ClockInputType.Enabled_Xtal: return "Crystal";
                default: return "--";
            }
        }
        /// <summary>
        /// Returns input or output as a string depending on the device and control function
        /// </summary>
        /// <param name="pin_config"></param>
        /// <returns></returns>
        public static string Get_IO_Function(Si5332PinConfig pin_config)
        {
            // The dictionary indexer throws KeyNotFoundException if the selection has no string
            // entry.
            string ret_val = Si5332Globals.Control_Function_Info.Control_Sel_String[pin_config.Control_Function_Selection];

            // With no design attached, the table string is returned unchanged.
            if (pin_config.Design != null)
            {
                if (pin_config.Design.Meta.Is_Clock_Buffer)// if it is a buffer
                {
                    // On clock-buffer parts In_Sel_0 is reported as an input; on other parts it
                    // keeps its table string.
                    if (pin_config.Control_Function_Selection == Si5332PinControlledSelection.In_Sel_0) // if it is in_sel_0 it's input
                    {
                        ret_val = "In";
                    }
                }
            }

            return ret_val;
        }
        /// <summary>
        /// Gets the type of input or output depending on device and control function of the pin.
        /// For all the Glitch-less Switch devices, this type is defined by INSEL0/1 internal registers
        /// For other cases it is the value of the control function
        /// </summary>
        /// <param name="pin_config"></param>
        /// <returns></returns>
        public static string Get_IO_Type(Si5332PinConfig pin_config, Si5332Design design)
        {
            string ret_val = Si5332Globals.Control_Function_Info.Control_Type_Str(pin_config.Control_Function_Selection, design);
            // The INSEL check overrides the table type with "Register" whenever an internal
            // register, not a pin, sets the input selection.
            if (Needs_Insel_Table(pin_config))
            {
                ret_val = "Register";
            }
            return ret_val;
        }
        /// <summary>
        /// Checks if design needs INSEL register table or I2C address of this register
        /// </summary>
        /// <param name="pin_config"></param>
        /// <returns></returns>
        public static bool Needs_Insel_Table(Si5332PinConfig pin_config)
        {
            // In_Sel_1 always needs the table; In_Sel_0 needs it only on parts that are not clock
            // buffers. pin_config.Design must be non-null here, unlike in Get_IO_Function.
            if ((!pin_config.Design.Meta.Is_Clock_Buffer && pin_config.Control_Function_Selection == Si5332PinControlledSelection.In_Sel_0) || pin_config.Control_Function_Selection == Si5332PinControlledSelection.In_Sel_1)
            {
                return true;
            }
            return false;
        }

        #region For Reverse Si5332BaseEasyDUT
        /// <summary>
        /// Returns pin selection order
        /// </summary>
        /// <param name="function">Pin function</param>
        /// <returns>Pin index</returns>
        public static int Global_Profile_Pin_Index(Si5332PinControlledFunction function)
        {
            // Returns -1 for any function other than Multiprofile_Sel_0..6, so callers must check
            // for a negative result.
            int result = -1;

            switch (function)
            {
                case Si5332PinControlledFunction.Multiprofile_Sel_0: result = 0; break;
                case Si5332PinControlledFunction.Multiprofile_Sel_1: result = 1; break;
                case Si5332PinControlledFunction.Multiprofile_Sel_2: result = 2; break;
                case Si5332PinControlledFunction.Multiprofile_Sel_3: result = 3; break;
                case Si5332PinControlledFunction.Multiprofile_Sel_4: result = 4; break;
                case Si5332PinControlledFunction.Multiprofile_Sel_5: result = 5; break;
                case Si5332PinControlledFunction.Multiprofile_Sel_6: result = 6; break;
            }

            return result;
        }

        /// <summary>
        /// Estimates the power dissipated off chip for one output; a mode or impedance with no rule
        /// returns 0.
        /// </summary>
        public static double Get_Off_Chip_Power(Si5332ClockOutputConfig output, double vddo)
        {
            Si5332ClockOutputFormat format = output.Format;

            // CMOS outputs, divided or not, use a fixed value regardless of vddo.
            if (format.Mode == OutputModeID.CMOS || format.Mode == OutputModeID.CMOS_Divided)
            {
                return 0.0016;
            }
            else if (format.Mode == OutputModeID.LVDS)
            {
                // An LVDS output with termination off draws nothing off chip; only impedances of
                // exactly 50 and 42.5 have values, and any other impedance falls through to 0.
                if (format.Termination == OutputTerminationMode.Off) return 0.000;
                if (format.Impedance == 50) return 0.0128;
                if (format.Impedance == 42.5) return 0.0152;
            }
            else if (format.Mode == OutputModeID.Normal)
            {
                // Linear in vddo; for example vddo = 3.3 gives 0.020*2.3 + 0.004*1.5 = 0.052, and
                // vddo = 1.8 gives 0.016.
                return 0.020 * (vddo - 1.0) + 0.004 * (vddo - 1.8);
            }

            return 0.000;
        }

        /// <summary>
        /// Get multiprofile selection function by value
        /// </summary>
        /// <param name="profile_sel_i">Multiprofile selection index</param>
        /// <returns>Multiprofile selection function</returns>
        public static Si5332PinControlledSelection Get_Multiprofile_Sel_From_Index(int profile_sel_i)
        {
            // Accepts only 0..5. Global_Profile_Pin_Index also maps a 6th select, but there is no
            // selection value for it here.
            switch (profile_sel_i)
            {// Warning: Keep the following in the order that they are in the enumeration. Enumeration does not support computation.
                case 0: return Si5332PinControlledSelection.Multiprofile_Sel_0;
                case 1: return Si5332PinControlledSelection.Multiprofile_Sel_1;
                case 2: return Si5332PinControlledSelection.Multiprofile_Sel_2;
                case 3: return Si5332PinControlledSelection.Multiprofile_Sel_3;
                case 4: return Si5332PinControlledSelection.Multiprofile_Sel_4;
                case 5: return Si5332PinControlledSelection.Multiprofile_Sel_5;
                default: throw new ArgumentException("Incorrect profile selection index. Ensure profile_sel_i is between 0 and 5.");
            }
        }

        /// <summary>
        /// Returns Multi-profile selection pin index
        /// </summary>
        /// <param name="function">Pin selection function</param>
        /// <returns>Pin selection index</returns>
        public static int Global_Profile_Pin_Selection_Index(Si5332PinControlledSelection function)
        {
            // Selections other than Multiprofile_Sel_0..5 map to -1.
            int result = -1;

            switch (function)
            {
                case Si5332PinControlledSelection.Multiprofile_Sel_0: result = 0; break;
                case Si5332PinControlledSelection.Multiprofile_Sel_1: result = 1; break;
                case Si5332PinControlledSelection.Multiprofile_Sel_2: result = 2; break;
                case Si5332PinControlledSelection.Multiprofile_Sel_3: result = 3; break;
                case Si5332PinControlledSelection.Multiprofile_Sel_4: result = 4; break;
                case Si5332PinControlledSelection.Multiprofile_Sel_5: result = 5; break;
            }

            return result;
        }

        /// <summary>
        /// Returns true only if Multi-profile selection function
        /// </summary>
        /// <param name="config">Pin configuration</param>
        /// <returns>Boolean triggered on multiprofile</returns>
        public static bool Function_Multiprofile(Si5332PinConfig config)
        {
            if (config.Control_Function_Selection == Si5332PinControlledSelection.Multiprofile_Sel_0 ||
                config.Control_Function_Selection == Si5332PinControlledSelection.Multiprofile_Sel_1 ||
                config.Control_Function_Selection == Si5332PinControlledSelection.Multiprofile_Sel_2 ||
                config.Control_Function_Selection == Si5332PinControlledSelection.Multiprofile_Sel_3 ||
                config.Control_Function_Selection == Si5332PinControlledSelection.Multiprofile_Sel_4 ||
                config.Control_Function_Selection == Si5332PinControlledSelection.Multiprofile_Sel_5)
            {
                return true;
            }
            return false;
        }
        #endregion
        #endregion

        #region used in other codes in the dll as well

        /// <summary>
        /// Returns true if given USBXpress device is an evaluation board else return false
        /// </summary>
        /// <param name="usb_device"></param>
        /// <returns></returns>
        public static bool Is_EVB(USBXpressDevice usb_device)
        {// To support serial numbers: XX ver 1.0, 2010-08-01_29P4162-1234, etc.
            // Matches "_29P", four digits, "-" and four digits anywhere in the serial, ignoring
            // case. A null serial number makes Regex.IsMatch throw.
            return Regex.IsMatch(usb_device.Strings.SerialNumber, @"_29P[0-9]{4}-\d\d\d\d", RegexOptions.IgnoreCase);          
        }
        #endregion

        #region Used within UI only
        /// <summary>
        /// Returns whether the address is an encap trim register
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static bool Is_Encap_Trim_Register(UInt32 address)
        {
            // Three consecutive addresses, 0x40BF to 0x40C1.
            return 0x40BF == address || 0x40C0 == address || 0x40C1 == address;
        }
        /// <summary>
        /// Returns whether the address is a 'lock' register
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static bool Is_Lock_Register(UInt32 address)
        {
            // Ten consecutive addresses, 0x40E2 to 0x40EB inclusive.
            return 0x40E2 == address || 0x40E3 == address || 0x40E4 == address || 0x40E5 == address || 0x40E6 == address || 0x40E7 == address || 0x40E8 == address || 0x40E9 == address || 0x40EA == address || 0x40EB == address;
        }
        /// <summary>
        /// Returns whether the address is a 'status' register
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static bool Is_Status_Register(UInt32 address)
        {
            // Nine consecutive addresses, 0x4000 to 0x4008 inclusive.
            return 0x4000 == address || 0x4001 == address || 0x4002 == address || 0x4003 == address || 0x4004 == address || 0x4005 == address || 0x4006 == address || 0x4007 == address || 0x4008 == address;
        }
        /// <summary>
        /// To see if this function is an OEB setting
        /// </summary>
        /// <param name="function"></param>
        /// <returns></returns>
        public static bool Is_OEB_Function(Si5332PinControlledFunction function)
        {
            // Only the listed A/B/C output enables count; any other function, including other
            // OEB-named values, returns false.
            return function == Si5332PinControlledFunction.OEB_OUT0A ||
                function == Si5332PinControlledFunction.OEB_OUT1A ||
                function == Si5332PinControlledFunction.OEB_OUT1B ||
                function == Si5332PinControlledFunction.OEB_OUT2A ||
                function == Si5332PinControlledFunction.OEB_OUT2B ||
                function == Si5332PinControlledFunction.OEB_OUT2C ||
                function == Si5332PinControlledFunction.OEB_OUT3A ||
                function == Si5332PinControlledFunction.OEB_OUT3B ||
                function == Si5332PinControlledFunction.OEB_OUT3C ||
                function == Si5332PinControlledFunction.OEB_OUT4A ||
                function == Si5332PinControlledFunction.OEB_OUT5A ||
                function == Si5332PinControlledFunction.OEB_OUT5B;
        }

        #endregion

        #region Spread Spectrum

        /// <summary>
        /// Get the PinControlledFunction for the spread spectrum enable pin based on a divider name
        /// </summary>
        /// <param name="divider_name"></param>
        /// <returns></returns>
        public static Si5332PinControlledFunction Get_SSEN_Pin(string divider_name)
        {
            // The comparison is exact and case sensitive; "n0" or a name with an index suffix
            // throws.
            if (divider_name == "N0")
            {
                return Si5332PinControlledFunction.Spread_Spectrum_N0;
            }
            else if (divider_name == "N1")
            {
                return Si5332PinControlledFunction.Spread_Spectrum_N1;
            }
            throw new Exception("Divider can not be anything other than N0 or N1");
        }
        #endregion

        #region Output Frequency Range Calculations

        /// <summary>
        /// Calculates the output frequency ranges of the Si5332 part, limited by the silicon output frequency range
        /// </summary>
        /// <param name="design">Device design</param>
        /// <returns>min/max output frequency range</returns>
        public static RangeDoubleCollection Calc_Output_Freq_Ranges(Si5332Design design)
        {
            // The solver's ranges are then clamped in place to the silicon limits for this part
            // and revision.
            Si5332FreqPlanSolver solver = Si5332FreqPlanSolver.Create_Solver(design);
            RangeDoubleCollection calculated_range = solver.Calc_Output_Freq_Ranges(design);

            //Silicon output frequency range
            Si5332Globals.OutputRangeInfo si5332_output_range = Si5332Globals.Output_Range_Info.FirstOrDefault(
                     delegate(Si5332Globals.OutputRangeInfo value)
                     {
                         // FirstOrDefault returns the default of OutputRangeInfo when no entry
                         // matches part and revision; the Range access below relies on a matching
                         // entry existing.
                         return (value.Part == design.Part_ID && value.Revision == design.Device_Revision);
                     });

            foreach (var each_range in calculated_range)
            {
                // Each range is narrowed, never widened; for example a calculated 1 to 400 clipped
                // to silicon 5 to 250 becomes 5 to 250.
                if (each_range.Min < si5332_output_range.Range.Min)
                {
                    each_range.Min = si5332_output_range.Range.Min;
                }

                if (each_range.Max > si5332_output_range.Range.Max)
                {
                    each_range.Max = si5332_output_range.Range.Max;
                }
            }
            return calculated_range;
        }

        /// <summary>
        /// Get Output index from name
        /// </summary>
        /// <param name="output"></param>
        /// <returns>index</returns>
        public static Int32 Output_Index_From_Name(Si5332ClockOutputConfig output)
        {
            // Matches "OUT" and digits anywhere in the name and is case sensitive, so "Out3" gives
            // -1. Trailing letters are ignored: "OUT2B" gives 2.
            var regex_output_name = new Regex(@"(OUT)(?<index>\d+)");
            var match_out_name = regex_output_name.Match(output.Name);

            // Groups[2] is the named "index" group; named groups are numbered after the unnamed
            // group "(OUT)".
            if (match_out_name.Success)
                return Convert.ToInt32(match_out_name.Groups[2].Value);
            else
                return -1;
        }


        /// <summary>
        /// Get Output name text, based on the design's part ID and output name
        /// </summary>
        /// <param name="output"></param>
        /// <returns>output name</returns>
        public static string Get_Output_Name(Si5332ClockOutputConfig output)
        {
            // Only SI5332H_A pairs outputs under a combined display name; every other part shows
            // the raw name.
            if (output.Design.Part_ID != PartID.SI5332H_A)
            {
                return output.Name;
            }

            // For SI5332H_A, any name not listed here, including OUT2B and OUT3B, throws.
            switch (output.Name)
            {
                case "OUT0A":
                    return "OUT0A + OUT0B (single-ended)";
                case "OUT0B":
                    return "OUT0A + OUT0B (differential)";
                case "OUT1A":
                    return "OUT1A + OUT1B (single-ended)";
                case "OUT1B":
                    return "OUT1A + OUT1B (differential)";
                case "OUT2A":
                    return "OUT2A";
                case "OUT3A":
                    return "OUT3A + OUT3B";
                default:
                    throw new Exception("Output name does not exist.");
            }
        }
        #endregion

        #region Package Bond Out with Output Index

        /// <summary>
        /// Get the base register setting name with the package type and bond out.
        /// Returned string needs output index to be compiled.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string Output_Setting_Base_From_Output_Name(PartID part, string name)
        {
            // Parts outside this list throw before the map is indexed; a listed part or name
            // missing from Output_Map throws KeyNotFoundException.
            if ((part != PartID.SI5332B_A) && (part != PartID.SI5332C_A) &&
             (part != PartID.SI5332D_A) && (part != PartID.SI5332G_A) &&
             (part != PartID.SI5332G_B) && (part != PartID.SI5332H_A) &&
             (part != PartID.SI5332K_A) && (part != PartID.SI5332H_G) &&
             (part != PartID.SI5332I_G) && (part != PartID.SI5332J_G) &&
             (part != PartID.SI5332M_G) && (part != PartID.SI5332N_G) &&
             (part != PartID.SI5332A_A))
            {
                throw new InvalidOperationException("Unsupported package and/or part type.");
            }

            return Si5332Globals.Output_Map[part][name];
        }
        #endregion

        #region Clock Output Information

        /// <summary>
        /// Gets the names of all outputs for a given package type and bank
        /// </summary>
        /// <param name="package_type"></param>
        /// <param name="bank_index"></param>
        /// <returns></returns>
        public static string[] Get_Bank_Output_Names(Si5332PackageType package_type, int bank_index)
        {
            // The query is lazy: Count() and the foreach below each run the filter over
            // Outputs_Information.
            var bank_outputs = Si5332Globals.Outputs_Information.Where(delegate (Si5332Globals.OutputPackageTypeInfo val)
            {
                return val.Package_Type == package_type && val.Bank_Index == bank_index;
            });

            string[] ret_val = new string[bank_outputs.Count()];
            int index = 0;
            foreach (Si5332Globals.OutputPackageTypeInfo info in bank_outputs)
            {
                // Names use "Out" with a capital O only, unlike the "OUT" names that
                // Output_Index_From_Name parses.
                ret_val[index++] = "Out" + info.Index;
            }
            return ret_val;
        }

        /// <summary>
        /// Gets the number of output for a given package type and bank
        /// </summary>
        /// <param name="package_type"></param>
        /// <param name="bank_index"></param>
        /// <returns></returns>
        public static int Get_Num_Outputs_For_Bank(Si5332PackageType package_type, int bank_index)
        {
            var bank_outputs = Si5332Globals.Outputs_Information.Where(delegate (Si5332Globals.OutputPackageTypeInfo val)
            {
                return val.Package_Type == package_type && val.Bank_Index == bank_index;
            });

            // Where never returns null, so this check always passes and an empty bank returns 0
            // through Count().
            if (bank_outputs != null)
            {
                return bank_outputs.Count();
            }
            return 0;
        }
        #endregion

        public static Si5332EasyDUT.OutputMuxSel0Options 
            Mux_Sel0_From_Input_Source(Si5332InputSource input_source)
        {
            switch (input_source)
            {
                // Both PLL_Input and any unlisted source map to XTAL_Before_Prescaler.
                case Si5332InputSource.PLL_Input: 
                    return Si5332EasyDUT.OutputMuxSel0Options.XTAL_Before_Prescaler;
                case Si5332InputSource.IN1:
                    return Si5332EasyDUT.OutputMuxSel0Options.IN1;
                case Si5332InputSource.IN2:
                    return Si5332EasyDUT.OutputMuxSel0Options.IN2;
                default:
                    return Si5332EasyDUT.OutputMuxSel0Options.XTAL_Before_Prescaler;
            }
        }

        #region Thermal Calculator

        public static double Get_Theta_Junction(PartID part, Si5332PackageSelection package, EstimatedPowerAirflow airflow)
        {
            List<Si5332Globals.ThermalInfo> list_values;
            // Only the null list is checked; a part missing from Thermal_Info leaves list_values
            // null and throws here.
            bool success = Si5332Globals.Thermal_Info.TryGetValue(part, out list_values);
            if (list_values == null) throw new Exception(string.Format("Failed to get the list of possible values for part {0}", part));

            // The first entry matching both airflow and package wins.
            Si5332Globals.ThermalInfo thermal_value = list_values.FirstOrDefault(delegate (Si5332Globals.ThermalInfo val)
            {
                return val.Airflow == airflow && val.Package == package;
            });

            // Throws when no entry matches both airflow and package.
            if (thermal_value == null) throw new Exception(string.Format("Failed to get the thermal resistance for part {0} at airflow {1}", airflow, part));

            return thermal_value.Thermal_Resistance;

        }
        #endregion

        #region IO Selection

        /// <summary>
        /// Gets the maximum value of pins for a given selection
        /// </summary>
        /// <param name="selection"></param>
        /// <returns></returns>
        public static int Get_Maximum_Pins(Si5332PinControlledSelection selection)
        {
            // Throws KeyNotFoundException if the selection has no entry in Maximum_Pins.
            return Si5332Globals.Control_Function_Info.Maximum_Pins[selection];
        }

        #endregion
        #region Get Part String
        public static string Get_Control_Selection_Name(Si5332PinControlledSelection selection)
        {
            return Si5332Globals.Control_Function_Info.Control_Sel_String[selection];
        }
        #endregion

        #region ILOAD Adder
        public static string Package_To_OPN_Package(uint package_value)
        {
            switch (package_value)
            {
                // Automotive packages return the same code as their standard pin count; any other
                // package, QFN_56 included, throws.
                case (uint)Si5332PackageType.QFN_32: return "20OFN";
                case (uint)Si5332PackageType.QFN_40: return "24QFN";
                case (uint)Si5332PackageType.QFN_48: return "28QFN";
                case (uint)Si5332PackageType.QFN_32_Automotive: return "20OFN";
                case (uint)Si5332PackageType.QFN_40_Automotive: return "24QFN";
                case (uint)Si5332PackageType.QFN_48_Automotive: return "28QFN";
                default: throw new Exception("Undefined package type");
            }
        }

        public static uint Device_Grade_From_String(string grade)
        {
            // Grades A to H map to 0 to 7, "I2C" maps to 11, and any other string, null included,
            // throws. The match is case sensitive.
            uint grade_value = 0;
            switch (grade)
            {
                case "A":
                    grade_value = 0;
                    break;
                case "B":
                    grade_value = 1;
                    break;
                case "C":
                    grade_value = 2;
                    break;
                case "D":
                    grade_value = 3;
                    break;
                case "E":
                    grade_value = 4;
                    break;
                case "F":
                    grade_value = 5;
                    break;
                case "G":
                    grade_value = 6;
                    break;
                case "H":
                    grade_value = 7;
                    break;
                case "I2C":
                    grade_value = 11;
                    break;
                default:
                    throw new InvalidOperationException();
            }
            return grade_value;
        }
        #endregion

        /// <summary>
        /// Get the list of possible plan grades based on part id
        /// </summary>
        /// <param name="part_id">Part ID</param>
        /// <param name="planGrades">possible configuration arrays</param>
        /// <param name="is_it2_part">If part is I2C</param>
        /// <returns>list of possible plan grades</returns>
        internal static IEnumerable<string> Plan_Grade_List(PartID part_id, PlanGrade[] planGrades, bool is_it2_part)
        {
            // Each grade is picked by the I2C flag: for example T_480 gives "E" on I2C parts and
            // "A" otherwise. Grades not listed are skipped, and the input order is kept.
            foreach (var configuration in planGrades)
            {
                switch (configuration)
                {
                    case PlanGrade.T_480:
                        yield return is_it2_part ? "E" : "A"; // Trimming 480
                        break;
                    case PlanGrade.T_488:
                        yield return is_it2_part ? "H" : "D"; // Trimming 488
                        break;
                    case PlanGrade.T_425:
                        yield return is_it2_part ? "F" : "B"; // Trimming 425
                        break;
                    case PlanGrade.T_435:
                        yield return is_it2_part ? "G" : "C"; // Trimming 435
                        break;
                }
            }

            // "I2C" is always added last for I2C parts, even when planGrades is empty.
            if (is_it2_part)
                yield return "I2C";
        }


        /// <summary>
        /// Gets the list of supported device grades
        /// </summary>
        /// <param name="part_id">PartID of the device</param>
        /// <param name="is_it2_part">is I2C device</param>
        /// <returns>list of supported device grades</returns>
        internal static IEnumerable<string> Device_Grade_List(PartID part_id, bool is_it2_part)
        {
            // I2C parts list E to H plus "I2C"; other parts list A to D. part_id does not change
            // the result.
            if (is_it2_part)
            {
                yield return "E";
                yield return "F";
                yield return "G";
                yield return "H";
                yield return "I2C";
            }
            else
            {
                yield return "A";
                yield return "B";
                yield return "C";
                yield return "D";
            }
        }

        /// <summary>
        /// Returns true if mux sel0 disable
        /// </summary>
        /// <param name="input_source"></param>
        /// <returns></returns>
        public static bool Mux_Sel0_Disable(Si5332InputSource input_source)
        {
            return input_source == Si5332InputSource.PLL;
        }

        public static Si5332EasyDUT.OutputMuxSel1Options
            Mux_Sel1_From_Output(IOutputDivider divider)
        {
            // An output with no divider takes its signal from the Mux_Sel0 path.
            if (divider == null)
                return Si5332EasyDUT.OutputMuxSel1Options.Mux_Sel0;

            // Only N0, N1 and hsdiv0 to hsdiv4 are mapped; the names are case sensitive and any
            // other throws.
            if (divider.Base_Name == "N" && 0 == divider.Index)
                return Si5332EasyDUT.OutputMuxSel1Options.ID0;

            if (divider.Base_Name == "N" && 1 == divider.Index)
                return Si5332EasyDUT.OutputMuxSel1Options.ID1;

            if (divider.Base_Name == "hsdiv" && 0 == divider.Index)
                return Si5332EasyDUT.OutputMuxSel1Options.HSDIV0;

            if (divider.Base_Name == "hsdiv" && 1 == divider.Index)
                return Si5332EasyDUT.OutputMuxSel1Options.HSDIV1;

            if (divider.Base_Name == "hsdiv" && 2 == divider.Index)
                return Si5332EasyDUT.OutputMuxSel1Options.HSDIV2;

            if (divider.Base_Name == "hsdiv" && 3 == divider.Index)
                return Si5332EasyDUT.OutputMuxSel1Options.HSDIV3;

            if (divider.Base_Name == "hsdiv" && 4 == divider.Index)
                return Si5332EasyDUT.OutputMuxSel1Options.HSDIV4;

            throw new InvalidOperationException("Can not find Mux_Sel1 option for the given output");
        }

        /// <summary>
        /// Gets the OEB pin that controls the given output
        /// </summary>
        /// <param name="output_name"></param>
        /// <returns></returns>
        public static Si5332PinControlledFunction Get_OEB_Control_Function_From_Output_Index(PartID part, string output_name)
        {
            // Replaces every "P" in the mapped name, not just a leading one, then parses the enum;
            // a result that is not a function name makes Enum.Parse throw.
            string text = Si5332Globals.Output_Map[part][output_name].Replace("P", "OEB_");
            return (Si5332PinControlledFunction)System.Enum.Parse(typeof(Si5332PinControlledFunction), text);
        }

        /// <summary>
        /// Gets the input name based on 'is_automotive' flag
        /// </summary>
        /// <param name="input"></param>
        /// <param name="is_automotive"></param>
        /// <returns></returns>
        public static string Get_Input_Name(Si5332ClockInputConfig input, bool is_automotive = false)
        {
            string name = input.Name;
            // On automotive parts the IN1 and IN2 labels are swapped for display; IN0 is always
            // labelled as the crystal input, and other names pass through.
            if (name == "IN0")
            {
                name = "IN0 (Crystal)";
            }
            else if (name == "IN1")
            {
                name = is_automotive == true ? "IN2 (LVCMOS)" : "IN1";
            }
            else if (name == "IN2")
            {
                name = is_automotive == true ? "IN1" : "IN2";
            }
            return name;
        }

        public static string Get_Part_Number_String(Si5332Design design)
        {
            string part = string.Empty;
            switch (design.Part_ID)
            {
                // B_A, C_A and D_A share one number; unlisted parts use the enum name.
                // Part_Number_Table must hold every PartID shown, or the lookup throws.
                case PartID.SI5332: part = "SI5332/34"; break;
                case PartID.SI5332B_A:
                case PartID.SI5332C_A:
                case PartID.SI5332D_A: part = "Si53330"; break;
                case PartID.SI5332H_A: part = "Si53336"; break;
                default: part = design.Part_ID.ToString(); break;
            }
            return string.Format("{0}-{1}", Si5332Globals.Part_Number_Table[design.Part_ID], part);
        }

        public static string Get_Revision_String(Si5332Design design)
        {
            string revision = string.Empty;

            // Revisions past D leave the suffix empty, giving a trailing "rev ". Device_Revision
            // must have a value, or .Value throws.
            switch (design.Device_Revision)
            {
                case Si5332DeviceRevision.A: revision = "RevA"; break;
                case Si5332DeviceRevision.B: revision = "RevB"; break;
                case Si5332DeviceRevision.C: revision = "RevC"; break;
                case Si5332DeviceRevision.D: revision = "RevD"; break;
                default: break;
            }

            return string.Format("{0} rev {1}", Si5332Globals.Device_Revision_Table[design.Device_Revision.Value], revision);
        }
        public static bool Enable_Not_Released_Feature()
        {
            return Feature_Switches.Is_Enabled(FeatureSwitch.Not_Released);
        }

        public static string Get_Package_String(Si5332Design design)
        {
            // The one-argument overload does the name lookup; this one prefixes the package type
            // table entry.
            string package = Get_Package_String(design.Config.Misc.Package_Type);
            return string.Format("{0}-{1}", Si5332Globals.Package_Type_Table[design.Config.Misc.Package_Type], package);
        }

        /// <summary>
        /// Gets the package string usually as BGA or QFN etc,
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public static string Get_Package_String(Si5332PackageType package)
        {
            string package_string = string.Empty;

            switch (package)
            {
                // QFN_56 is labelled as a BGA. Unlisted packages return an empty string.
                case Si5332PackageType.QFN_56:
                    package_string = "56-ball BGA";
                    break;
                case Si5332PackageType.QFN_48: package_string = "7x7 48-pin QFN package";
                    break;
                case Si5332PackageType.QFN_40: package_string = "6x6 40-pin QFN package";
                    break;
                case Si5332PackageType.QFN_32: package_string = "5x5 32-pin QFN package";
                    break;
                case Si5332PackageType.QFN_48_Automotive: package_string = "7x7 48-pin Automotive Grade QFN package";
                    break;
                case Si5332PackageType.QFN_40_Automotive: package_string = "6x6 40-pin Automotive Grade QFN package";
                    break;
                case Si5332PackageType.QFN_32_Automotive: package_string = "5x5 32-pin Automotive Grade QFN package";
                    break;
            }
            return package_string;
        }

        public static string Get_Short_Package_String(Si5332PackageType package)
        {
            string package_string = string.Empty;

            switch (package)
            {
                case Si5332PackageType.QFN_56: package_string = "56-ball BGA"; break;
                case Si5332PackageType.QFN_48: package_string = "48-pin QFN"; break;
                case Si5332PackageType.QFN_40: package_string = "40-pin QFN"; break;
                case Si5332PackageType.QFN_32: package_string = "32-pin QFN"; break;
                case Si5332PackageType.QFN_48_Automotive: package_string = "48-pin Automotive Grade QFN"; break;
                case Si5332PackageType.QFN_40_Automotive: package_string = "40-pin Automotive Grade QFN"; break;
                case Si5332PackageType.QFN_32_Automotive: package_string = "32-pin Automotive Grade QFN"; break;
            }
            return package_string;
        }

        // The names under which the Si5332 design, configs and DUT readers call these
        // utilities: each hands on to the helper that does the same, or reads the part tables
        // of Si5332Globals.
        public static int Get_Package_Code(Si5332PackageType package)
        {
            return Si5332Globals.Package_Type_Table[package];
        }

        /// <summary>
        /// The part that the device's part-number and package codes name. Part_Number_Table gives
        /// each part its code, but codes repeat; the package tells the parts of one code apart by
        /// their number of outputs (Outputs_Information lists each package's outputs). A code pair
        /// that names no part, or more than one, is an unsupported part.
        /// </summary>
        public static PartID PN_To_PartID(int pn_base, int package_code)
        {
            Si5332PackageType[] package = Si5332Globals.Package_Type_Table.Where(p => p.Value == package_code).Select(p => p.Key).ToArray();
            if (package.Length != 1)
                return PartID.UnsupportedPart;
            int size = Package_Size_Index(package[0]);
            Si5332PackageType listed = Si5332Globals.Outputs_Information.Select(o => o.Package_Type).FirstOrDefault(t => Package_Size_Index(t) == size);
            int outputs = Si5332Globals.Outputs_Information.Count(o => o.Package_Type == listed && Package_Size_Index(listed) == size);
            List<PartID> parts = Si5332Globals.Part_Number_Table
                .Where(p => p.Value == pn_base && Si5332Globals.Parts.ContainsKey(p.Key) && Si5332Globals.Parts[p.Key].Outputs.Count == outputs)
                .Select(p => p.Key).ToList();
            return parts.Count == 1 ? parts[0] : PartID.UnsupportedPart;
        }

        public static PartID Get_Part_ID_From_Part_Summary_Code(byte pn_base, byte package_code)
        {
            return PN_To_PartID(pn_base, package_code);
        }

        internal static PartID OZ(int pn_base, byte package_code)
        {
            return PN_To_PartID(pn_base, package_code);
        }

        /// <summary>The device base (family) that the part-number code names.</summary>
        public static string Device_PN_To_Part_Num(int pn_base)
        {
            return ((Si5332DeviceBase)pn_base).ToString();
        }

        internal static string LZ(int pn_base)
        {
            return Device_PN_To_Part_Num(pn_base);
        }

        /// <summary>The part's ordering number; the automotive names are not stated in the code.</summary>
        public static string Get_Part_Display_Name(PartID part, bool is_automotive)
        {
            return Get_Ordering_Part_Number(part, Si5332Globals.Parts.ContainsKey(part) && Si5332Globals.Parts[part].Supports_I2C);
        }

        public static bool Include_Baseline_Setting(PartID part, string setting_id, bool customer_only)
        {
            return Is_Setting_Reported(part, setting_id, customer_only);
        }

        public static bool Are_Inputs_Unmuxed(params Si5332ClockInputConfig[] inputs)
        {
            return Inputs_Not_Using_PLL(inputs);
        }

        /// <summary>
        /// The grades of a plan. Which grades an embedded crystal allows is not stated in the code,
        /// so the grades follow the part's I2C support as Plan_Grade_List and Device_Grade_List take it.
        /// </summary>
        public static IEnumerable<string> Get_Supported_Grades(PartID part, PlanGrade[] plan_grades, bool use_embedded_crystal)
        {
            return Plan_Grade_List(part, plan_grades, Si5332Globals.Parts[part].Supports_I2C);
        }

        public static IEnumerable<string> Get_All_Grades(PartID part, bool use_embedded_crystal)
        {
            return Device_Grade_List(part, Si5332Globals.Parts[part].Supports_I2C);
        }

        /// <summary>
        /// The I/O type the design report shows for an output. The code does not state it; an
        /// empty text leaves the report's line out, as the report allows.
        /// </summary>
        public static string Get_Output_IO_Type(Si5332Design design, Si5332ClockOutputConfig output)
        {
            return string.Empty;
        }

    }
}
