/*
 * Builds the estimated-power report tables for a design, as HTML and as fixed-width text, from
 * supply currents and total-power values that other code assigns to the profile properties. Each
 * table has a VDD row, adds a VDDO row only for Si5126 and Si5128 parts, and ends with a totals
 * row. When the design's frequency-select flag is set, a second table for profile 2 follows a
 * "Profile 1" prefix; otherwise a single untitled table is returned.
 */
using System.Text;
using System.Collections.Generic;

using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.Device.Misc;

using Com.ValmeRix.Timing.Device.Si512x.Data;


namespace Com.ValmeRix.Timing.Device.Si512x.Misc
    {
    public class Si512xEstimatedPower
        : EstimatedPower
        {
        /// <summary>
        /// Kept with its specific type so the report code can read Part_ID and Meta; the same
        /// object is also passed to the base constructor.
        /// </summary>
        public readonly Si512xDesign Design;

        public Si512xEstimatedPower(Si512xDesign design) : base(design)
            {
            this.Design = design;
            }

        /// <summary>
        /// Profile values are plain settable numbers: nothing here computes them, so the reports
        /// show whatever was assigned, or zero if nothing was.
        /// </summary>
        public double IDD_Profile1 { get; set; }

        public double IDDO_Profile1 { get; set; }

        public double Total_Power_Profile1 { get; set; }

        public double IDD_Profile2 { get; set; }

        public double IDDO_Profile2 { get; set; }

        public double Total_Power_Profile2 { get; set; }

        /// <summary>
        /// Reports OK for every design; no temperature check is made here.
        /// </summary>
        public override EstimatedTemperatureStatus Temp_Status { get { return EstimatedTemperatureStatus.OK; } }

        /// <summary>
        /// Returns the same two footnotes, in this order, for any requested format.
        /// </summary>
        public override StringsVB Footnotes(FootnoteFormat format)
            {
            var footnotes = new StringsVB();

            footnotes.Add("Power estimate based data from preliminary characterization and is subject to change.");
            footnotes.Add("Estimated supply current calculations above assume max value for typ drive current (4mA).");

            return footnotes;
            }

        protected override string Create_HTML_Report_Table()
            {
            var Buff = new StringBuilder();
            // The running total starts from the VDD current and gains VDDO only where a VDDO row
            // is printed, so the total matches the listed rows. For example, with IDD 0.02 and
            // IDDO 0.01, a Si5126 shows 0.03 and other parts show 0.02.
            double Total_Current = IDD_Profile1;

            Buff.AppendLine("<tbody><tr><th colspan=\"2\">Supply Name</th><th>Supply Voltage</th><th>Supply Current</th><th>Power</th></tr>");
            Buff.AppendFormat("<tr><td colspan=\"2\">VDD</td><td>{0}</td><td>{1}</td><td>{2}</td></tr>", EstimatedPower.Volt(this.VDD), EstimatedPower.Amp(this.IDD_Profile1), EstimatedPower.Watt(this.VDD * this.IDD_Profile1, 3));

            if ((Design.Part_ID == PartID.Si5126) || (Design.Part_ID == PartID.Si5128))
                {
                Buff.AppendFormat("<tr><td colspan=\"2\">VDDO</td><td>{0}</td><td>{1}</td><td>{2}</td></tr>", EstimatedPower.Volt(this.VDDO), EstimatedPower.Amp(this.IDDO_Profile1), EstimatedPower.Watt(this.VDDO * this.IDDO_Profile1, 3));
                Total_Current += IDDO_Profile1;
                }

            // The power total is read from Total_Power_Profile1, not summed from the row powers
            // above.
            Buff.AppendFormat("<tr><th colspan=\"3\">Supply Totals</th><td>{0}</td><td>{1}</td></tr>", EstimatedPower.Amp(Total_Current), EstimatedPower.Watt(Total_Power_Profile1, 3));
            Buff.AppendLine("</tbody>");

            // Without frequency select, the result is just the profile 1 tbody with no title.
            if (!Design.Meta.Is_Freq_Select_Enabled)
                return Buff.ToString();

            // "Profile 1" is put before the first tbody, and the builder is rebuilt from the
            // combined string so the profile 2 markup is appended after it.
            string Output = "Profile 1" + Buff.ToString();

            Buff = new StringBuilder(Output);

            Total_Current = IDD_Profile2;

            // The profile 2 caption sits between the two tbody blocks and gets no line break of
            // its own.
            Buff.Append("<caption class=\"TableTitle\">Profile 2</caption>");

            Buff.AppendLine("<tbody><tr><th colspan=\"2\">Supply Name</th><th>Supply Voltage</th><th>Supply Current</th><th>Power</th></tr>");
            Buff.AppendFormat("<tr><td colspan=\"2\">VDD</td><td>{0}</td><td>{1}</td><td>{2}</td></tr>", EstimatedPower.Volt(this.VDD), EstimatedPower.Amp(this.IDD_Profile2), EstimatedPower.Watt(this.VDD * this.IDD_Profile2, 3));

            if ((Design.Part_ID == PartID.Si5126) || (Design.Part_ID == PartID.Si5128))
                {
                Buff.AppendFormat("<tr><td colspan=\"2\">VDDO</td><td>{0}</td><td>{1}</td><td>{2}</td></tr>", EstimatedPower.Volt(this.VDDO), EstimatedPower.Amp(this.IDDO_Profile2), EstimatedPower.Watt(this.VDDO * this.IDDO_Profile2, 3));
                Total_Current += IDDO_Profile2;
                }

            Buff.AppendFormat("<tr><th colspan=\"3\">Supply Totals</th><td>{0}</td><td>{1}</td></tr>", EstimatedPower.Amp(Total_Current), EstimatedPower.Watt(Total_Power_Profile2, 3));
            Buff.AppendLine("</tbody>");

            return Buff.ToString();
            }

        protected override string Create_Text_Report_Table()
            {
            var Buff = new StringBuilder();
            double Total_Current = IDD_Profile1;

            // The header row and the dash row have blank labels, so they line up with the label
            // column of the data rows.
            this.Add_Text_Report_Row(Buff, "", "Voltage", "Current", "Power");
            this.Add_Text_Report_Row(Buff, "", "--------", "--------", "--------");
            this.Add_Text_Report_Row(Buff, "VDD:", EstimatedPower.Volt(this.VDD), EstimatedPower.Amp(this.IDD_Profile1), EstimatedPower.Watt(this.VDD * this.IDD_Profile1, 3));

            if ((Design.Part_ID == PartID.Si5126) || (Design.Part_ID == PartID.Si5128))
                {
                this.Add_Text_Report_Row(Buff, "VDDO:", EstimatedPower.Volt(this.VDDO), EstimatedPower.Amp(this.IDDO_Profile1), EstimatedPower.Watt(this.VDDO * this.IDDO_Profile1, 3));
                Total_Current += IDDO_Profile1;
                }

            this.Add_Text_Report_Row(Buff, "", "", "--------", "--------");
            this.Add_Text_Report_Row(Buff, "", "Totals", EstimatedPower.Amp(Total_Current), EstimatedPower.Watt(Total_Power_Profile1, 3));

            // Same branch as in the HTML table: one untitled table unless frequency select is
            // enabled.
            if (!Design.Meta.Is_Freq_Select_Enabled)
                return Buff.ToString();

            // In text form, the title gets its own line through Environment.NewLine, while the
            // rows end with the \r\n written by Add_Text_Report_Row.
            string Output = "Profile 1" + System.Environment.NewLine + Buff.ToString();

            Buff = new StringBuilder(Output);

            // A blank line separates profile 1's totals row from the "Profile 2" title.
            Buff.AppendLine();
            Buff.AppendLine("Profile 2");
            Total_Current = IDD_Profile2;

            this.Add_Text_Report_Row(Buff, "", "Voltage", "Current", "Power");
            this.Add_Text_Report_Row(Buff, "", "--------", "--------", "--------");
            this.Add_Text_Report_Row(Buff, "VDD:", EstimatedPower.Volt(this.VDD), EstimatedPower.Amp(this.IDD_Profile2), EstimatedPower.Watt(this.VDD * this.IDD_Profile2, 3));

            if ((Design.Part_ID == PartID.Si5126) || (Design.Part_ID == PartID.Si5128))
                {
                this.Add_Text_Report_Row(Buff, "VDDO:", EstimatedPower.Volt(this.VDDO), EstimatedPower.Amp(this.IDDO_Profile2), EstimatedPower.Watt(this.VDDO * this.IDDO_Profile2, 3));
                Total_Current += IDDO_Profile2;
                }

            this.Add_Text_Report_Row(Buff, "", "", "--------", "--------");
            this.Add_Text_Report_Row(Buff, "", "Totals", EstimatedPower.Amp(Total_Current), EstimatedPower.Watt(Total_Power_Profile2, 3));

            return Buff.ToString();
            }

        private void Add_Text_Report_Row(StringBuilder Buff, string Label, string Voltage, string Current, string Power)
            {
            // The label is padded on the right to 6 characters and each value on the left to 8.
            // Longer strings are not cut, so they push the later columns out of line. Every row
            // ends with \r\n on any platform.
            Buff.AppendFormat("{0}{1}{2}{3}\r\n", Label.PadRight(6), Voltage.PadLeft(8), Current.PadLeft(8), Power.PadLeft(8));
            }
        }
    }
