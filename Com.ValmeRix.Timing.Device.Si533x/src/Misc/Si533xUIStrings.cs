/*
 * Holds fixed help text for the IO and spread-spectrum pages, and builds an HTML pin-description
 * table for a design. Get_Pin_Description_Table writes the table start and a header row, then
 * passes the same StringBuilder to one of two row writers chosen by the design's part ID. Both
 * writers walk that part's ordered entries from a freshly built PinTable and append one row per
 * entry. The description comes either straight from the table or, for entries flagged
 * FromPinConfig, from the design's pin configuration and the control-function names in
 * Si533xGlobals. Nothing is cached between calls, so each table reflects the design's
 * configuration at the moment of the call.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SignalType = Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockInputModeID;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    /// <summary>
    /// All members are static, and the table builder keeps no state between calls beyond the
    /// StringBuilder and PinTable it creates locally.
    /// </summary>
    public static class Si533xUIStrings
    {
        /// <summary>
        /// Plain prose paragraphs with no markup; the Si5355 pair below uses the same two-paragraph
        /// split, first describing the ports and then telling the user what to enter.
        /// </summary>
        public static string Si5335_IO_Page_Paragraph1 = @"The Si5335 supports flexible allocation of input and output frequencies and crystal source among the three IO ports. Please see the data sheet for more detail. The recommended allocation of IO Port frequency ranges is shown in the table below.";

        public static string Si5335_IO_Page_Paragraph2 = @"The user must specify the desired port frequencies and the associated allocation across the three ports. Please ensure the currently selected Part is the Si5335 via the Features tab. The OXO IO Equipment Example may be referenced for additional guidelines. All output of the attached design unit will meet the same Frequency and Spread Spectrum characteristics specified.";

        public static string Si5355_IO_Page_Paragraph1 = @"The Si5355 supports flexible allocation of input and output frequencies and crystal source among the four IO ports. There are a number of limitations on simultaneously usable frequencies based on the division ratios and M, N, and P dividers. The recommended allocation of IO Port frequency ranges is shown in the table below.";

        public static string Si5355_IO_Page_Paragraph2 = @"The user must specify the desired port input and output frequencies and the associated allocation across the four ports. Please ensure the currently selected Part is the Si5355 via the Features tab. All output of the attached design unit will meet the same Frequency and Spread Spectrum characteristics specified.";

        /// <summary>
        /// Worked from the formula in the text: with Fs = 100 MHz and 0.5% spread, the period
        /// stretches from 10 ns to 1/(100 MHz × 0.995), about 10.05 ns, so the frequency only ever
        /// moves downward.
        /// </summary>
        public static string SS_Down_Spread_Description = "Down spread uses a sawtooth profile to increase the SSC clock period from 1/Fs (where Fs is the nominal SSC frequency) to 1/(Fs x (1-%Spread/100)). The fractional phase increment controls the spread depth.";
        /// <summary>
        /// Worked from the formula in the text: with Fs = 100 MHz and ±0.5%, the period swings
        /// between about 9.95 ns (1/(100 MHz × 1.005)) and about 10.05 ns (1/(100 MHz × 0.995)),
        /// averaging 10 ns.
        /// </summary>
        public static string SS_Center_Spread_Description = "Specifed by ±X%. Center spread uses a triangle profile to modulate the SSC clock period such that it shifts between 1/(Fs x (1+%Spread/100)) and 1/(Fs x (1-%Spread/100)) with an average of (1/Fs). The fractional phase increment controls the spread depth, and the phase error accumulator controls the SSC frequiency.";

        /// <summary>
        /// Returns the table start and header row, then one row per pin entry. Si5338, Si5339 and
        /// Si5340 go through the index-based writer, while Si5351 and Si5355 go through the Si535x
        /// writer. Any other part ID falls through the switch and the result holds only the opening
        /// tag and header row.
        /// </summary>
        public static string Get_Pin_Description_Table(Si533xDesign design)
        {
            StringBuilder out_text = new StringBuilder();
            out_text.AppendLine("<table>");
            out_text.AppendLine("<tr><td>Pin</td><td>Description</td></tr>");

            var pid = design.Part_ID;
            // Every Si5340 entry has FromPinConfig false, so its rows come out as the plain table
            // text whichever writer handles it. The grouping matters only for parts with flagged
            // entries.
            switch (pid)
            {
                case PartID.Si5338:
                case PartID.Si5339:
                case PartID.Si5340:
                    write_Si533x_Clock_Output_Names(design, out_text);
                    break;
                case PartID.Si5351:
                case PartID.Si5355:
                    write_Si535x_Clock_Output_Names(design, out_text);
                    break;
            }
            return out_text.ToString();
        }

        /// <summary>
        /// Resolves each flagged entry by finding the pin configuration whose Index equals the
        /// entry's Index and showing that pin's control-function UI name. Example: Si5338 entry 3
        /// (VDD2) is flagged, so its row shows the UI name for pin config Index 3 instead of its
        /// table text. Entry 1 (CLK0A) is not flagged and prints its table description unchanged.
        /// </summary>
        private static void write_Si533x_Clock_Output_Names(Si533xDesign design, StringBuilder out_text)
        {
            // A new PinTable is built on every call. Its indexer throws for a part the constructor
            // never added, and every part routed here has entries.
            foreach (var i in new PinTable()[design.Part_ID])
            {
                String pin_name = i.Pin;
                string description = i.Description;
                if (i.FromPinConfig)
                {
                    // Matching is by Index, so the table's index numbering must line up with the
                    // Index values stored in design.Config.Misc.Pins.
                    var pc = design.Config.Misc.Pins.FirstOrDefault(cr => cr.Index == i.Index);
                    description = Si533xGlobals.Control_Function_Info[pc.Control_Function].UI_Name;
                }

                // Pin label and description are concatenated into the cell markup as they stand,
                // one row per entry in list order.
                out_text.AppendLine("<tr><td>" + pin_name + "</td><td>" + description + "</td></tr>");
            }
        }

        /// <summary>
        /// Same row loop as the Si533x writer, but flagged entries are resolved in two ways.
        /// Indices 1 and 2 get fixed wording chosen from IN1's input type. Every other flagged
        /// index is looked up by pin-configuration name rather than by index.
        /// </summary>
        private static void write_Si535x_Clock_Output_Names(Si533xDesign design, StringBuilder out_text)
        {
            foreach (var i in new PinTable()[design.Part_ID])
            {
                String pin_name = i.Pin;
                string description = i.Description;
                if (i.FromPinConfig)
                {
                    // The case is chosen by the entry's Index, so only entries with index 1 or 2
                    // and FromPinConfig set reach the fixed-wording branches.
                    switch (i.Index)
                    {
                        case 1:
                            // A crystal input type on IN1 selects the wording that includes the
                            // crystal option. Any other input type selects the clock-only wording.
                            if (((Si533xDesign)design).Config.Inputs["IN1"].Input_Type == SignalType.Xtal)
                                description = "52: IN2 (Crystal] or Clock Input";
                            else
                                description = "52: IN2 (Clock Input]";
                            break;
                        case 2:
                            // This case also tests IN1's input type, so indices 1 and 2 always
                            // switch wording together.
                            if (((Si533xDesign)design).Config.Inputs["IN1"].Input_Type == SignalType.Xtal)
                                description = "50: IN3 (Crystal] or Clock Input";
                            else
                                description = "50: IN3 (Clock Input]";
                            break;
                        default:
                            // The entry's Description serves as the lookup key against each pin
                            // config's Name. Example: Si5355 entry 3 has Description "515730" and
                            // is flagged, so its row reads "Pin 515730: " followed by the UI name
                            // of that pin's control function.
                            var pc = design.Config.Misc.Pins.FirstOrDefault(cr => cr.Name == i.Description);
                            description = "Pin " + pc.Name + ": " + Si533xGlobals.Control_Function_Info[pc.Control_Function].UI_Name;
                            break;
                    }
                }
                out_text.AppendLine("<tr><td>" + pin_name + "</td><td>" + description + "</td></tr>");
            }
        }

        /// <summary>
        /// One row of the pin table, holding the static data that the writers turn into a cell
        /// pair.
        /// </summary>
        private class PinEntry
        {
            /// <summary>
            /// Ties the entry to a pin configuration's Index in the Si533x writer, and selects the
            /// fixed-wording cases 1 and 2 in the Si535x writer.
            /// </summary>
            public int Index;
            /// <summary>
            /// Text shown in the first column of the row.
            /// </summary>
            public string Pin;
            /// <summary>
            /// Shown as is unless the entry is flagged. For flagged Si535x entries outside indices
            /// 1 and 2, it is instead the pin-configuration name to look up.
            /// </summary>
            public string Description;
            /// <summary>
            /// When true, the shown description is computed from the design rather than taken from
            /// Description.
            /// </summary>
            public bool FromPinConfig;
        }

        /// <summary>
        /// Maps each part to its pin entries. List order is insertion order, which is also the row
        /// order of the generated table.
        /// </summary>
        private class PinTable : Dictionary<PartID, List<PinEntry>>
        {
            /// <summary>
            /// Adds 25 entries for each of five parts, indices 1 to 24 followed by index 0 (PAD).
            /// Because the list keeps insertion order, the PAD row always comes last.
            /// </summary>
            public PinTable()
            {
                Add(PartID.Si5338, 1, "CLK0A", "502", false);
                Add(PartID.Si5338, 2, "CLK0B", "504", false);
                Add(PartID.Si5338, 3, "VDD2", "515701", true);
                Add(PartID.Si5338, 4, "CLK1A", "515706", true);
                Add(PartID.Si5338, 5, "CLK1B", "10", false);
                Add(PartID.Si5338, 6, "VDDO1", "513052", false);
                Add(PartID.Si5338, 7, "CLK2A", "508", false);
                Add(PartID.Si5338, 8, "CLK2B", "513052", false);
                Add(PartID.Si5338, 9, "CLK3A", "515800", false);
                Add(PartID.Si5338, 10, "CLK3B", "515803", false);
                Add(PartID.Si5338, 11, "GND", "513047", false);
                Add(PartID.Si5338, 12, "VDD3", "515709", true);
                Add(PartID.Si5338, 13, "CLK4A", "515712", false);
                Add(PartID.Si5338, 14, "CLK4B", "515715", false);
                Add(PartID.Si5338, 15, "CLK5A", "515718", false);
                Add(PartID.Si5338, 16, "CLK5B", "515721", false);
                Add(PartID.Si5338, 17, "VDD1", "515730", false);
                Add(PartID.Si5338, 18, "CLK6", "515806", false);
                Add(PartID.Si5338, 19, "CLK7", "515809", false);
                Add(PartID.Si5338, 20, "IN1", "515816", false);
                Add(PartID.Si5338, 21, "IN0", "515728", false);
                Add(PartID.Si5338, 22, "GND", "17520", false);
                Add(PartID.Si5338, 23, "SCL", "514299", false);
                Add(PartID.Si5338, 24, "SDA", "508", false);
                Add(PartID.Si5338, 0, "PAD", "513057", false);
                Add(PartID.Si5339, 1, "CLK0A", "502", false);
                Add(PartID.Si5339, 2, "CLK0B", "504", false);
                Add(PartID.Si5339, 3, "VDD2", "515701", true);
                Add(PartID.Si5339, 4, "CLK1A", "515706", true);
                Add(PartID.Si5339, 5, "CLK1B", "10", false);
                Add(PartID.Si5339, 6, "VDDO1", "513052", false);
                Add(PartID.Si5339, 7, "CLK2A", "508", false);
                Add(PartID.Si5339, 8, "CLK2B", "513052", false);
                Add(PartID.Si5339, 9, "CLK3A", "515800", false);
                Add(PartID.Si5339, 10, "CLK3B", "515803", false);
                Add(PartID.Si5339, 11, "GND", "513047", false);
                Add(PartID.Si5339, 12, "VDD3", "515709", false);
                Add(PartID.Si5339, 13, "CLK4A", "515712", false);
                Add(PartID.Si5339, 14, "CLK4B", "515715", false);
                Add(PartID.Si5339, 15, "CLK5A", "515718", false);
                Add(PartID.Si5339, 16, "CLK5B", "515721", false);
                Add(PartID.Si5339, 17, "VDD1", "515730", false);
                Add(PartID.Si5339, 18, "CLK6", "515806", false);
                Add(PartID.Si5339, 19, "CLK7", "515809", false);
                Add(PartID.Si5339, 20, "IN1", "515816", false);
                Add(PartID.Si5339, 21, "IN0", "515728", false);
                Add(PartID.Si5339, 22, "GND", "17520", false);
                Add(PartID.Si5339, 23, "SCL", "514299", false);
                Add(PartID.Si5339, 24, "SDA", "508", false);
                Add(PartID.Si5339, 0, "PAD", "513057", false);
                Add(PartID.Si5340, 1, "CLK0A", "52: IN2 (Crystal] or Clock Input", false);
                Add(PartID.Si5340, 2, "CLK0B", "50: IN3 (Crystal] or Clock Input", false);
                Add(PartID.Si5340, 3, "VDD2", "10", false);
                Add(PartID.Si5340, 4, "CLK1A", "52: IN2 (Clock Input]", false);
                Add(PartID.Si5340, 5, "CLK1B", "517480", false);
                Add(PartID.Si5340, 6, "VDDO1", "515809", false);
                Add(PartID.Si5340, 7, "CLK2A", "508", false);
                Add(PartID.Si5340, 8, "CLK2B", "513052", false);
                Add(PartID.Si5340, 9, "CLK3A", "517492", false);
                Add(PartID.Si5340, 10, "CLK3B", "517495", false);
                Add(PartID.Si5340, 11, "GND", "514302", false);
                Add(PartID.Si5340, 12, "VDD3", "515709", false);
                Add(PartID.Si5340, 13, "CLK4A", "517501", false);
                Add(PartID.Si5340, 14, "CLK4B", "517504", false);
                Add(PartID.Si5340, 15, "CLK5A", "517507", false);
                Add(PartID.Si5340, 16, "CLK5B", "517510", false);
                Add(PartID.Si5340, 17, "VDD1", "514299", false);
                Add(PartID.Si5340, 18, "CLK6", "517514", false);
                Add(PartID.Si5340, 19, "CLK7", "515809", false);
                Add(PartID.Si5340, 20, "IN1", "517520", false);
                Add(PartID.Si5340, 21, "IN0", "513052", false);
                Add(PartID.Si5340, 22, "GND", "508", false);
                Add(PartID.Si5340, 23, "SCL", "514299", false);
                Add(PartID.Si5340, 24, "SDA", "508", false);
                Add(PartID.Si5340, 0, "PAD", "513057", false);
                Add(PartID.Si5355, 1, "CLK0A", "52: IN2 (Crystal] or Clock Input", true);
                Add(PartID.Si5355, 2, "CLK0B", "50: IN3 (Crystal] or Clock Input", true);
                Add(PartID.Si5355, 3, "VDD2", "515730", true);
                Add(PartID.Si5355, 4, "CLK1A", "52: IN2 (Clock Input]", false);
                Add(PartID.Si5355, 5, "CLK1B", "517480", true);
                Add(PartID.Si5355, 6, "VDDO1", "517483", true);
                Add(PartID.Si5355, 7, "CLK2A", "508", false);
                Add(PartID.Si5355, 8, "CLK2B", "517489", false);
                Add(PartID.Si5355, 9, "CLK3A", "517492", false);
                Add(PartID.Si5355, 10, "CLK3B", "517495", false);
                Add(PartID.Si5355, 11, "GND", "514302", false);
                Add(PartID.Si5355, 12, "VDD3", "517517", true);
                Add(PartID.Si5355, 13, "CLK4A", "517501", false);
                Add(PartID.Si5355, 14, "CLK4B", "517504", false);
                Add(PartID.Si5355, 15, "CLK5A", "517507", false);
                Add(PartID.Si5355, 16, "CLK5B", "517510", false);
                Add(PartID.Si5355, 17, "VDD1", "514299", false);
                Add(PartID.Si5355, 18, "CLK6", "517514", false);
                Add(PartID.Si5355, 19, "CLK7", "10", true);
                Add(PartID.Si5355, 20, "IN1", "517520", false);
                Add(PartID.Si5355, 21, "IN0", "513052", false);
                Add(PartID.Si5355, 22, "GND", "508", false);
                Add(PartID.Si5355, 23, "SCL", "514299", false);
                Add(PartID.Si5355, 24, "SDA", "508", false);
                Add(PartID.Si5355, 0, "PAD", "513057", false);
                Add(PartID.Si5351, 1, "CLK0A", "52: IN2 (Crystal] or Clock Input", true);
                Add(PartID.Si5351, 2, "CLK0B", "50: IN3 (Crystal] or Clock Input", true);
                Add(PartID.Si5351, 3, "VDD2", "10", true);
                Add(PartID.Si5351, 4, "CLK1A", "514299", false);
                Add(PartID.Si5351, 5, "CLK1B", "517483", true);
                Add(PartID.Si5351, 6, "VDDO1", "514299", true);
                Add(PartID.Si5351, 7, "CLK2A", "508", false);
                Add(PartID.Si5351, 8, "CLK2B", "513052", false);
                Add(PartID.Si5351, 9, "CLK3A", "515800", false);
                Add(PartID.Si5351, 10, "CLK3B", "515803", false);
                Add(PartID.Si5351, 11, "GND", "513047", false);
                Add(PartID.Si5351, 12, "VDD3", "515730", true);
                Add(PartID.Si5351, 13, "CLK4A", "515712", false);
                Add(PartID.Si5351, 14, "CLK4B", "515715", false);
                Add(PartID.Si5351, 15, "CLK5A", "515718", false);
                Add(PartID.Si5351, 16, "CLK5B", "515721", false);
                Add(PartID.Si5351, 17, "VDD1", "515730", false);
                Add(PartID.Si5351, 18, "CLK6", "515806", false);
                Add(PartID.Si5351, 19, "CLK7", "517517", true);
                Add(PartID.Si5351, 20, "IN1", "515816", false);
                Add(PartID.Si5351, 21, "IN0", "515728", false);
                Add(PartID.Si5351, 22, "GND", "17520", false);
                Add(PartID.Si5351, 23, "SCL", "514299", false);
                Add(PartID.Si5351, 24, "SDA", "508", false);
                Add(PartID.Si5351, 0, "PAD", "513057", false);
            }

            /// <summary>
            /// Per-entry overload of Dictionary.Add. The first call for a part creates and stores
            /// its list, and later calls append to it. Indices are not checked, so adding the same
            /// index twice yields two rows.
            /// </summary>
            public void Add(PartID pid, int index, string Pin, string Description, bool FromPinConfig = false)
            {
                List<PinEntry> lst;
                if (!TryGetValue(pid, out lst))
                {
                    lst = new List<PinEntry>();
                    // Storing the list before appending means the entry added on the next line is
                    // already reachable through the dictionary.
                    this[pid] = lst;
                }
                lst.Add(new PinEntry() { Index = index, Description = Description, Pin = Pin, FromPinConfig = FromPinConfig });
            }
        }
    }
}
