/*
 * Reads a CSV register-map export and turns it into an Si533xDesign. Import_NVM loads the whole
 * file as one string and checks for the export marker, a part line and a revision no older than
 * 6.3. It then runs the section parsers in a fixed order: pins, input, I2C, output frequencies,
 * output formats and spread spectrum. Each parser pulls fields out with multiline regular
 * expressions and writes them into design.Config. The constructor rejects any part ID that
 * Supported_Part_IDs does not yield.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Free.Misc;
using ArgumentException = System.ArgumentException;
namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    public class Si533xDesignImporter : DesignImporter
    {
        public Si533xDesignImporter(PartID to_part_id) : base(to_part_id)
        {
            // Supported_Part_IDs yields exactly one ID, so any other part fails here before an
            // import can start.
            if (!Supported_Part_IDs.Contains(to_part_id)) throw new NotSupportedException();
        }

        /// <summary>
        /// Minimum accepted export revision. Intro_Text prints it with ToString(2), giving "6.3".
        /// </summary>
        private static Version Supported_Revision = new Version(6, 3);
        public static IEnumerable<PartID> Supported_Part_IDs { get {
            yield return PartID.Si533x_533x;
        } }
        public override SchemeID Scheme { get {
            return SchemeID.CBDesktopNVMFile;
        } }

        public override string Intro_Text()
        {
            return "Importing " + To_Part.ID.ToString() + " from Si5338, 5340-45, 5351-52 configuration register map format CSV file.\r\n" +
                "Compatible with Si5338-Si534x-Si535x Export to CSV, Version " + Supported_Revision.ToString(2) +".";
        }
        public override ISingleDeviceDesign Import_NVM(string filename)
        {
            var design = new Si533xDesign(To_Part.ID);
            var text = File.ReadAllText(filename);

            // These checks only test that the substrings appear somewhere in the text, not where
            // they appear.
            if (!text.Contains("Si5338-Si534x-Si535x Export to CSV")) throw new Exception("Config format not \"Si5338-Si534x-Si535x Export to CSV\".");

            if (!text.Contains("Part:,"))
                throw new Exception("Part not specified.");

            // Multiline makes ^ and $ match at line boundaries, so the lazy .*? takes the rest of
            // the line after "REVISION:,".
            var match = Regex.Match(text, @"(?<=^REVISION:,).*?$", RegexOptions.Multiline);
            if (!match.Success) throw new Exception("Revision not specified.");
            bool is_buffer;
            // The Version constructor throws on text that is not a dotted number. Text of "6.3"
            // compares equal to Supported_Revision and passes, while "6.2" is rejected on the next
            // line.
            var revision = new Version(match.Result("$0"));

            if (revision < Supported_Revision) throw new ArgumentException(string.Format("Config format revision {0} older than supported revision {1}.", revision, Supported_Revision));
            design.Imported_From = "CBPro Configuration Importer Revision " + revision + " -- " + filename;
            design.Notes = "Imported from " + design.Imported_From;

            // Import_Pins runs first, so an unsupported part grade throws before any other section
            // writes into the design. Passing input 1 and bank 1 means the output indexes get an
            // offset of 0.
            Import_Pins(text, design);
            Import_Input(text, design, 1, out is_buffer);
            Import_I2C(text, design);
            Import_Output_Frequencies(text, design, 1);
            Import_Output_Formats(text, design, 1);
            Import_Spread_Spectrum(text, design);

            // Any exception from frequency planning is discarded, so the design is still returned
            // even when no plan could be computed.
            try { design.Compute_Freq_Plan(); } catch { }

            return design;
        }
        private void Import_Spread_Spectrum(string text, Si533xDesign design)
        {
            if (!text.Contains("Spread Spectrum Configuration"))
                return;

            // Singleline lets . cross line ends, so each match is the whole block between the
            // section header and the "NUM OUTPUTS WITH SPREADING ENABLED" line.
            var v = Regex.Matches(text, @"(?<=^Spread Spectrum Configuration).*?(?=^NUM OUTPUTS WITH SPREADING ENABLED)", RegexOptions.Singleline | RegexOptions.Multiline);

            foreach (Match m in v)
            {
                var anchor = Regex.Match(m.Value, @"(?<=^MAXIMUM DOWN SPREAD PERCENT,).*$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                var down_spread = anchor.Result("$0");
                // Every block writes the same Profiles[0] value, so when there are several blocks
                // the last one wins.
                design.Config.Misc.Profiles[0].SS_NVM_Spread_Percentage = Convert.ToDouble(down_spread);


                // Matches "PAGE", one more character, optional whitespace and "Enabled,", then
                // takes a single digit. For example, "PAGE0 Enabled,2" turns on spreading for
                // Outputs[2].
                foreach (Match m2 in Regex.Matches(m.Value, @"(?<=^PAGE.\s*?Enabled,)\d", RegexOptions.Multiline))
                {
                    int index = Convert.ToInt32(m2.Result("$0"));

                    design.Config.Outputs[index].SS_NVM_Enabled = true;
                }
            }
        }
        private void Import_I2C(string text, Si533xDesign design)
        {
            // Starts at the PAGE0_PAGE1_VALUE line and lazily scans forward to the first line
            // beginning with "0x0B,". The rest of that line, trimmed, becomes the base I2C
            // address.
            var m = Regex.Match(text, @"(?<=^PAGE0_PAGE1_VALUE.*?^0x0B,).*?$", RegexOptions.Singleline | RegexOptions.Multiline);
            design.Config.Misc.Profiles[0].Base_I2C_Address = Free.Misc.Conversion.MA(m.Result("$0").Trim());

            var mz = Regex.Match(text, @"I2C_BUS_VOLTAGE:,Channel \d", RegexOptions.Singleline);
            // If "I2C_BUS_VOLTAGE:,Channel " followed by a digit is present, 2.5 V is chosen;
            // otherwise the value falls back to 1.8 V.
            design.Config.Misc.Profiles[0].I2C_Bus_Voltage = mz.Success ? Si533xI2CBusVoltage.Voltage_2p5 : Si533xI2CBusVoltage.Voltage_1p8;
        }

        private void Import_Output_Formats(string text, Si533xDesign design, int bank)
        {
            // The lazy .*? stops at the first line end, so each match is a single line that starts
            // with "Output".
            var v = Regex.Matches(text, @"^Output.*?$", RegexOptions.Singleline | RegexOptions.Multiline);
            foreach (Match m in v)
                Import_Output_Format(m.Value, design, bank);
        }
        private void Import_Output_Format(string text, Si533xDesign design, int bank)
        {
            // Lines that contain "NA," anywhere are skipped, which leaves those outputs unchanged.
            if (text.Contains("NA,"))
                return;
            var Inx = Convert.ToInt32(Regex.Match(text, @"(?<=^Output...\s*[,])\d+").Result("$0"));
            // Each bank covers four outputs. For example, bank 2 with output number 1 gives index
            // 1 + 4 = 5.
            Inx = Inx + (bank - 1) * 4;

            var clk = design.Config.Outputs[Inx];

            var mode = Regex.Match(text, @"(?<=^Output...\s*[,])\w+").Result("$0");
            // Only the exact word "Off" turns the clock off; any other word in that field turns it
            // on.
            clk.Mode = mode == "Off" ? ClockConfigMode.OFF : ClockConfigMode.ON;

            // Takes the number after the first "[ON," anywhere in the line as the I/O voltage.
            var iov = Convert.ToDouble(Regex.Match(text, @"(?<=\[ON,)[\d.]+").Result("$0"));
            clk.Format.IO_Voltage = iov;

            // The output type and disabled state are the second and third comma-separated word
            // fields after the prefix.
            var output_type = Regex.Match(text, @"(?<=^Output...\s*[,]\w+,)\w+").Result("$0");
            clk.Format.Mode = Parse_Output_Mode(output_type);

            var disable_state = Regex.Match(text, @"(?<=^Output...\s*[,]\w+,\w+,)\w+").Result("$0");
            clk.Format.Disabled_State = Parse_Disabled_State(disable_state);
        }
        private Si533xOutputDisabledStateID Parse_Disabled_State(string text)
        {
            // Both capitalizations are accepted. Any other text throws, which aborts the whole
            // import.
            if (text == "Stop low" || text == "Stop Low") return Si533xOutputDisabledStateID.StopLow;
            if (text == "Stop high" || text == "Stop High") return Si533xOutputDisabledStateID.StopHigh;
            if (text == "High-Z") return Si533xOutputDisabledStateID.HiZ;
            if (text == "Always on" || text == "Always On") return Si533xOutputDisabledStateID.AlwaysOn;
            throw new InvalidOperationException();
        }
        private OutputModeID Parse_Output_Mode(string text)
        {
            // The order matters here. "HCSL33" and "LP-HCSL" both contain "HCSL", and "CMOS2"
            // contains "CMOS", so the longer names must be tested first.
            if (text.Contains("LVPECL")) return OutputModeID.LVPECL;
            if (text.Contains("LVDS")) return OutputModeID.LVDS;
            if (text.Contains("CML")) return OutputModeID.CML;
            if (text.Contains("HCSL33")) return OutputModeID.HCSL33;
            if (text.Contains("LP-HCSL")) return OutputModeID.LP_HCSL;
            if (text.Contains("HCSL")) return OutputModeID.HCSL;
            if (text.Contains("CMOS2")) return OutputModeID.CMOS2;
            if (text.Contains("CMOS")) return OutputModeID.CMOS;

            throw new InvalidOperationException();
        }
        private void Import_Output_Frequencies(string text, Si533xDesign design, int bank)
        {
            var v = Regex.Matches(text, @"^Output.*?$", RegexOptions.Singleline | RegexOptions.Multiline);

            foreach (Match m in v)
                Import_Output_Frequency(m.Value, design, bank);
        }

        private void Import_Output_Frequency(string text, Si533xDesign design, int bank)
        {
            var Inx = Convert.ToInt32(Regex.Match(text, @"(?<=^Output...\s*[,])\d+").Result("$0"));
            // The index is computed before the Off check below, so an index that cannot be parsed
            // throws even for an output that is off.
            Inx = Inx + (bank - 1) * 4;

            var clk = design.Config.Outputs[Inx];

            // Outputs that are off keep whatever frequency they already had.
            if(text.Contains("Off,"))
                return;

            // Reads the number after the uppercase mode field as MHz. For example, "100" becomes
            // 1e8 Hz.
            clk.Frequency_Double = Convert.ToDouble(Regex.Match(text, @"(?<=^Output...,[A-Z]+?[,])[0-9.]+").Result("$0")) * 1e6;
        }

        private Si533xClockInputConfig Import_Input(string text, Si533xDesign design, int input_number, out bool is_buffer)
        {
            is_buffer = false;
            // Both matches take the first Input line only. mz reads the frequency field in MHz,
            // and ed1 reads the next field, starting at a word character and running up to the
            // next comma.
            var mz = Regex.Match(text, @"(?<=^Input...,)[0-9.]+", RegexOptions.Multiline);
            var ed1 = Regex.Match(text, @"(?<=^Input...,)\w[^,]+", RegexOptions.Multiline);
            var clk = design.Config.Inputs[input_number-1];


            // A value of 25 becomes 25,000,000 Hz before it is passed to RationalFraction.OA.
            clk.Frequency = RationalFraction.OA(Convert.ToDouble(mz.Result("$0")) * 1e6);

            clk.Input_Type = Parse_Input_Type(ed1.Result("$0"));

            // This is a plain substring test, so the dots here are literal characters, not regex
            // wildcards.
            if (text.Contains("Input...,0.098,XTAL"))
            {
                clk.Input_Use = Si533xInputUseType.Buffer;
                is_buffer = true;
            }
            return clk;
        }
        /// <summary>
        /// The text is trimmed and must equal one of the listed names exactly; any other value
        /// throws.
        /// </summary>
        private Si533xClockInputModeID Parse_Input_Type(string text)
        {
            text = text.Trim();
            if (text == "XTAL") return Si533xClockInputModeID.Xtal;
            if (text == "XTAL/DIFF CLK" || text == "XTAL/DIFF") return Si533xClockInputModeID.DifferentialClock;
            if (text == "XTAL/CMOS" || text == "SE/CMOS") return Si533xClockInputModeID.SingleEndedClock_CMOS;
            throw new InvalidOperationException();

        }
        private void Import_Pins(string text, Si533xDesign design)
        {
            // The part grade is the text between "Part:," and the next comma on that line.
            var part_match = Regex.Match(text, @"(?<=^Part:,).*?(?=,)", RegexOptions.Multiline);
            if (!part_match.Success)
                throw new Exception("Part not specified in source file.");
            var grade = part_match.Result("$0");

            var pin3 = design.Config.Misc.Pins[0];
            var pin4 = design.Config.Misc.Pins[1];

            // Looks up the grade list for this part and picks the first entry whose Grade equals
            // the parsed text.
            var grade_info = Si533xGlobals.Part_Grade_Info_Map[To_Part.ID].FirstOrDefault(g => g.Grade == grade);
            if (grade_info == null)
                throw new ArgumentException(string.Format("Part grade {0} not supported.", grade));

            // The pin functions come from the grade table, not from the file.
            pin3.Control_Function = grade_info.Pin3_Function;
            pin4.Control_Function = grade_info.Pin4_Function;
        }
        /// <summary>
        /// Maps register-map pin function names to enum values. Both the long and the short
        /// all-outputs-enable names map to OEB_All, and any unknown name throws.
        /// </summary>
        private Si533xPinControlledFunction Parse_Pin_Function(string text)
        {
            if (text == "FDOUT_FS_FSW0")
                return Si533xPinControlledFunction.Frequency_Select0;
            if (text == "FDOUT_FS_FSW1")
                return Si533xPinControlledFunction.Frequency_Select1;
            if (text == "OE_CNTRL_OEB0")
                return Si533xPinControlledFunction.OEB0;
            if (text == "OE_CNTRL_OEB1")
                return Si533xPinControlledFunction.OEB1;
            if (text == "OE_CNTRL_OEB2")
                return Si533xPinControlledFunction.OEB2;
            if (text == "OE_CNTRL_OEB3")
                return Si533xPinControlledFunction.OEB3;
            if (text == "OE_CNTRL_OEB_ALL" || text == "OEB_ALL")
                return Si533xPinControlledFunction.OEB_All;
            if (text == "NA")
                return Si533xPinControlledFunction.None;
            if (text == "SOFT_RST")
                return Si533xPinControlledFunction.Reset;
            if (text == "SS_OE")
                return Si533xPinControlledFunction.Spread_Spectrum_Enabled;

            throw new InvalidOperationException();
        }
    }
}
