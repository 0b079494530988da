/*
 * Static helpers that turn Si533x design state into display strings, enum values and lookup
 * results, mostly by switching on an enum or by reading Si533xGlobals tables keyed by part ID. The
 * grade helpers filter the part's grade table by the control functions set on the design's misc
 * pins, then drop grades whose speed grade the frequency plan does not support, unless told to
 * ignore speed. Profile helpers map between an output index, a profile number and a profile
 * string, and the output user-name lookup folds indexes modulo four to match table entries.
 * Several switches throw on values they do not handle, while Get_Voltage_String and
 * Get_CEVB_Voltage fall back to a default instead.
 */
using FrequencyRangeList = A.FrequencyRangeList;
using System;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc {
    public static class Si533xUtils {
        // utilities - not part of the USBXpressDevice class.
        public static bool Is_EVB(USBXpressDevice usb_device) {
            string str;
            // TryGetValue sets str to null when the descriptor string is absent, so a missing
            // entry reaches the null check and the method returns false.
            usb_device.USB_Strings.TryGetValue(USBXpressDevice.USBStringID.BusReportedDeviceDesc, out str);
            if (str != null) {
                // Either of two substrings in the bus-reported description counts as a match;
                // string.Contains with a string argument is ordinal, so the check is
                // case-sensitive.
                if (str.Contains(S0.L(12170)) || str.Contains(S0.L(12179)))
                    return true;
            }
            return false;
        }

        public static int Get_Pin_Package_Index(PartID part_id, int index) {
            // Takes the first pin entry for the part whose Index equals index and returns its
            // Package_Index; entries are matched by Index, not by position in the list.
            return Si533xGlobals.Pin_Info[part_id].FirstOrDefault(p => p.Index == index).Package_Index;
        }

        /// <summary>
        /// Output indexes 0 to 3 map one-to-one onto the VDDO0 to VDDO3 regulators; any other index
        /// throws.
        /// </summary>
        public static Si533xCEVB.RegulatorID Get_CEVB_Power_Supply_From_Output_Index(int i) {
            switch (i) {
                case 0: return Si533xCEVB.RegulatorID.VDDO0;
                case 1: return Si533xCEVB.RegulatorID.VDDO1;
                case 2: return Si533xCEVB.RegulatorID.VDDO2;
                case 3: return Si533xCEVB.RegulatorID.VDDO3;
                default: throw new InvalidOperationException();
            }
        }
        public static Si533xCEVB.VoltageType Get_CEVB_Voltage(double voltage) {
            // Matching uses exact double equality, so only these four literal values select their
            // own type; anything else, such as 3.0 or 1.2, falls back to P3V3.
            if (voltage == 3.3) return Si533xCEVB.VoltageType.P3V3;
            if (voltage == 2.5) return Si533xCEVB.VoltageType.P2V5;
            if (voltage == 1.8) return Si533xCEVB.VoltageType.P1V8;
            if (voltage == 1.5) return Si533xCEVB.VoltageType.P1V5;
            return Si533xCEVB.VoltageType.P3V3;
        }


        public static string Get_Pin_Name(Si533xClockInputPin pin, PartID part_id = 0) {
            // For SI5332E, IN1_2 and IN4 get part-specific names; every other pin, and every pin
            // on other parts, goes through the general switch below. The default part_id is the
            // PartID whose underlying value is 0.
            if (part_id == PartID.SI5332E) {

                switch (pin) {
                    case Si533xClockInputPin.IN1_2:
                        return S0.L(12188);
                    case Si533xClockInputPin.IN4:
                        return S0.L(12128);
                }
            }

            switch (pin) {
                case Si533xClockInputPin.IN1_2:
                    return S0.L(12199);

                case Si533xClockInputPin.IN3:
                    return S0.L(12210);

                case Si533xClockInputPin.IN4:
                    return S0.L(12217);

                case Si533xClockInputPin.IN5_6:
                    return S0.L(12224);

                // The pins the input-pin combos add: the code names them by their member names alone.
                case Si533xClockInputPin.CKIN1:
                case Si533xClockInputPin.CKIN2:
                case Si533xClockInputPin.SDI:
                case Si533xClockInputPin.XA_XB:
                case Si533xClockInputPin.P0_P0B:
                case Si533xClockInputPin.P1_P1B:
                case Si533xClockInputPin.P2_P2B:
                case Si533xClockInputPin.P3_P3B:
                    return pin.ToString();

                // Pins not listed above throw.
                default:
                    throw new InvalidOperationException();
            }
        }

        public static string Get_Input_Type(Si533xClockInputConfig input) {


            // The label is chosen by pin first: IN1_2 depends on whether its mode is Xtal, while
            // IN3 and IN4 always give "clock" and IN5_6 always gives "CMOS" whatever Input_Type
            // holds; any other pin throws.
            switch (input.Input_Pin) {
                case Si533xClockInputPin.IN1_2:
                    if (input.Input_Type == Si533xClockInputModeID.Xtal)
                        return "Xtal";
                    return "CMOS";

                case Si533xClockInputPin.IN3:
                case Si533xClockInputPin.IN4:
                    return "clock";
                case Si533xClockInputPin.IN5_6:
                    return "CMOS";
                default:
                    throw new InvalidOperationException();
            }
        }

        public static string Get_Input_Fromat_String(Si533xClockInputModeID format) {

            // Short labels for the four input modes; any other mode throws a plain Exception
            // rather than InvalidOperationException.
            switch (format) {
                case Si533xClockInputModeID.Xtal:
                    return "Xtal";
                case Si533xClockInputModeID.DifferentialClock:
                    return "Diff";
                case Si533xClockInputModeID.SingleEndedClock_CMOS:
                    return "SE-CMOS";
                case Si533xClockInputModeID.SingleEndedClock_SSTL_HSTL:
                    return "SE-S/H";

                default:
                    throw new Exception(S0.L(12233));
            }
        }



        public static IEnumerable<string> Grade_Letters(this Si533xDesign design, bool ignore_freq_speed = false) {

            // Extension method that dispatches on Part_ID; only SI5332 and SI5330 are handled, so
            // other part IDs such as SI5332A or SI5330E throw NotSupportedException.
            if (design.Part_ID == PartID.SI5332) {
                return Grade_Letters_Si5332(design, ignore_freq_speed);
            } else if (design.Part_ID == PartID.SI5330) {
                return Grade_Letters_Si5330(design, ignore_freq_speed);
            }

            throw new NotSupportedException(S0.L(12261));
        }



        /// <summary>
        /// Get string name representing the output voltage type
        /// </summary>
        public static string Get_Voltage_String(Si533xCEVB.VoltageType voltage_type) {
            // Unrecognised voltage types yield an empty string rather than an exception.
            switch (voltage_type) {
                case Si533xCEVB.VoltageType.P3V3: return S0.L(12298);
                case Si533xCEVB.VoltageType.P2V5: return S0.L(12307);
                case Si533xCEVB.VoltageType.P1V8: return S0.L(12316);
                case Si533xCEVB.VoltageType.P1V5: return S0.L(12325);
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Return the grade string for Si5332
        /// </summary>
        /// <param name="ignore_freq_speed">If true then avoid speed grading - return all relevant grades assuming no restriction on frequencies</param>
        static IEnumerable<string> Grade_Letters_Si5332(Si533xDesign design, bool ignore_freq_speed) {
            var pin3_func = design.Config.Misc.Pins[0].Control_Function;
            var pin4_func = design.Config.Misc.Pins[1].Control_Function;
            // Pins[0] and Pins[1] are compared with the table's Pin3_Function and Pin4_Function;
            // only grades matching both pin functions are candidates.
            var grades = Si533xGlobals.Part_Grade_Info_Map[design.Part_ID].Where(g => g.Pin3_Function == pin3_func && g.Pin4_Function == pin4_func);
            List<string> list = new List<string>();
            // The plan's supported speed grades decide which candidates survive when speed
            // filtering is on.
            var supported = design.Plan.Meta.Supported_Grades();

            // Example: if two grades match the pins with speed grades X and Y and the plan
            // supports only X, just the first grade's string is returned; with ignore_freq_speed
            // true both are. Order follows the grade table, and no match gives an empty list.
            foreach (var g in grades.ToList()) {
                if (!ignore_freq_speed) {
                    if ((!supported.Contains(g.Speed_Grade))) {
                        continue;
                    }
                }

                list.Add(g.Grade);

            }

            return list;


        }


        /// <summary>
        /// Return the grade string for Si5330
        /// </summary>
        /// <param name="ignore_freq_speed">If true then avoid speed grading - return all relevant grades assuming no restriction on frequencies</param>
        static IEnumerable<string> Grade_Letters_Si5330(Si533xDesign design, bool ignore_freq_speed) {
            var pin3_func  = design.Config.Misc.Pins[0].Control_Function;
            var pin4_func  = design.Config.Misc.Pins[1].Control_Function;
            var pin12_func = design.Config.Misc.Pins[2].Control_Function;
            // Same filtering as the Si5332 version, but Pins[2] must also equal Pin12_Function, so
            // a Si5330 grade has to agree on three pin functions.
            var grades     = Si533xGlobals.Part_Grade_Info_Map[design.Part_ID].Where(g => (g.Pin3_Function == pin3_func) && (g.Pin4_Function == pin4_func) && g.Pin12_Function == pin12_func);
            List<string> list     = new List<string>();
            var supported = design.Plan.Meta.Supported_Grades();
            foreach (var g in grades.ToList()) {
                if ((!ignore_freq_speed) && (!supported.Contains(g.Speed_Grade))) {
                    continue;
                }
                list.Add(g.Grade);
            }
            return list;
        }


        public static int Get_Clock_Output_Profile_From_Index(int index) {
            // Four consecutive output indexes share one profile number, counted from 1: indexes 0
            // to 3 give 1, 4 to 7 give 2, so index 5 gives 5 / 4 + 1 = 2.
            return (index / 4) + 1;
        }

        public static string Get_Part_Fixed_Grade(PartID part, Si533xDesign design) {
            // Only SI5332A, SI5332E and SI5330E have a fixed grade; any other part throws. SI5332A
            // and SI5332E return the same string as the SI5330E Xtal case with a high output
            // frequency.
            if (part == PartID.SI5332A || part == PartID.SI5332E) {
                return S0.L(3374);
            } else if (part == PartID.SI5330E) {
                // For SI5330E the result depends on whether the input under this key is in Xtal
                // mode and whether any output frequency exceeds 2e8. Outputs with a null frequency
                // never count, so a design with no frequencies set takes the lower branch in
                // either case.
                if (design.Config.Inputs[S0.L(5478)].Input_Type == Si533xClockInputModeID.Xtal) {
                    if (design.Config.Outputs.Items.Any(o => o.Frequency != null && o.Frequency > 2e8))
                        return S0.L(3374);
                    return S0.L(7229);
                } else {
                    if (design.Config.Outputs.Items.Any(o => o.Frequency != null && o.Frequency > 2e8))
                        return S0.L(7234);
                    return S0.L(7239);
                }
                
            } else {
                throw new InvalidOperationException();
            }
        }

        public static int Get_Profile_Index_From_Letter(string profile_str) {
            // Inverse of Get_Profile_String_From_Index for indexes 0 to 2; strings are compared
            // with ordinal equality, and anything else, null included, throws.
            if (profile_str == S0.L(3374)) {
                return 0;
            }
            if (profile_str == S0.L(7229)) {
                return 1;
            }
            if (profile_str == S0.L(7234)) {
                return 2;
            }
            throw new InvalidOperationException();
        }

        public static string Get_Profile_String_From_Index(int index) {
            switch (index) {
                case 0:
                    return S0.L(3374);

                case 1:
                    return S0.L(7229);

                case 2:
                    return S0.L(7234);

                default:
                    throw new InvalidOperationException();
            }
        }

        public static string Loop_Bandwidth_ToString(Si533xLoopBandwidth lbw) {
            // Only the two listed loop bandwidths have strings; other values leave the switch and
            // throw.
            switch (lbw) {
                case Si533xLoopBandwidth.Hz_18_5:
                    return S0.L(7248);

                case Si533xLoopBandwidth.kHz_475:
                    return S0.L(7263);
            }
            throw new InvalidOperationException();
        }

        public static FrequencyRangeList Get_Input_Frequency_Ranges(Si533xClockInputConfig input) {
            // Looks up the input-frequency table first by the design's part and then by the
            // input's current mode, so changing Input_Type changes the ranges returned.
            return Si533xGlobals.Input_Frequency_Info[input.Design.Part_ID][input.Input_Type].Frequency_Ranges;
        }

        public static FrequencyRangeList Get_Output_Frequency_Ranges(Si533xClockOutputConfig output) {
            // Looks up the output table by part and then by the output format's mode, so the
            // ranges follow the selected format.
            return Si533xGlobals.Output_Frequency_Info[output.Design.Part_ID][output.Format.Mode].Frequency_Ranges;
        }

        public static string Get_User_Name(Si533xClockInputConfig input) {
            // The input is matched by Name in the part's input table; an unknown name yields an
            // empty string instead of throwing.
            var info = Si533xGlobals.Input_Info[input.Design.Part_ID].FirstOrDefault(i => i.Name == input.Name);
            if (info == null) {
                return "";
            }
            return info.User_Name;
        }

        public static string Get_User_Name(Si533xClockOutputConfig output) {
            // output.Index % 4 folds the index into 0 to 3 before matching, so outputs 1, 5 and 9
            // all take the user name of table entry 1.
            var info = Si533xGlobals.Output_Info[output.Design.Part_ID].FirstOrDefault(i => i.Index == output.Index % 4);
            if (info == null) {
                return "";
            }
            return info.User_Name;
        }

        public static Si533xClockInputModeID[] Get_Types_For_Input(Si533xClockInputConfig input) {
            // Returns the modes the table lists for this input's name, or a new empty array when
            // the name is not in the part's table.
            var info = Si533xGlobals.Input_Info[input.Design.Part_ID].FirstOrDefault(i => i.Name == input.Name);
            if (info == null) {
                return new Si533xClockInputModeID[0];
            }
            return info.Modes;
        }

        public static FrequencyRangeList Calc_Output_Freq_Ranges(Si533xDesign design) {

            // Create_Solver picks a solver for the design, and that solver is then asked for the
            // output frequency ranges of the same design.
            Si533xFreqPlanSolver solver = Si533xFreqPlanSolver.Create_Solver(design);

            return solver.Calc_Output_Freq_Ranges(design);
        }
    }
}
