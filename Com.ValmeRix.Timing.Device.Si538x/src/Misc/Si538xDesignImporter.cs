/*
 * Converts a saved project for one Si538x part into a design for a related target part. The
 * constructor takes the source/target pair from the target part's Import_Info, and the static
 * Parts table lists the pairs. Import_Project restores the file and rejects any part other than
 * the expected source. It then clones the design, relabels it and records where it came from, and
 * applies output or input changes that depend on the target. Finally it turns on automatic monitor
 * settings, reloads the design through a temporary file and recomputes the frequency plan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc {
    public partial class Si538xDesignImporter : DesignImporter {

        /// <summary>
        /// From_Part and To_Part look the ID up in Si538xGlobals.Parts on every read instead of
        /// storing the part, so an unknown ID only fails when a property is read.
        /// </summary>
        public class PartInfo {
            public readonly Com.ValmeRix.Timing.Device.Misc.PartID From_Part_ID;
            public readonly Com.ValmeRix.Timing.Device.Misc.PartID To_Part_ID;
            public PartInfo(Com.ValmeRix.Timing.Device.Misc.PartID from_part_id, Com.ValmeRix.Timing.Device.Misc.PartID to_part_id) {
                From_Part_ID = from_part_id;
                To_Part_ID = to_part_id;
            }
            public Part From_Part { get { return Si538xGlobals.Parts[From_Part_ID]; } }
            public Part To_Part { get { return Si538xGlobals.Parts[To_Part_ID]; } }
        }

        private PartInfo Part_Info;

        public Si538xDesignImporter(PartID to_part_id) : base(to_part_id) {
            // To_Part must be an Si538xPart or this cast throws. The pair comes from the part
            // itself, not from the Parts table.
            Part_Info = ((Si538xPart)To_Part).Import_Info;
        }

        /// <summary>
        /// A source ID can appear in more than one row (Si5380J does), and Si5380x9 is the target
        /// of one row and the source of another.
        /// </summary>
        public static IEnumerable<PartInfo> Parts = new PartInfo[] {
            new PartInfo(PartID.Si5380C,Si538xGlobals.PartID_Si5380x5),
            new PartInfo(PartID.Si5380D,Si538xGlobals.PartID_Si5380x6),
            new PartInfo(PartID.Si5380F,Si538xGlobals.PartID_Si5380x7),
            new PartInfo(PartID.Si5380H,Si538xGlobals.PartID_Si5380x8),
            new PartInfo(PartID.Si5380J,Si538xGlobals.PartID_Si5380x9),
            new PartInfo(PartID.Si5380K,Si538xGlobals.PartID_Si5380xA),
            new PartInfo(PartID.Si5380L,Si538xGlobals.PartID_Si5380xB),
            new PartInfo(PartID.Si5384A,Si538xGlobals.PartID_Si5384B),
            new PartInfo(PartID.Si5384C,Si538xGlobals.PartID_Si5384D),
            new PartInfo(PartID.Si5380J,Si538xGlobals.PartID_Si5380xC),
            new PartInfo(Si538xGlobals.PartID_Si5380x9,Si538xGlobals.PartID_Si5380xC),
            new PartInfo(PartID.Si538x_Uninit,PartID.Si538x_Blank),
        };

        public override SchemeID Scheme { get { return SchemeID.CBProProjectFile; } }

        public override string Intro_Text() {
            return "Importing " + To_Part.ID.ToString() + " from a " + Part_Info.From_Part_ID.ToString() + " " + Scheme_Source_Label + " project file.";
        }

        public override ISingleDeviceDesignWithPlan Import_Project(string filename) {
            var design = Si538xDesign.Restore(filename);
            // The check happens before anything is copied, so a project for the wrong part throws
            // and produces no design.
            if (Part_Info.From_Part_ID != design.Part_ID) {
                throw new InvalidOperationException($"BulkOp BOM references unsupported part, {design.Part_ID}");
            }

            // Edits go to the clone. The restored design is still read below for its version and
            // notes.
            var to_design = design.Clone();

            to_design.Part_ID = To_Part.ID;

            // The revision is set to A whatever the source design had.
            to_design.Device_Revision = Si538xDeviceRevision.A;

            // If CBPro_Version is null the ?. gives null, so the version text is simply left out.
            to_design.Imported_From = $"Converted from CBPro{design.CBPro_Version?.ToString()} project, {filename}";

            to_design.Notes = $"{to_design.Imported_From}.\r\nOriginal notes:\r\n{design.Notes}";


            // Two outputs are built from existing ones at indexes 0 and 11. Inserting at position
            // 0 shifts every other output, which is why Reidentify_All runs afterwards.
            if (to_design.Part_ID == Si538xGlobals.PartID_Si5380x5) {
                var clock0 = Import_Clock(K.b8433b832ed941f88c2ac760fec7288c, K.b82ccb1f865b41658c80b1f6704e9a0a, 0);
                to_design.Config.Outputs.Insert(0, clock0);

                var clock11 = Import_Clock(K.c0b54efa278749d594fbac70d9e1a86a, K.b82ccb1f865b41658c80b1f6704e9a0a, 11);
                to_design.Config.Outputs.Add(clock11);

                to_design.Config.Outputs.Reidentify_All();
            }

            if (to_design.Part_ID == Si538xGlobals.PartID_Si5380x8 || to_design.Part_ID == PartID.Si538x_Blank) {
                var clock0 = Import_Clock(K.b8433b832ed941f88c2ac760fec7288c, K.b82ccb1f865b41658c80b1f6704e9a0a, 0);
                to_design.Config.Outputs.Insert(0, clock0);

                var new_clock = Import_Clock(K.c0b54efa278749d594fbac70d9e1a86a, K.b82ccb1f865b41658c80b1f6704e9a0a, 11);
                var replaced_clock = to_design.Config.Outputs[K.c0b54efa278749d594fbac70d9e1a86a];

                // Mode, divider and PLL move to the new output, and the output it was copied from
                // is then disabled, so the same settings are not active on both.
                new_clock.Mode = replaced_clock.Mode;
                new_clock.N_Divider = replaced_clock.N_Divider;
                new_clock.PLL_Index = replaced_clock.PLL_Index;

                replaced_clock.Mode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Disabled;

                to_design.Config.Outputs.Add(new_clock);

                foreach (var x in to_design.Config.Outputs) {
                    if (!string.IsNullOrEmpty(x.Frequency_User)) {
                        // Every user frequency expression is rewritten with the same
                        // case-insensitive pattern.
                        x.Frequency_User = Regex.Replace(x.Frequency_User, K.be0b2995f74c4bad9dd42b650366b05d, K.b82ccb1f865b41658c80b1f6704e9a0a, RegexOptions.IgnoreCase);
                    }
                }
                to_design.Config.Outputs.Reidentify_All();
            }

            if (to_design.Part_ID == Si538xGlobals.PartID_Si5384B || to_design.Part_ID == Si538xGlobals.PartID_Si5384D) {
                // Inputs 2 and 3 are added. Each is registered with PLL A and the OOF monitor, and
                // Inputs[i] assumes the new input lands at index i, meaning inputs 0 and 1 already
                // exist.
                for (int i = 2; i <= 3; i++) {
                    to_design.Config.Inputs.Add(new Si538xClockInputConfig(to_design, i, K.f66057cdd2b94ece9188358fcb02e784 + i.ToString()));
                    to_design.Config.PLLs[Si538xPLLID.A].Inputs.Add(new Si538xClockInputPLLConfig(to_design.Config.Inputs[i]));
                    to_design.Config.Monitor.OOF.Inputs.Add(new Si538xOOFConfig.InputConfig(to_design));
                }
            }

            var los = to_design.Config.Monitor.LOS;
            if (los != null) {
                // Only the flags are set here; when they take effect depends on code that reads
                // them.
                los.Clocks.For_Each(x => {x.Auto_Set_for_Min_Period_Mode = true; });
            }
            var lol = to_design.Config.Monitor.LOL;
            if (lol != null) {
                lol.Items.For_Each(x => { x.Auto_Set_Thresholds = true; });
            }

            to_design.Config.Application_ID = Si538xApplicationID.General_Purpose;

            // Saving and restoring rebuilds the design from its saved form. The finally block
            // deletes the temporary file even if Restore throws.
            var temp = Path.GetTempFileName();
            to_design.Save(temp);
            try {
                to_design = Si538xDesign.Restore(temp);
            } finally {
                File.Delete(temp);
            }

            // If there is no evaluator, the ?. skips this step.
            to_design.Freq_Expression_Evaluator?.Calculate_With_Catch(K.b82ccb1f865b41658c80b1f6704e9a0a);
            // Any exception from planning is swallowed, so the design is returned even when no
            // plan could be computed.
            try {
                to_design.Compute_Freq_Plan();
            }
            catch {
            }

            return to_design;

            // This local function reads to_design as it is at call time. Every call happens before
            // the reload, so it works on the clone.
            Si538xClockOutputConfig Import_Clock(string source_id, string new_id, int index) {
                var source = to_design.Config.Outputs[source_id];
                var dest = new Si538xClockOutputConfig(to_design, index, new_id) {
                    Format = source.Format,
                    Disabled_State = source.Disabled_State,
                    Frequency_User = source.Frequency_User,
                    N_Divider = source.N_Divider
                };
                return dest;
            }
        }
    }

}
