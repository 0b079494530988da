/*
 * Holds one or more power estimates for a design and produces reports and checks that cover all of
 * them. Each report goes one of two ways. With the Separate scheme, or with at most one estimate,
 * each estimate renders its own report and the results are joined. Otherwise combined HTML or text
 * tables compare the estimates side by side. The combined paths read Power_Helper and assumption
 * settings from Design, which is the first estimate's design, so those settings apply to the whole
 * set. Check and Footnote also merge per-estimate results into a single result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using System.Text.RegularExpressions;
using System.Numerics;
using FlexCel.Core;
using System.IO;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.API;
using Path = System.IO.Path;

namespace Com.ValmeRix.Timing.Device.Misc {
    /// <summary>
    /// Calling base() with no arguments passes an empty params array, so Estimates starts empty.
    /// Members that call First() or Max() need at least one estimate.
    /// </summary>
    public sealed class EstimatedPowerSet : EstimatedPowerSet<EstimatedPower> {
        public EstimatedPowerSet() : base() { }
    }

    public partial class EstimatedPowerSet<TPower> : IEstimatedPowerSet where TPower : EstimatedPower {

        public TPower[] Estimates;

        #region IEstimatedPowerSet

        EstimatedPower[] IEstimatedPowerSet.Estimates => this.Estimates;

        #endregion
        /// <summary>
        /// Keeps the array as passed and writes each element's position into its Index, so
        /// estimates[i].Index == i. For example, three estimates get indexes 0, 1 and 2.
        /// </summary>
        public EstimatedPowerSet(params TPower[] estimates) {
            this.Estimates = estimates;
            for (int i = 0; i < estimates.Length; i++) {
                estimates[i].Index = i;
            }
        }
        /// <summary>
        /// The base scheme is Separate, so combined reports appear only when a subclass overrides
        /// this.
        /// </summary>
        public virtual EstimatedPowerSetReportScheme Report_Scheme { get { return EstimatedPowerSetReportScheme.Separate; } }
        public ISingleDeviceDesignWithPlan Design { get { return this.Estimates.First()?.Design; } }
        /// <summary>
        /// Takes the largest Temp_Status value among the estimates.
        /// </summary>
        public EstimatedTemperatureStatus Temp_Status => Estimates.Max(estimate => estimate.Temp_Status);
        public virtual TPower Estimate_For_EVB_Compare() {
            return this.Estimates.First();
        }
        EstimatedPower IEstimatedPowerSet.Estimate_For_EVB_Compare() => this.Estimate_For_EVB_Compare();

        #region IEstimatedPower Wrappers

        /// <summary>
        /// Example: a subclass with a combined scheme and two estimates goes to Html_Reports_Combo.
        /// With one estimate, or with the Separate scheme, the estimates' own reports are joined
        /// instead.
        /// </summary>
        public virtual string Html_Report(EstimatedPower.HtmlReportOptions opts) {
            if (this.Report_Scheme == EstimatedPowerSetReportScheme.Separate || this.Estimates.Count() <= 1) {
                return Wrap_In_Html(opts);
            }
            else {
                return Html_Reports_Combo(opts);
            }
        }

        public string Html_Report() => Html_Report(new EstimatedPower.HtmlReportOptions());

        public virtual string Text_Report() {
            if (this.Report_Scheme == EstimatedPowerSetReportScheme.Separate || this.Estimates.Count() <= 1) {
                return Wrap_In_Txt();
            }
            else {
                return Text_Reports_Combo();
            }
        }

        /// <summary>
        /// Empty in the base class. Subclasses supply set-level assumptions, which the combined
        /// reports and Check use.
        /// </summary>
        public virtual string Assumptions_Html() {
            return "";
        }

        public virtual string Assumptions_Text() {
            return "";
        }

        /// <summary>
        /// With exactly one estimate, that estimate's assumptions are used; otherwise the set's.
        /// The text is flattened to a single line: each Environment.NewLine becomes three spaces,
        /// then any run of two or more whitespace characters becomes one space. For example, "A",
        /// NewLine, "  B" turns into "A B". Each estimate is checked against that same text, and
        /// all results are added to one DesignCheckResult.
        /// </summary>
        public DesignCheckResult Check() {
            DesignCheckResult ret = new DesignCheckResult();
            var assums = (this.Estimates.Count() == 1) ? this.Estimates.First().Assumptions_Text() : this.Assumptions_Text();
            assums = assums.Trim().Replace(Environment.NewLine, "   ");
            assums = Regex.Replace(assums, "\\s\\s+", " ");
            foreach (var estimate in this.Estimates) {
                ret.Add(estimate.Check(assums));
            }

            return ret;
        }

        /// <summary>
        /// Gathers footnotes from every estimate, drops duplicates, and lets the first estimate
        /// format the final list.
        /// </summary>
        public string Footnote(EstimatedPower.FootnoteFormat format) {
            var footnotes = this.Footnotes(format);
            return this.Estimates.First().Footnote(format, footnotes.Distinct());
        }

        /// <summary>
        /// Keeps estimate order and duplicates; Footnote removes the duplicates.
        /// </summary>
        public virtual IList<string> Footnotes(EstimatedPower.FootnoteFormat format) {
            var ret = new List<string>();
            foreach(var estimate in this.Estimates) {
                ret.AddRange(estimate.Footnotes(format));
            }
            return ret;
        }

        #endregion IEstimatedPower Wrappers

        #region HTML Technical Report

        private string Wrap_In_Html(EstimatedPower.HtmlReportOptions rOpt) {
            StringList report = new StringList();
            foreach (var estimate in this.Estimates) {
                report.Add(estimate.ToHtmlReport(rOpt));
            }
            return report.Live_Join(Environment.NewLine);
        }

        private string Wrap_In_Txt() {
            StringList report = new StringList();
            foreach (var estimate in this.Estimates) {
                report.Add(estimate.ToTextReport());
            }
            return report.Live_Join(Environment.NewLine);
        }

        /// <summary>
        /// Ind is a separator string placed before each column. The three widths set the left
        /// padding of the columns that Column_DATA writes.
        /// </summary>
        private struct ColumnWidths {
            public string Ind;
            public int Hz_Max;
            public int Vpp_Max;
            public int Vcm_Max;
        }

        internal static string Clock_Hz_Text(IDesignClockOutputConfig clkOutConfig) =>
            clkOutConfig.Frequency.ToFreqString(RationalFraction.FormatMode.g6, RationalFraction.HOL.UKNAH, 6);

        internal static string Clock_Format_Text(IDesignClockOutputConfig clkOutConfig) =>
            clkOutConfig.Format.Mode_String_Short;

        /// <summary>
        /// Returns io_max spaces; for example, 2 gives "  ".
        /// </summary>
        internal static string Column_IND(int io_max) => "".PadLeft(io_max);

        /// <summary>
        /// Pads "Clock" on the right to clk_max characters; a width under 5 leaves it unchanged.
        /// </summary>
        internal static string Column_CLK(int clk_max) => ("Clock").PadRight(clk_max);
        /// <summary>
        /// Writes the voltage with three decimals, and Vpp and Vcm scaled by 1000 with one decimal,
        /// each right-aligned after the separator. Example: 3.3, 0.8 and 1.2 become "3.300",
        /// "800.0" and "1200.0".
        /// </summary>
        private static string Column_DATA(double data_V, double data_Vpp, double data_Vcm, ref ColumnWidths width_max) {
            return width_max.Ind
            + (data_V).ToString("0.000").PadLeft(width_max.Hz_Max)
            + width_max.Ind
            + (data_Vpp * 1000).ToString("0.0").PadLeft(width_max.Vpp_Max)
            + width_max.Ind
            + (data_Vcm * 1000).ToString("0.0").PadLeft(width_max.Vcm_Max);
        }

        /// <summary>
        /// Sections in order: optional assumptions, the summary table, a Ta row, Tj rows, the VDD
        /// breakout table and an optional footnote. Style_Html then wraps the whole result.
        /// </summary>
        protected virtual string Html_Reports_Combo(EstimatedPower.HtmlReportOptions opts) {
            LineBuilder report = new LineBuilder();

            if (opts.Include_Assumptions) {
                report.Grow(this.Assumptions_Html());
            }

            report.Grow(this.Create_Combo_Html_Summary_Table());

            // Ta comes from the shared design, so at most one Ta row appears for the whole set.
            if (this.Design.Power_Helper.Apply_Tj_Checks) {
                if (this.Design.Power_Est_Assumptions.Ta > this.Design.Power_Helper.Max_Ta)
                    report.GrowLive("<tr><th>{0}:</th><td>{1} > recommended maximum</td></tr>",
                        "Power Est Ambient Temperature (Ta)", EstimatedPower.Celcius(this.Design.Power_Helper.Max_Ta, true));
            }

            // Error and warning are checked separately, so one estimate can add two Tj rows.
            foreach (var estimate in this.Estimates) {
                if (estimate.Has_Temp_Error)
                    report.GrowLive("<tr><th>{0}:</th><td class=\"error\">{1}</td></tr>", "Power Est Junction Temp (Tj)", estimate.Temp_Status_Explain(true));
                if (estimate.Has_Temp_Warning)
                    report.GrowLive("<tr><th>{0}:</th><td class=\"warning\">{1}</td></tr>", "Power Est Junction Temp (Tj)", estimate.Temp_Status_Explain(true));
            }

            report.Grow(this.Create_Combo_Html_VDD_Breakout_Table());

            if (opts.Include_Footnote) {
                report.GrowLive(this.Footnote(EstimatedPower.FootnoteFormat.HTMLBullets));
            }

            return EstimatedPower.Style_Html(opts, report.ToString());
        }

        /// <summary>
        /// Unlike the HTML path, this always includes the assumptions and the footnote. Blank lines
        /// separate the sections. Each estimate adds at most one Tj line, whether it has an error,
        /// a warning or both.
        /// </summary>
        private string Text_Reports_Combo() {
            LineBuilder report = new LineBuilder();

            report.Grow(this.Assumptions_Text()); // always for now

            report.GrowLive();
            report.Grow(this.Create_Combo_Text_Summary_Table());

            if (this.Design.Power_Helper.Apply_Tj_Checks) {
                if (this.Design.Power_Est_Assumptions.Ta > this.Design.Power_Helper.Max_Ta) {
                    report.GrowLive();
                    report.GrowLive("Power Est Ambient Temperature (Ta): {0} > recommended maximum", EstimatedPower.Celcius(this.Design.Power_Helper.Max_Ta, false));
                }
            }

            foreach (var estimate in this.Estimates) {
                if (estimate.Has_Temp_Error || estimate.Has_Temp_Warning) {
                    report.GrowLive();
                    report.GrowLive("Power Est Junction Temp (Tj): {0}", estimate.Temp_Status_Explain(false));
                }
            }

            report.GrowLive();
            report.Grow(this.Create_Combo_Text_VDD_Breakout_Table());
            report.GrowLive();
            report.GrowLive(this.Footnote(EstimatedPower.FootnoteFormat.TextBullets));
            return report.ToString();
        }

        /// <summary>
        /// The same Power_Helper flags control both the headings and each row's cells, so the
        /// columns line up. Example: On_Chip_Power false with Total_Power and Tj true gives the
        /// columns Comparison Parameters, Total Power, Ta and Tj.
        /// </summary>
        protected virtual string Create_Combo_Html_Summary_Table() {
            LineBuilder report = new LineBuilder();
            // Hide certain columns if they will be all blank
            report.GrowLive("<table class=\"power_table\"><tr><th>Comparison Parameters</th>");
            // Headings for these columns
            if (this.Design.Power_Helper.On_Chip_Power) {
                report.GrowLive("<th>On-Chip Power (W)</th>");
            }

            if (this.Design.Power_Helper.Total_Power) {
                report.GrowLive("<th>Total Power (W)</th>");
            }

            if (this.Design.Power_Helper.Tj) {
                report.GrowLive("<th>Ta (&deg;C)</th><th>Tj (&deg;C)</th>");
            }

            report.GrowLive("</tr>");

            foreach (var estimate in this.Estimates) {
                report.GrowLive("<tr><th nowrap>{0}</th>", estimate.Label_Long);
                if (this.Design.Power_Helper.On_Chip_Power) {
                    report.GrowLive("<td>{0}</td>", EstimatedPower.Watt(estimate.On_Chip_Power, 3));
                }
                if (this.Design.Power_Helper.Total_Power) {
                    report.GrowLive("<td>{0}</td>", EstimatedPower.Watt(estimate.Total_Power, 3));
                }
                if (this.Design.Power_Helper.Tj) {
                    report.GrowLive("<td>{0}</td>", estimate.Format_Ta_Html());
                    report.GrowLive("<td>{0}</td>", estimate.Format_Tj_Html());
                }
                report.GrowLive("</tr>");
            }
            report.GrowLive("</table>");
            return report.ToString();
        }

        protected virtual string Create_Combo_Text_SummaryTable_Placeholder_Unused() => null;

        /// <summary>
        /// Voltage, current and power of each supply (VDD, VDDA, VDDO) and the totals, one column
        /// group per estimate.
        /// </summary>
        protected virtual IEnumerable<string[]> VDD_Breakout_Rows(bool html) {
            // Each row holds the supply name followed by three cells per estimate: voltage,
            // current and power. Two estimates therefore give seven cells. VDDO power is computed
            // here as IDDO * VDDO, and the Total row leaves its voltage cell blank.
            yield return new[] { "VDD" }.Concat(this.Estimates.SelectMany(e => new[] { EstimatedPower.Volt(e.VDD), EstimatedPower.Amp(e.IDD_VDD), EstimatedPower.Watt(e.Power_VDD, 3) })).ToArray();
            yield return new[] { "VDDA" }.Concat(this.Estimates.SelectMany(e => new[] { EstimatedPower.Volt(e.VDDA), EstimatedPower.Amp(e.IDD_VDDA), EstimatedPower.Watt(e.Power_VDDA, 3) })).ToArray();
            yield return new[] { "VDDO" }.Concat(this.Estimates.SelectMany(e => new[] { EstimatedPower.Volt(e.VDDO), EstimatedPower.Amp(e.IDDO), EstimatedPower.Watt(e.IDDO * e.VDDO, 3) })).ToArray();
            yield return new[] { "Total" }.Concat(this.Estimates.SelectMany(e => new[] { "", EstimatedPower.Amp(e.Total_Current), EstimatedPower.Watt(e.Total_Power, 3) })).ToArray();
        }

        /// <summary>
        /// Each estimate gets three headings, matching the three cells it has in every row. row[0]
        /// is written as the row heading.
        /// </summary>
        protected virtual string Create_Combo_Html_VDD_Breakout_Table() {
            LineBuilder report = new LineBuilder();
            report.GrowLive("<table class=\"power_table\"><tr><th>Supply</th>");
            foreach (var estimate in this.Estimates)
                report.GrowLive("<th>{0} Voltage (V)</th><th>{0} Current (A)</th><th>{0} Power (W)</th>", estimate.Label_Short);
            report.GrowLive("</tr>");
            foreach (var row in VDD_Breakout_Rows(true)) {
                report.GrowLive("<tr><th nowrap>{0}</th>", row[0]);
                for (int i = 1; i < row.Length; i++)
                    report.GrowLive("<td>{0}</td>", row[i]);
                report.GrowLive("</tr>");
            }
            report.GrowLive("</table>");
            return report.ToString();
        }

        /// <summary>
        /// Labels are trimmed, so an empty Label_Short yields "Voltage (V)" instead of a version
        /// with a leading space.
        /// </summary>
        protected virtual string Create_Combo_Text_VDD_Breakout_Table() {
            IRpt rpt = new IRpt();
            StringList header = new StringList("Supply");
            foreach (var estimate in this.Estimates)
                header.Add((estimate.Label_Short + " Voltage (V)").Trim(), (estimate.Label_Short + " Current (A)").Trim(), (estimate.Label_Short + " Power (W)").Trim());
            rpt.Add_Header(header);
            foreach (var row in VDD_Breakout_Rows(false))
                rpt.Add(row);
            return rpt.Output(IRpt.OutputFormat.TEXT);
        }

        /// <summary>
        /// Mirrors the HTML summary's column rules. Here Ta and Tjunction are written with default
        /// string conversion instead of the HTML formatters.
        /// </summary>
        protected virtual string Create_Combo_Text_Summary_Table() {
            IRpt rpt = new IRpt();
            StringList line_1 = new StringList("Comparison Parameters");

            // Hide certain columns if they will be all blank
            if (this.Design.Power_Helper.On_Chip_Power) {
                line_1.Add("On-Chip Power (W)");
            }

            if (this.Design.Power_Helper.Total_Power) {
                line_1.Add("Total Power (W)");
            }

            if (this.Design.Power_Helper.Tj) {
                line_1.Add("Ta (°C)", "Tj (°C)");
            }

            rpt.Add_Header(line_1);

            foreach (var estimate in this.Estimates) {
                StringList line_x = new StringList();
                line_x.Add(estimate.Label_Long);
                if (this.Design.Power_Helper.On_Chip_Power) {
                    line_x.Add(EstimatedPower.Watt(estimate.On_Chip_Power, 3));
                }

                if (this.Design.Power_Helper.Total_Power) {
                    line_x.Add(EstimatedPower.Watt(estimate.Total_Power, 3));
                }

                if (this.Design.Power_Helper.Tj) {
                    line_x.Add($"{estimate.Ta}");
                    line_x.Add($"{estimate.Tjunction}");
                }

                rpt.Add(line_x);
            }

            return rpt.Output(IRpt.OutputFormat.TEXT);
        }

        #endregion HTML Technical Report

    }
}
