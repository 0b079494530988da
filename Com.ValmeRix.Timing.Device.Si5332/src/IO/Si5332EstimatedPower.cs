/*
 * Estimates and reports Si5332 supply current, power and junction temperature. The constructor
 * creates six VDDO groups indexed 0 to 5 and one slot per configured output; other code fills in
 * the three core supplies and the output entries in each group. Total_Current sums the core
 * supplies and every output entry in every group. The HTML and text report builders walk that same
 * structure row by row. Check turns the base class's temperature status and ambient limit into
 * warnings and errors, and the Format methods highlight the same conditions in HTML.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;

using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;

using Com.ValmeRix.Timing.Misc;

using HOL2 = Com.ValmeRix.Timing.Misc.RationalFraction.HOL;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    public class Si5332EstimatedPower : EstimatedPower
    {

        // fields

        private VDDEstimatedPower vdd_dig, vdd_xtal, vdd_a;
        /// <summary>
        /// Holds one entry per VDDO supply group; each entry lists the outputs powered from that
        /// group.
        /// </summary>
        private List<VDDOEstimatedPower> vdd_outputs;

        // constructor
        public Si5332EstimatedPower(Si5332Design design)
            : base(design)
        {

            // Only the output groups are created here. VDD_Dig, VDD_Xtal and VDD_A stay null until
            // they are assigned, and they must be set before Total_Current or either report is
            // used, because both dereference them.
            vdd_outputs = new List<VDDOEstimatedPower>(6);
            vdd_outputs.Add(new VDDOEstimatedPower() { Index = 0 });
            vdd_outputs.Add(new VDDOEstimatedPower() { Index = 1 });
            vdd_outputs.Add(new VDDOEstimatedPower() { Index = 2 });
            vdd_outputs.Add(new VDDOEstimatedPower() { Index = 3 });
            vdd_outputs.Add(new VDDOEstimatedPower() { Index = 4 });
            vdd_outputs.Add(new VDDOEstimatedPower() { Index = 5 });

            // Gets one slot per configured output clock; every element starts as null.
            Outputs = new OutputClockEstimate[design.Config.Outputs.Count];
        }

        // properties
        public VDDEstimatedPower VDD_Dig
        {
            get { return vdd_dig; }
            set { vdd_dig = value; }
        }
        public VDDEstimatedPower VDD_Xtal
        {
            get { return vdd_xtal; }
            set { vdd_xtal = value; }
        }
        public VDDEstimatedPower VDD_A
        {
            get { return vdd_a; }
            set { vdd_a = value; }
        }

        public List<VDDOEstimatedPower> VDD_Ouputs
        {
            get { return vdd_outputs; }
            set { vdd_outputs = value; }
        }

        /// <summary>
        /// Recomputed on each read, so it always reflects the current contents of the supplies and
        /// groups.
        /// </summary>
        public override double Total_Current
        {
            get { return Calc_Total_Current(); }
        }

        /// <summary>
        /// Returns an empty result when Tj checks are disabled. Otherwise the ambient-limit warning
        /// and the temperature message are independent, so both can appear in the same result.
        /// </summary>
        public override DesignCheckResult Check(string assumptions)
        {
            DesignCheckResult result = new DesignCheckResult();

            if (Design.Power_Helper.Apply_Tj_Checks == false)
                return result;

            if (Ta > Design.Power_Helper.Max_Ta)
            {
                result.Add_Warning(PlanCalc.Plan, "Your app thermal parameters indicate a maximum ambient temperature which exceeds the recommended maximum "
                    + EstimatedPower.Celcius(Design.Power_Helper.Max_Ta, false)
                    + "."
                    );
            }

            // The caller's assumptions text is embedded in the footnote, which is attached only to
            // the temperature error or warning.
            string footnote = "" +
                "Note : Tj estimate is calculated from Ta and Theta-JA thermal resistance (" + assumptions + "). Reliability of this estimate is dependant on the following assumptions:" +
                "\r\n• the PCB geometry must resemble the JEDEC standard thermal simulation PCB described by JESD51-2A for a four-layer board (2s2p configuration)" +
                "\r\n• the selected Theta-JA thermal resistance is appropriate to reflect the device PCB geometry and the specified Device Temperature Specification Limit in the datasheet for your Part Number." +
                "\r\n• the exposed pad must be soldered to the PCB, made as large as possible to maximize heat dissipation, and connected through thermal via array" +
                "\r\n• thermal dissipation contributed by traces, vias or other components is not considered.";

            // OverMaxTemp is reported as an error, and any other status except OK as a warning.
            if (Temp_Status == EstimatedTemperatureStatus.OverMaxTemp)
            {
                result.Add_Error(PlanCalc.Plan, Temp_Status_Explain(false)).Footnote = string.Format(footnote);
            }
            else if (Temp_Status != EstimatedTemperatureStatus.OK)
            {
                result.Add_Warning(PlanCalc.Plan, Temp_Status_Explain(false)).Footnote = string.Format(footnote);
            }

            return result;

        }


        public override string Theta_JA_String(bool html)
        {
            // Theta-JA is printed with two decimals, so 25.3 becomes "25.30", followed by the unit
            // text and the airflow description.
            return "" + base.Theta_JA.ToString("f2") + " " + EstimatedPower.Degree_Symbol(html) + "C/W @ " + EstimatedPower.Airflow_To_String(base.Airflow) + " airflow";
        }


        public override string Format_Ta_Html()
        {
            string s = Celcius_Local(Ta, html: true);
            // Ambient temperature is shown red and underlined only when it exceeds Max_Ta from the
            // power helper.
            if (Ta > Design.Power_Helper.Max_Ta)
            { s = "<u><font color='red'>" + s + "</font></u>"; }
            return s;
        }

        public override string Format_Tj_Html()
        {
            string s = Celcius_Local(Tjunction, html: true);
            // The two statuses are distinct values, so at most one of these colour wrappers is
            // applied.
            if (this.Temp_Status == EstimatedTemperatureStatus.OverMaxTemp)
            { s = "<u><font color='red'>" + s + "</font></u>"; }
            if (this.Temp_Status == EstimatedTemperatureStatus.CloseToMaxTemp)
            { s = "<u><font color='orange'>" + s + "</font></u>"; }
            return s;
        }

        public static string Celcius_Local(double? temp, bool html = false)
        {
            // A null temperature yields the text "<N/A>". Otherwise the value is printed with two
            // decimals, then a space and the degree symbol.
            if (temp == null) return "<N/A>";
            return ((double)temp).ToString("f2") + " " + EstimatedPower.Degree_Symbol(html);
        }


        public enum EstimatedPowerCondition
        {
            Typical = 0,
            WorstCase = 1,
        }


        /// <summary>
        /// Adds the three core supply currents to the current of every output in every VDDO group.
        /// For example, VDDA 10 + VDD 5 + VDDXTAL 2 plus two outputs of 3 and 4 gives 24.
        /// </summary>
        private double Calc_Total_Current()
        {
            double current_sum = 0;

            current_sum += this.VDD_A.Current + this.VDD_Dig.Current + this.VDD_Xtal.Current;

            // The lambda captures current_sum and adds to it in place, so the nested ForEach loops
            // accumulate into the local variable.
            this.VDD_Ouputs.ForEach(vddo => vddo.Outputs.ForEach(output => current_sum += output.Current));

            return current_sum;
        }


        // extra reports specific to this part


        protected override string Create_HTML_Report_Table()
        {
            TextTable html = new TextTable();

            // The header row gives the units used by the Amp and Watt formatting of each later
            // row.
            html.Row("<Tr bgcolor='#c2e1f2'><Td><b>Power Estimate Item</b></Td><Td>Voltage (V)</Td><td>Current (mA)</td><td>Power (uW)</td></Tr>");

            html.Row("<Tr><Td>VDDA</Td><Td ALIGN='right'>{0} </Td><Td ALIGN='right'>{1} </Td><Td ALIGN='right'>{2} </Td></Tr>",
                Volt(VDD_A.Voltage), Amp(VDD_A.Current), Watt(VDD_A.Current * VDD_A.Voltage, 3));

            html.Row("<Tr><Td>VDD</Td><Td ALIGN='right'>{0} </Td><Td ALIGN='right'>{1} </Td><Td ALIGN='right'>{2} </Td></Tr>",
                Volt(VDD_Dig.Voltage), Amp(VDD_Dig.Current), Watt(VDD_Dig.Current * VDD_Dig.Voltage, 3));

            html.Row("<Tr><Td>VDDXTAL</Td><Td ALIGN='right'>{0} </Td><Td ALIGN='right'>{1} </Td><Td ALIGN='right'>{2} </Td></Tr>",
                Volt(VDD_Xtal.Voltage), Amp(VDD_Xtal.Current), Watt(VDD_Xtal.Current * VDD_Xtal.Voltage, 3));

            // Each group gets a heading row with empty value cells, then one indented row per
            // output it powers.
            foreach (var vddo in VDD_Ouputs)
            {
                html.Row("<Tr><Td>VDDO{0}</Td><td></td><td></td><td></td></Tr>", vddo.Index);

                foreach (var output in vddo.Outputs)
                {
                    // Outputs in Disabled_Low mode get a placeholder row with no voltage, current
                    // or power.
                    if (output.Output.Mode == ClockConfigMode.Disabled_Low)
                    {
                        html.Row("<Tr><Td>└ Off (Low)</Td><Td colspan='3'></Td></Tr>");
                    }
                    else
                    {
                        // When FSel is enabled and has a clock, the displayed frequency is the
                        // output frequency combined through LCD with the FSel clock's frequency;
                        // otherwise it is the output frequency itself.
                        var f = (output.Output.Is_FSel_Enabled && output.Output.FSel_Clock != null)
                            ? output.Output.Frequency.LCD(output.Output.FSel_Clock.Frequency)
                            : output.Output.Frequency;

                        // Buffered outputs show the reference clock frequency that Design.Meta
                        // reports for that output instead of f.
                        var f2 = (!output.Output.Is_Buffered) ? f : output.Output.Design.Meta.Get_Reference_Clock_Freq(output.Output);

                        html.Row("<Tr><Td>└ {0} : {1} ({2})</Td><Td ALIGN='right'>{3} </Td><Td ALIGN='right'>{4} </Td><Td ALIGN='right'>{5} </Td></Tr>",
                                    output.Output.Name, f2.ToFreqString(),
                                    output.Output.Format.Mode_String, Volt(output.Voltage), Amp(output.Current), Watt(output.Voltage * output.Current, 3));

                    }
                }
            }

            // The total row shows Total_Current and the base class's Total_Power, so it matches
            // Calc_Total_Current.
            html.Row("<Tr bgcolor='lightgrey'><Td>Total Power</Td><Td></Td><td ALIGN='right'>{0} </td><td ALIGN='right'>{1} </td></Tr>", Amp(Total_Current), Watt(base.Total_Power, 3));
            html.Row("</Table>");

            return html.ToString();
        }



        protected override string Create_Text_Report_Table()
        {
            TextTable tt = new TextTable();

            // Both column widths start at 16, the length of the blank string, and only grow from
            // there. Row_T reads these widths, so they must be set before any row is added.
            this.Max_Freq = "                ".Length;
            this.Max_Format = "                ".Length;

            foreach (var vddo in VDD_Ouputs)
                foreach (var output in vddo.Outputs)
                {
                    // Each width becomes the longest compact frequency string or mode string found
                    // across all outputs.
                    this.Max_Freq = Math.Max(Max_Freq, output.Output.Frequency.ToFreqString(RationalFraction.FormatMode.Default, HOL2.Compact, 6).Length);
                    this.Max_Format = Math.Max(Max_Format, output.Output.Format.Mode_String.Length);
                }

            Row_T(tt, "", "", "                ", "                ", "Voltage   ", "Current   ", "Power   ");
            // The first two dash strings are empty because they are padded to length 0; the
            // remaining dash rules match the column widths.
            Row_T(tt, "".PadLeft(0, '-'), "".PadLeft(0, '-'), "".PadLeft(this.Max_Freq, '-'), "".PadLeft(this.Max_Format, '-'), "".PadLeft(8, '-'), "".PadLeft(8, '-'), "".PadLeft(8, '-'));

            Row_T(tt, "VDDA", "", "", "", Volt(VDD_A.Voltage), Amp(VDD_A.Current), Watt(VDD_A.Current * VDD_A.Voltage, 3));
            Row_T(tt, "VDD", "", "", "", Volt(VDD_Dig.Voltage), Amp(VDD_Dig.Current), Watt(VDD_Dig.Current * VDD_Dig.Voltage, 3));
            Row_T(tt, "VDDXTAL", "", "", "", Volt(VDD_Xtal.Voltage), Amp(VDD_Xtal.Current), Watt(VDD_Xtal.Current * VDD_Xtal.Voltage, 3));

            foreach (var vddo in VDD_Ouputs)
            {
                Row_T(tt, "VDDO" + vddo.Index, "", "", "", "", "", "");

                foreach (var output in vddo.Outputs)
                {
                    if (output.Output.Mode == ClockConfigMode.Disabled_Low)
                    {
                        Row_T(tt, "", "Off", "", "", "", "", "");
                    }
                    else
                    {
                        var f = (output.Output.Is_FSel_Enabled && output.Output.FSel_Clock != null)
                            ? output.Output.Frequency.LCD(output.Output.FSel_Clock.Frequency)
                            : output.Output.Frequency;

                        var f2 = (!output.Output.Is_Buffered) ? f : output.Output.Design.Meta.Get_Reference_Clock_Freq(output.Output);

                        Row_T(tt, "", output.Output.Name, f2.ToFreqString(), output.Output.Format.Mode_String_Short, Volt(output.Voltage), Amp(output.Current), Watt(output.Voltage * output.Current, 3));

                    }
                }
            }

            // Draws a rule under the current and power columns only, just above the totals.
            Row_T(tt, "", "", "", "", "", "".PadLeft(8, '-'), "".PadLeft(8, '-'));
            Row_T(tt, "", "", "", "", "Total Power   ", Amp(Total_Current), Watt(base.Total_Power, 3));


            return tt.ToString();

        }


        /// <summary>
        /// Pads each column to a fixed width: a left-aligned to 8, b right-aligned to 5, c and d to
        /// the measured Max_Freq and Max_Format, and e to g to 8. Longer values are not truncated,
        /// so they push the later columns to the right.
        /// </summary>
        private void Row_T(TextTable tt, String a, String b = "",
           String c = "", String d = "", String e = "", String f = "", String g = "")
        {
            tt.Row("{0,-8} {1,5} {2} {3} {4,8} {5,8} {6,8}", a.PadRight(8), b.PadLeft(5),
                c.PadLeft(Max_Freq),
                d.PadLeft(Max_Format),
                e.PadLeft(8),
                f.PadLeft(8),
                g.PadLeft(8)
                );
        }


        public override string ToCompactString()
        {
            // Index 0 is labelled "Worst" and any other index "Alt".
            string index = (Index == 0) ? "Worst" : "Alt";

            return index + ": Power is " + EstimatedPower.Watt(Total_Power, 2) + ", Tj is " + EstimatedPower.Celcius(Tjunction, false);
        }

        // revision string

        protected override string Revision_Extra()
        {
            // Appends the part name and the device revision to the base revision text, preceded by
            // a space.
            return " " + Design.Part_Name + " revision " + Design.Device_Revision_For_Write + ".";
        }

        /// <summary>
        /// Groups the outputs powered from one VDDO supply. Index is the number shown in the "VDDO"
        /// row label, and Outputs starts as an empty list.
        /// </summary>
        public class VDDOEstimatedPower
        {
            int idx;
            List<OutputEstimatedPower> outputs;

            public VDDOEstimatedPower()
            {
                Outputs = new List<OutputEstimatedPower>();
            }
            public int Index
            {
                get { return idx; }
                set { idx = value; }
            }
            public List<OutputEstimatedPower> Outputs
            {
                get { return outputs; }
                set { outputs = value; }
            }
        }

        /// <summary>
        /// Holds one output's estimated supply current and voltage. Off_Chip_Power is stored in
        /// path_power. Output must be set before a report is built, because both reports
        /// dereference it.
        /// </summary>
        public class OutputEstimatedPower
        {
            double current, path_power, voltage;
            Si5332ClockOutputConfig output;

            public OutputEstimatedPower()
            {
            }

            public double Current
            {
                get { return current; }
                set { current = value; }
            }
            public double Off_Chip_Power
            {
                get { return path_power; }
                set { path_power = value; }
            }
            public double Voltage
            {
                get { return voltage; }
                set { voltage = value; }
            }

            public Si5332ClockOutputConfig Output
            {
                get { return output; }
                set { output = value; }
            }
        }

        /// <summary>
        /// Holds one core supply. Power is derived each time as Current × Voltage, so 10 at 1.8
        /// gives 18.
        /// </summary>
        public class VDDEstimatedPower
        {
            string name;
            double current, voltage;
            public VDDEstimatedPower()
            {
            }
            public string Name
            {
                get { return name; }
                set { name = value; }
            }
            public double Current
            {
                get { return current; }
                set { current = value; }
            }
            public double Voltage
            {
                get { return voltage; }
                set { voltage = value; }
            }

            public double Power
            {
                get { return Current * Voltage; }
            }

        }

    }

}
