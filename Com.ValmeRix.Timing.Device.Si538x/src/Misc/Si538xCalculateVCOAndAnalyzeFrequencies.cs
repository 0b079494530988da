/*
 * Takes a saved Si538x project and a spreadsheet column of target frequencies for one named
 * output. It fixes a single VCO frequency, either supplied or solved from the flagged rows, then
 * for each target finds N and R divider values. The achieved frequency, error, optional tone score
 * and resulting register fields are written back onto the same spreadsheet row. Run drives
 * everything through a RunState value whose row and column cursors the static write helpers
 * advance, so each write depends on the cursor left by the previous one. A summary sheet is
 * appended, then the workbook, the project with its Fvco planner properties set, and a register
 * CSV are saved under one base name.
 */
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Solving_Plan_Freq_X_Conversion_To_N_Error = Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core.FrequencyPlanUnrealizableViaNAndRSearchException;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public class Si538xCalculateVCOAndAnalyzeFrequencies
    {
        /// <summary>
        /// Settings for one Run call. Col_Name_* fields hold spreadsheet column letters such as "C"
        /// and are decoded to column numbers on demand. Fvco, when non-blank, is parsed as a
        /// RationalFraction and skips VCO solving. Dest_Basename may be left blank, in which case
        /// Run fills it from the source path before any save.
        /// </summary>
        [Serializable]
        public class Options
        {
            public string Project_File;
            public string Output_Name;
            public string XLSX_Source_Pathname;
            public string Dest_Basename;
            /// <summary>
            /// 1-based sheet index assigned to ActiveSheet; the default selects the first sheet.
            /// </summary>
            public int XLSX_Sheet_Number = 1;

            /// <summary>
            /// When null, the project's own tone score version setting is left untouched; otherwise
            /// Run enables an override with this value.
            /// </summary>
            public Si538xFreqPlan.ToneScoreVersion? Tone_Score_Version;
            public string Col_Name_Output_Frequency;
            /// <summary>
            /// Optional. When blank, every accepted row is used to solve Fvco; when set, only rows
            /// whose cell in this column reads true or 1 are used.
            /// </summary>
            public string Col_Name_Use_To_Calculate_Fvco_Flag;
            public string Fvco;
            public bool Include_Tone_Score_In_Output;
            public string Col_Name_Output_Start;
            public bool Allow_Error;

            /// <summary>
            /// These destination paths only append an extension, so they are meaningful only once
            /// Dest_Basename is set.
            /// </summary>
            public string XLSX_Dest_Pathname { get { return this.Dest_Basename + ".xlsx"; } }
            public string Project_Dest_Pathname { get { return this.Dest_Basename + ".slabtimingproj"; } }
            public string Register_Script_Dest_Pathname { get { return this.Dest_Basename + ".csv"; } }
            /// <summary>
            /// Required columns throw when their name is blank; the flag column is optional and
            /// yields null instead.
            /// </summary>
            public int Col_Number_Output_Frequency { get { return this.decode_col_number("Col_Name_Output_Frequency"); } }
            public int? Col_Number_Use_To_Calculate_Fvco_Flag { get { return this.decode_col_number_or_null("Col_Name_Use_To_Calculate_Fvco_Flag"); } }
            public int Col_Number_Output_Start { get { return this.decode_col_number("Col_Name_Output_Start"); } }
            private int decode_col_number(string col_name) {
                int? o = this.decode_col_number_or_null(col_name);
                if (!o.HasValue) {
                    throw new Exception("Error: All column numbers must be correctly defined.");
                }
                return o.Value;
            }
            private int? decode_col_number_or_null(string col_name) {
                // Reads the named string field by reflection, so col_name must match a public
                // field of this class exactly; a name with no such field makes GetField return
                // null and this line throw.
                string s = (string) this.GetType().GetField(col_name).GetValue(this);
                if (string.IsNullOrEmpty(s)) { return null; }
                // DecodeColumn turns a column letter into a column number, for example "C" into 3;
                // the code treats -1 as text that could not be parsed.
                int col1 = TCellAddress.DecodeColumn(s);
                if (col1 == -1) {
                    throw new Exception(col_name + ": Invalid cell name '" + s + "'");
                }
                return col1;
            }
        }

        /// <summary>
        /// One accepted source row: its 1-based row number, the parsed target frequency, and
        /// whether it takes part in solving Fvco.
        /// </summary>
        private class OutputFrequencyRow {
            public int row1;
            public RationalFraction frequency = null;
            /// <summary>
            /// Stays true when no flag column is configured; the reader sets it to false before
            /// reading a configured flag cell, so a blank flag cell excludes the row.
            /// </summary>
            public bool use_to_calc_fvco_flag = true;
        }

        /// <summary>
        /// Cursor and context shared by Run and the static helpers. Because it is a struct, each
        /// helper takes it by ref; passed by value, the column advance made by each write would be
        /// lost and later cells would overwrite earlier ones.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, Pack = 0)]
        private struct RunState {
            /// <summary>
            /// Next column to write. WriteErr advances it by one after each cell, and RowInc or
            /// WriteAt repositions it.
            /// </summary>
            public int col_cur;
            public Options opts;
            public XlsFile xlsx;
            /// <summary>
            /// 1-based spreadsheet row that writes go to.
            /// </summary>
            public int row_cur;
            public Si538xDesign inst;
            /// <summary>
            /// Either parsed from Options.Fvco or solved from the flagged rows; every divider
            /// calculation in the run uses this one value.
            /// </summary>
            public RationalFraction fvco;
        }

        public Si538xCalculateVCOAndAnalyzeFrequencies() {
        }

        public void Run(Options opts) {
            RunState run_state = new RunState() {
                opts = opts,
                xlsx = null,
                row_cur = 1,
                col_cur = -1,
                fvco = null,
            };

            // Fvco is parsed first, so a malformed value fails before any file is opened; the
            // parse error's message is kept in the rethrown exception.
            if (!string.IsNullOrWhiteSpace(run_state.opts.Fvco)) {
                try {
                    run_state.fvco = new RationalFraction(run_state.opts.Fvco);
                }
                catch (Exception e) {
                    throw new Exception("Invalid FVCO: " + e.Message );
                }
            }
            if (string.IsNullOrWhiteSpace(run_state.opts.Output_Name)) {
                throw new ArgumentException("No output name defined.");
            }
            if (string.IsNullOrWhiteSpace(run_state.opts.XLSX_Source_Pathname)) {
                throw new ArgumentException("No XLSX source file defined.");
            }
            if (string.IsNullOrWhiteSpace(run_state.opts.Project_File)) {
                throw new ArgumentException("No project source file defined.");
            }

            // Results are written into this in-memory workbook and saved under the destination
            // name at the end.
            run_state.xlsx = new XlsFile(true);
            run_state.xlsx.Open(run_state.opts.XLSX_Source_Pathname);
            run_state.xlsx.ActiveSheet = run_state.opts.XLSX_Sheet_Number;

            run_state.inst = Si538xDesign.Restore(run_state.opts.Project_File, 0);
            run_state.inst.Allow_Freq_Plan_Nx_To_Fout_Error = run_state.opts.Allow_Error;
            if (run_state.opts.Tone_Score_Version != null) {
                // Enabling the override makes the planner use the requested tone score version
                // rather than the project's own.
                Si538xFreqPlannerPropertyOverride prop_override = run_state.inst.Planner_Config.Override(Si538xFreqPlannerPropertyID.Tone_Score_Version);
                prop_override.Enabled = true;
                prop_override.Value = run_state.opts.Tone_Score_Version.Value;
            }

            // Only the multi-N solver offers Calc_N_And_R, which the per-row loop needs, so any
            // other solver type aborts here.
            Si538xMultiNFreqPlanSolver solver = run_state.inst.Create_Freq_Plan_Solver() as Si538xMultiNFreqPlanSolver;
            if (solver == null) { throw new Exception("Error: Unable to create MultiN Frequency Plan Solver for " + run_state.inst.Part_Name + " project."); }

            Si538xClockOutputConfig clock_output = run_state.inst.Config.Outputs.Find_By_Name(run_state.opts.Output_Name);
            if (clock_output == null) {
                throw new Exception("Error: Unable to find output '" + run_state.opts.Output_Name + "' in " + run_state.inst.Part_Name);
            }

            {
                // Collects every assigned output that uses an output N divider but has none, so
                // all such names are reported in one error.
                List<string> unassigned_outputs = new List<string>();
                foreach (Si538xClockOutputConfig clk_output in run_state.inst.Meta.Assigned_Outputs()) {
                    if (clk_output.N_Divider_Use == NDivider.UseID.Output && clk_output.N_Divider == null) {
                        unassigned_outputs.Add(clk_output.Name);
                    }
                }
                if (unassigned_outputs.Count() > 0) {
                    throw new FormattedException(
MIS.Resources.Si538xCalculateVCOAndAnalyzeFrequencies_UnassignedOutputsError
, string.Join(", ", unassigned_outputs));
                }
            }

            // Rows 2 through RowCount are read: row_cur starts at 1 and is incremented before each
            // read, so row 1 is treated as a header. With RowCount 5, rows 2, 3, 4 and 5 are read.
            int row_end = run_state.xlsx.RowCount;
            int col1 = run_state.opts.Col_Number_Output_Frequency;
            List<OutputFrequencyRow> output_freqs = new List<OutputFrequencyRow>();
            while (run_state.row_cur < row_end) {
                // Resets the column cursor to the output start column so any error message for
                // this row lands there.
                RowInc(ref run_state);
                run_state.row_cur += 1;
                object v = run_state.xlsx.GetCellValue(run_state.row_cur, col1);
                // Empty and blank cells are skipped with no message.
                if (v == null) { continue; }
                if (string.IsNullOrWhiteSpace(v.ToString())) { continue; }
                try {
                    RationalFraction freq;
                    // Text is parsed as a fraction, a formula contributes its cached result, and
                    // anything else is unboxed as a double. A value that is not a boxed double
                    // throws here and is reported by the catch below.
                    if (v is string) {
                        freq = new RationalFraction(v.ToString());
                    }
                    else if (v is FlexCel.Core.TFormula) {
                        freq = new RationalFraction((double) (v as FlexCel.Core.TFormula).Result);
                    }
                    else {
                        freq = new RationalFraction((double) v);
                    }
                    // Assigning the frequency to the output lets the design judge whether it can
                    // be produced; invalid rows get a message and are not kept.
                    clock_output.Frequency = freq;
                    if (clock_output.Is_Freq_Valid == false) {
                        WriteErr(SI538X.Resources.Misc_Si538xCalculateVCOAndAnalyzeFrequencies_InvalidFreq, ref run_state);
                        continue;
                    }
                    OutputFrequencyRow append_item = new OutputFrequencyRow() {
                        row1 = run_state.row_cur,
                        frequency = freq,
                    };
                    {
                        // With a flag column, only a cell reading "true" or "1" in any letter case
                        // selects the row; a blank cell, "yes" or any other value leaves it out of
                        // the Fvco solve.
                        int? col_num_flag = run_state.opts.Col_Number_Use_To_Calculate_Fvco_Flag;
                        if (col_num_flag != null) {
                            append_item.use_to_calc_fvco_flag = false;
                            object v2 = run_state.xlsx.GetCellValue(run_state.row_cur, col_num_flag.Value);
                            if (v2 != null) {
                                string s2 = v2.ToString().ToLower();
                                append_item.use_to_calc_fvco_flag = (s2 == "true" || s2 == "1");
                            }
                        }
                    }
                    output_freqs.Add(append_item);
                }
                catch (Exception e) {
                    WriteErr(
                        string.Format(SI538X.Resources.Misc_Si538xCalculateVCOAndAnalyzeFrequencies_InvalidFreqWithException, v, e.Message)
                    , ref run_state);
                    continue;
                }
            }

            // At least one accepted frequency is required, which also keeps the later average from
            // dividing by zero.
            if (output_freqs.Count == 0) {
                throw new Exception(SI538X.Resources.Misc_Si538xCalculateVCOAndAnalyzeFrequencies_NoOutputFreqError + run_state.opts.XLSX_Source_Pathname);
            }

            int num_fvco_to_solve = 0;
            // Without a supplied Fvco, a base-and-Fvco-only calculation runs in memory over the
            // flagged frequencies on this output's N divider, and its resulting Fvco is taken.
            if (run_state.fvco == null) {
                Si538xFOTF calc_vco = new Si538xFOTF();
                calc_vco.Run_Mode = Si538xFOTF.RunMode.NoFiles;
                calc_vco.Design = run_state.inst;
                calc_vco.Calculate_Base_And_Fvco_Only = true;
                // names is lazy: Count enumerates it here, and
                // Define_Single_Frequency_N_Divider_Edits enumerates it again.
                IEnumerable<string> names = output_freqs.Where(p => p.use_to_calc_fvco_flag).Select(p => p.frequency.ToFreqString());
                num_fvco_to_solve = names.Count();
                calc_vco.Define_Single_Frequency_N_Divider_Edits(clock_output.Name, clock_output.N_Divider.Value, names);
                calc_vco.Run();
                run_state.fvco = calc_vco.Fvco;
            }
            // Setting minimum, maximum and set point to one value pins the planner to this Fvco;
            // properties the part does not support are skipped.
            foreach (Si538xFreqPlannerPropertyID id in new Si538xFreqPlannerPropertyID[] { Si538xFreqPlannerPropertyID.Fvco_Min, Si538xFreqPlannerPropertyID.Fvco_Max, Si538xFreqPlannerPropertyID.Fvco_Set }) {
                if (run_state.inst.Planner_Config.Supports(id)) {
                    run_state.inst.Planner_Config.Set_Frac(id, run_state.fvco);
                }
            }

            // The plan is computed once with the first frequency to set up the design and check
            // it; per-row solving below uses the pinned fvco with this plan in place.
            clock_output.Frequency = output_freqs.First().frequency;
            run_state.inst.Compute_Freq_Plan();
            if (run_state.inst.Plan == null || run_state.inst.Plan.Has_Error) {
                throw new Exception("Error: Unable to satisfy Output Frequency Plan Solver with FVCO " + run_state.fvco.ToFreqString() + " Hz and " + clock_output.Frequency.ToFreqString() + ": " + run_state.inst.Plan.Error);
            }
            double use_tone_score_version = run_state.inst.Plan.Estimate_Output_Tones(false).M_Inner_Score;
            // A production-release check; any error aborts before anything is saved.
            DesignCheckResult result = run_state.inst.Check(DeviceTarget.ProductionRelease);
            if (result.Num_Errors > 0) {
                throw new Exception("Error: Resulting project has plan errors: " + Environment.NewLine + result.To_Errors_Only_Bullet_String());
            }

            int num_inserts = 6;
            {
                // Header cells go on row 1 from the output start column, in the same order as the
                // per-row values below. The optional columns appear under the same conditions as
                // their values.
                run_state.row_cur = 1;
                RowInc(ref run_state);
                WriteErr("Target_F", ref run_state);
                WriteErr("Actual_F", ref run_state);
                WriteErr("Delta F (%)", ref run_state);
                if (run_state.opts.Include_Tone_Score_In_Output) {
                    WriteErr("Tone Score", ref run_state);
                    num_inserts += 1;
                }
                WriteErr("N", ref run_state);
                WriteErr("R", ref run_state);
                WriteErr("N0_NUM", ref run_state);
                WriteErr("N0_DEN", ref run_state);
                WriteErr("OD_PDN_V", ref run_state);
                WriteErr("OD_PDN_I", ref run_state);
                if (run_state.inst.Meta.Supports_R_Equals_1 == true) {
                    WriteErr("R0_Div_Ratio", ref run_state);
                }
            }

            double score_total = 0;
            double score_total_used_for_fvco = 0;
            double score_max = 0;
            double score_max_used_for_fvco = 0;
            Si538xEasyDUT dut = new Si538xEasyDUT(run_state.inst);
            foreach (OutputFrequencyRow freq_item in output_freqs) {
                // Returns to the output start column and the source row of this frequency, so
                // results sit beside the input value.
                RowInc(ref run_state);
                run_state.row_cur = freq_item.row1;
                DebugLog.Message("Running for output {0} ...", freq_item.frequency.ToFreqString());

                clock_output.Frequency = freq_item.frequency;
                Si538xMultiNFreqPlanSolver.NAndR answer;
                try {
                    // Rows the solver cannot reach at this Fvco get a message and no result
                    // columns. Other exceptions are not caught here and end the run.
                    answer = solver.Calc_N_And_R(run_state.fvco, clock_output, clock_output.N_Divider, run_state.opts.Allow_Error);
                }
                catch (Solving_Plan_Freq_X_Conversion_To_N_Error) {
                    WriteErr("Error: Program has internal frequency error, or unable to find reasonable N / R values for " + clock_output.Frequency.ToFreqString() + "Hz.", ref run_state);
                    continue;
                }

                WriteErr(answer.Target_Fout.ToFreqString(), ref run_state);
                WriteErr(answer.Actual_Fout.ToFreqString(), ref run_state);
                // Relative error: Error divided by Target_Fout, formatted as a percentage.
                WriteErr((RationalFraction.Divide(answer.Error, answer.Target_Fout)).Format_Pct(), ref run_state);
                if (run_state.opts.Include_Tone_Score_In_Output) {
                    WriteErr(answer.OID_Tone_Score, "", ref run_state);
                    // Totals and maxima cover every solved row. A separate pair covers only rows
                    // flagged for the Fvco solve, and both maxima start at 0.
                    score_total += answer.OID_Tone_Score;
                    score_max = Math.Max(answer.OID_Tone_Score, score_max);
                    if (freq_item.use_to_calc_fvco_flag) {
                        score_total_used_for_fvco += answer.OID_Tone_Score;
                        score_max_used_for_fvco = Math.Max(answer.OID_Tone_Score, score_max_used_for_fvco);
                    }
                }
                WriteErr((double) answer.N.ToUint32(), "", ref run_state);
                uint r_truncated = answer.R.ToUint32();
                WriteErr(r_truncated, "", ref run_state);
                // Loads N into divider 0 of an emulated device so that its numerator and
                // denominator register fields can be read back.
                dut.Set_N_Divider(0, answer.N, true);
                WriteErr(dut.Get(Si5380Field.N0_NUM), "", ref run_state);
                WriteErr(dut.Get(Si5380Field.N0_DEN), "", ref run_state);
                dut.Set_R_Divider(0, r_truncated);
                // The driver index comes from the output named "0". For example, index 2 reads
                // OD2_PDN_V and OD2_PDN_I.
                int driver_ndx = run_state.inst.Config.Outputs["0"].Driver_Index;
                WriteErr(dut.Get(string.Format("OD{0}_PDN_V", driver_ndx)), "", ref run_state);
                WriteErr(dut.Get(string.Format("OD{0}_PDN_I", driver_ndx)), "", ref run_state);
                if (run_state.inst.Meta.Supports_R_Equals_1 == true) {
                    WriteErr(dut.Get(string.Format("R{0}_Div_Ratio", driver_ndx)), "", ref run_state);
                }
            }
            run_state.xlsx.AutofitCol(run_state.opts.Col_Number_Output_Start,
                            run_state.opts.Col_Number_Output_Start + num_inserts - 1,
                            false,
                            1.1);


            // The summary goes on a newly added sheet that is made active, with labels in column 1
            // and values in column 2.
            run_state.xlsx.AddSheet();
            run_state.xlsx.ActiveSheet = run_state.xlsx.SheetCount;
            {
                // Starts at 0 because each label/value pair first increments the row, so the first
                // pair lands on row 1.
                run_state.row_cur = 0;

                run_state.row_cur += 1;
                WriteAt(1, "Tone Score Version", "", ref run_state);
                WriteAt(2, run_state.inst.Plan.Tone_Score_Version.ToString(), "", ref run_state);

                run_state.row_cur += 1;
                WriteAt(1, "Number of Outputs", "", ref run_state);
                WriteAt(2, output_freqs.Count, "", ref run_state);
                // Shows the flagged-row count when no Fvco option was given.
                string fvco_n_requirement = run_state.opts.Fvco == null ? num_fvco_to_solve.ToString() : "0 (Used Supplied Fvco)";
                run_state.row_cur += 1;
                WriteAt(1, "Number of Outputs To Calculate Fvco", "", ref run_state);
                WriteAt(2, fvco_n_requirement, "", ref run_state);
                run_state.row_cur += 1;
                WriteAt(1, "Effective M Divider", "", ref run_state);
                WriteAt(2, run_state.inst.Plan.M_Inner.ToDividerString(), "", ref run_state);
                run_state.row_cur += 1;
                WriteAt(1, "Fvco", "", ref run_state);
                WriteAt(2, run_state.fvco.ToFreqString(), "", ref run_state);
                if (run_state.opts.Include_Tone_Score_In_Output) {
                    run_state.row_cur += 1;
                    WriteAt(1, "Avg Tone Score", "", ref run_state);
                    // Divides by the count of all accepted rows, which the earlier check keeps
                    // above zero.
                    WriteAt(2, score_total / output_freqs.Count, "", ref run_state);
                    if (run_state.opts.Col_Number_Use_To_Calculate_Fvco_Flag != null) {
                        run_state.row_cur += 1;
                        WriteAt(1, "Avg Tone Score (Only Used To Calc Fvco Freqs)", "", ref run_state);
                        WriteAt(2, score_total_used_for_fvco / num_fvco_to_solve, "", ref run_state);
                    }
                    run_state.row_cur += 1;
                    WriteAt(1, "Max Tone Score", "", ref run_state);
                    WriteAt(2, score_max, "", ref run_state);
                    if (run_state.opts.Col_Number_Use_To_Calculate_Fvco_Flag != null) {
                        run_state.row_cur += 1;
                        WriteAt(1, "Max Tone Score (Only Used To Calc Fvco Freqs)", "", ref run_state);
                        WriteAt(2, score_max_used_for_fvco, "", ref run_state);
                    }
                }
                run_state.xlsx.AutofitCol(1, 2, false, 1.1);
            }


            // Save Xlsx
            {
                // A blank base name becomes the source folder and file name plus
                // "_Output_Freqs_And_Looks". For example, C:\plans\a.xlsx gives
                // C:\plans\a_Output_Freqs_And_Looks.xlsx, with .slabtimingproj and .csv siblings.
                // This must come before every save, since all three paths derive from it.
                if (string.IsNullOrWhiteSpace(run_state.opts.Dest_Basename)) {
                    string output_dir = System.IO.Path.GetDirectoryName(run_state.opts.XLSX_Source_Pathname);
                    string file_name = System.IO.Path.GetFileNameWithoutExtension(run_state.opts.XLSX_Source_Pathname) + "_Output_Freqs_And_Looks";
                    run_state.opts.Dest_Basename = System.IO.Path.Combine(output_dir, file_name);
                }

                run_state.xlsx.Save(run_state.opts.XLSX_Dest_Pathname, TFileFormats.Xlsx);
            }


            // Save Project
            {
                // Sets each supported Fvco property to fvco again before saving, so the saved
                // project carries the same pinned value used for the rows.
                Reset(Si538xFreqPlannerPropertyID.Fvco_Min, ref run_state);
                Reset(Si538xFreqPlannerPropertyID.Fvco_Max, ref run_state);
                Reset(Si538xFreqPlannerPropertyID.Fvco_Set, ref run_state);

                run_state.inst.Save(run_state.opts.Project_Dest_Pathname);
            }


            // Save Registers
            {
                // Exports a register script with its header and configuration-load writes
                // included, in Defaults_OFF mode.
                ExportRegistersPrefs export_prefs = new ExportRegistersPrefs() {
                    Include_Config_Load_Writes = true,
                    Include_Header = true,
                    Mode = ExportRegistersMode.Defaults_OFF,
                };
                run_state.inst.Export_Registers_Dump(export_prefs, run_state.opts.Register_Script_Dest_Pathname);
            }
        }

        /// <summary>
        /// Moves the column cursor to the output start column; the caller sets the row.
        /// </summary>
        static private void RowInc(ref RunState prefs) {
            prefs.col_cur = prefs.opts.Col_Number_Output_Start;
        }

        static private void WriteErr(string msg, ref RunState prefs) {
            WriteErr(msg, "", ref prefs);
        }

        /// <summary>
        /// Writes at an explicit column on the current row, leaving the cursor one column further
        /// right.
        /// </summary>
        static private void WriteAt(int col, object val, string val_format, ref RunState prefs) {
            prefs.col_cur = col;
            WriteErr(val, val_format, ref prefs);
        }

        /// <summary>
        /// Writes val at the cursor. When number_format is non-blank, it adds a copy of the default
        /// format with that pattern to the workbook and applies it to the cell. It then advances
        /// one column, so consecutive calls fill a row left to right.
        /// </summary>
        static private void WriteErr(object val, string number_format, ref RunState prefs) {
            prefs.xlsx.SetCellValue(prefs.row_cur, prefs.col_cur, val);
            if (string.IsNullOrWhiteSpace(number_format) == false) {
                TFlxFormat fmt = prefs.xlsx.GetDefaultFormat;
                fmt.Format = number_format;
                int fmt_ndx = prefs.xlsx.AddFormat(fmt);
                prefs.xlsx.SetCellFormat(prefs.row_cur, prefs.col_cur, fmt_ndx);
            }
            prefs.col_cur += 1;
        }

        /// <summary>
        /// Sets the property to the run's fvco only when the planner supports it, matching the
        /// pinning done before planning.
        /// </summary>
        static private void Reset(Si538xFreqPlannerPropertyID id, ref RunState prefs) {
            if (prefs.inst.Planner_Config.Supports(id)) {
                prefs.inst.Planner_Config.Set_Frac(id, prefs.fvco);
            }
        }
    }
}
