/*
 * Builds fixed-width text reports for one PLL or one N divider of a Si538xDesign, and adds helpers
 * for logging, FOTF availability checks and adding a PLL to a design. BuildPllReport and
 * BuildNDividerReport take clock names and settings from design.Config and derived frequencies and
 * dividers from design.Plan. Each selects the clocks tied to the requested index and appends lines
 * to one text builder, which it returns as a string. Tone data comes from BuildToneSummary when
 * the plan's DRC includes tone checking, and from AppendToneDetails only when the ShowTones debug
 * option is on. IsFotfAvailable reads the shared Base_Design rather than a passed-in design.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using MultiAppendTextLine = global::A.MGL;

namespace Com.ValmeRix.Timing.Device.Misc
{
    public partial class Si538xFOTF
    {
        /// <summary>
        /// Returns the report for PLL index pll. mLabel labels the M line, and includeInputs
        /// controls whether input frequencies and per-input divider lines appear.
        /// </summary>
        private string BuildPllReport(Si538xDesign design, int pll, string mLabel, bool includeInputs)
        {
            int pllIndex = pll;
            MultiAppendTextLine report = new MultiAppendTextLine();

            // These queries are deferred, so every foreach below re-runs Is_PLL_Used over all
            // configured clocks. An empty result simply leaves out the matching lines.
            var inputs = from l in design.Config.Inputs.Items
                         where design.Plan.Is_PLL_Used(l.Index, pllIndex)
                         select l;

            var outputs = from l in design.Config.Outputs.Items
                          where design.Plan.Is_PLL_Used(l.Index, pllIndex)
                          select l;

            if (includeInputs)
                foreach (Si538xClockInputConfig l in inputs)
                {
                    // -12 left-aligns the label in a 12-character column, so input IN0 prints as
                    // "IN0:" followed by eight spaces before ": Fin = ...".
                    report.AppendLine("{0,-12}: Fin = {1}", l.Name + ":", Freq_WS(l.Frequency));
                    // The empty first field is padded to 16 characters, so the PLL list is
                    // indented by 16 spaces.
                    report.AppendLine("{0,-16}PLL{1}", "", l.PLLs_Assigned_To_Names().AZ(", "));
                }

            foreach (Si538xClockOutputConfig l in outputs)
                report.AppendLine("{0,-12}: Fout = {1}", l.Name + ":", Freq_WS(l.Frequency));

            report.AppendLine();
            // Fpfd and Fdco are indexed by PLL, while the lookups in the input loop below use each
            // input's own Index.
            report.AppendLine("{0,-18}: {1:R}", "FPFD", design.Plan.Fpfd[pllIndex].ToFreqString());
            report.AppendLine("{0,-18}: {1:R}", "FDCO", design.Plan.Fdco[pllIndex].ToFreqString());

            if (includeInputs)
            {
                report.AppendLine();

                foreach (Si538xClockInputConfig l in inputs)
                {
                    var P = design.Plan.P[l.Index];
                    report.AppendLine("{0,-18}: {1}", l.Suffix, P);
                }
            }

            report.AppendLine("{0,-15}: M = {1}", mLabel, design.Plan.M_Outer[pllIndex].ToDividerString());
            report.AppendLine("{0,-15}: N = {1}", "N" + pllIndex, design.Plan.N[pllIndex].Value.ToDividerString());

            foreach (Si538xClockOutputConfig l in outputs)
            {
                var R = design.Plan.R[l.Index];
                // Each output routed through this PLL gets one line, keyed by its Suffix.
                report.AppendLine("{0,-18}: {1}", l.Suffix, R.N);
            }

            report.AppendLine();
            report.AppendText(design.Plan.ToBandwidthString(pllIndex, ""));

            report.AppendLine();
            report.AppendLine("LOL Settings:");
            var lol = design.Config.Monitor.LOL[pllIndex];
            // When thresholds are set automatically, the same note is appended to both threshold
            // lines. Otherwise both lines end at the value.
            string spInfo = lol.Auto_Set_Thresholds ? "  <-- Auto Adjusted to Appropriate Precision/Fast OOF based on PLL's BW" : "";
            report.AppendLine("  LOL Set Threshold  : {0}{1}", lol.Set_Threshold, spInfo);
            report.AppendLine("  LOL Clear Threshold: {0}{1}", lol.Clear_Threshold, spInfo);

            // This filters the deferred inputs query, so the OOF tables list the PLL's inputs that
            // have Using_OOF set even when includeInputs is false. The whole section is skipped
            // when no input qualifies.
            var oofInputs = inputs.Where(l => l.Using_OOF);
            if (oofInputs.Any())
            {
                report.AppendLine();
                report.AppendLine("Clock Input OOF Settings:");
                report.AppendLine();

                var table = new TextTable(TextTable.TTS.SimpleBordered, LineOutputFormat.CSV);
                table.AddHeader("Input", "PrecisionOOF?", "OOF_Trigger", "OOF_Clear");
                foreach (Si538xClockInputConfig ln in oofInputs)
                {
                    var mode = ln.OOF.Precision_OOF_Enable ? "Precision" : "Fast";
                    // Precision thresholds print with three decimals, so 0.1 becomes "0.100 ppm".
                    table.AddRow(ln.Name, mode, ln.OOF.Precision_OOF_Trigger_Threshold.ToString("F3") + " ppm", ln.OOF.Precision_OOF_Clear_Threashold.ToString("F3") + " ppm");
                }
                table.EndRow();
                report.AppendText(table.ToString());

                report.AppendLine();
                report.AppendLine("Clock Input Fast OOF Settings:");
                report.AppendLine();

                // A fresh table holds the fast thresholds. It repeats the same inputs and mode
                // column, changes only the threshold columns, and formats those numbers with the
                // default ToString.
                table = new TextTable(TextTable.TTS.SimpleBordered, LineOutputFormat.CSV);
                table.AddHeader("Input", "PrecisionOOF?", "OOF_Trigger", "OOF_Clear");
                foreach (Si538xClockInputConfig ln in oofInputs)
                {
                    var mode = ln.OOF.Precision_OOF_Enable ? "Precision" : "Fast";
                    table.AddRow(ln.Name, mode, ln.OOF.Fast_OOF_Trigger_Threshold.ToString() + " ppm", ln.OOF.Fast_OOF_Clear_Threashold.ToString() + " ppm");
                }
                table.EndRow();
                report.AppendText(table.ToString());
            }

            // Per-output tone scores are added only when the ShowTones debug option is enabled at
            // Basic level.
            if (DebugSettings.IsEnabled(DebugSettings.Option.ShowTones, DebugLevel.Basic))
            {
                report.AppendLine();
                AppendToneDetails(report, design, pllIndex);
            }

            return report.ToString();
        }

        /// <summary>
        /// Appends one line per output from the tone estimate for divider nIndex. Each line shows
        /// the N-only score and the overall score in right-aligned 10-character columns, followed
        /// by the output frequency.
        /// </summary>
        private void AppendToneDetails(MultiAppendTextLine report, Si538xDesign design, int nIndex)
        {
            report.AppendLine("Tones Near Outputs (4 Tone Types)");

            foreach (var ln in design.Plan.Estimate_Output_Tones(false).N_Divider(nIndex).Outputs)
                report.AppendLine("{0,-12}: {1,10}  {2,10} ({3})", ln.Clock.Name, ln.Tone_Score_N_Only, ln.Tone_Score, ln.Clock.Frequency.ToFreqString());

        }

        /// <summary>
        /// Works like BuildPllReport but for divider index n. It lists the outputs that Is_Used_By
        /// reports for this divider, an optional tone summary, the FID and divider lines, and the
        /// per-output lines.
        /// </summary>
        private string BuildNDividerReport(Si538xDesign design, int n)
        {
            int nIndex = n;
            MultiAppendTextLine report = new MultiAppendTextLine();

            var outputs = from l in design.Config.Outputs.Items
                          where design.Plan.N[nIndex].Is_Used_By(l)
                          select l;

            foreach (Si538xClockOutputConfig l in outputs)
            {
                report.AppendLine("{0,-12}: Fout = {1}", l.Name + ":", Freq_WS(l.Frequency));
            }

            // When no listed output has tones, BuildToneSummary returns an empty string, so
            // nothing is appended.
            if (Si538xFreqPlan.DRC_Includes_Tone_Check)
            {
                report.AppendText(BuildToneSummary(design, outputs));
            }

            var N = design.Plan.N[nIndex];

            report.AppendLine();
            report.AppendLine("{0,-15}: FID = {1}", "N" + nIndex, N.Fid.ToFreqString());
            report.AppendLine("{0,-15}: N = {1}", "N" + nIndex, N.Value.ToDividerString());

            foreach (Si538xClockOutputConfig l in outputs)
            {
                var R = design.Plan.R[l.Index];
                report.AppendLine("{0,-18}: {1}", l.Suffix, R.N);
            }

            if (DebugSettings.IsEnabled(DebugSettings.Option.ShowTones, DebugLevel.Basic))
            {
                report.AppendLine();
                AppendToneDetails(report, design, N.Index);
            }

            return report.ToString();
        }

        /// <summary>
        /// Returns an empty string unless at least one given output has a non-empty TONES list.
        /// Otherwise it returns a blank line and then one line that joins, with ", ", each toned
        /// output's name, its score to three decimals and its tone text.
        /// </summary>
        private string BuildToneSummary(Si538xDesign design, IEnumerable<Si538xClockOutputConfig> outputs)
        {
            MultiAppendTextLine report = new MultiAppendTextLine();

            var tonedOutputs = design.Plan.Estimate_Output_Tones(false).Outputs
                .Where(r => outputs.Contains(r.Clock))
                .Where(r => r.TONES.Count > 0);

            if (tonedOutputs.Any())
            {
                report.AppendLine();
                report.AppendLine("Tones Near Outputs (4 Tone Types): {0}",
                    string.Join(", ", tonedOutputs.Select(w => string.Format("{0,-10}: {1:N3} {2}", w.Clock.Name, w.Tone_Score, w.ToneString()))));
            }

            return report.ToString();
        }

        private void LogMessage(string format, params object[] args)
        {
            // Forwards to the timing logger with a null sender, passing format and args straight
            // through.
            TimingLogger.OnMiscMessage(null, format, args);
        }

        private bool IsFotfAvailable(int pll)
        {
            // An unused PLL returns false without checking the FOTF feature.
            if (Base_Design.Meta.Is_PLL_Used(pll))
            {
                return Base_Design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.FOTF, pll);
            }

            return false;
        }

        private Si538xPLLConfig AddPll(Si538xDesign design)
        {
            // The new PLL's index is the current PLL count, read before the Add below. An empty
            // list gives index 0, and the new entry lands at that same position.
            var pllConfig = new Si538xPLLConfig(design, design.Config.PLLs.Count);
            // Every input of the new PLL starts with Use_Precision_OOF turned off.
            pllConfig.Inputs.ForEach(input => input.OOF.Use_Precision_OOF = false);
            design.Config.PLLs.Add(pllConfig);
            return pllConfig;
        }
    }
}
