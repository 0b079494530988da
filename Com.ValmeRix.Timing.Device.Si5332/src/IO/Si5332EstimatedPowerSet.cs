/*
 * Turns a set of Si5332 power estimates into side-by-side comparison reports: an assumptions
 * block, a per-supply breakout table in plain text and in HTML, and a scenario summary table. The
 * breakout tables walk the VDDO groups and outputs of the first estimate and, for each output,
 * look up the matching output in each compared estimate by VDDO index and user name, so all
 * estimates must share the same output layout. The text forms are built from two static helpers,
 * one for the row separator and one for the ten-column data row, both sized by frequency and
 * configuration widths measured first. Assumption values come from the shared design's power
 * assumptions and the first estimate's theta-JA.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Properties;
using Resources = Com.ValmeRix.Timing.Device.Si5332.Properties.Resources;
using System.IO;


namespace Com.ValmeRix.Timing.Device.Si5332.IO {
   public class Si5332EstimatedPowerSet : EstimatedPowerSet<Si5332EstimatedPower> {

      /// <summary>
      /// Hands the estimates straight to the base set, in the order given; the combo tables treat
      /// that order as column order.
      /// </summary>
      public Si5332EstimatedPowerSet(params Si5332EstimatedPower [] estimates) 
            : base(estimates) { }


      public override EstimatedPowerSetReportScheme Report_Scheme { get {return EstimatedPowerSetReportScheme.VddoVddVddxoOutputCurrentPower;} }

      /// <summary>
      /// Sets Include_Assumptions to true on the caller's options object before delegating, so
      /// combo HTML reports always carry the assumptions block whatever the caller asked for, and
      /// the caller's object stays changed afterwards.
      /// </summary>
      protected override string Html_Reports_Combo (EstimatedPower.HtmlReportOptions opts) {
         opts.Include_Assumptions = true;
         return base.Html_Reports_Combo(opts);
      }


      /// <summary>
      /// VDD and ambient temperature come from the design's assumptions, while theta-JA is read
      /// from the first estimate only; LINQ First throws InvalidOperationException when the set is
      /// empty.
      /// </summary>
      public override string Assumptions_Html() {
         StringWriter html = new StringWriter();
            
         html.WriteLine("Assumptions for Power Estimation:<br>");
         html.WriteLine("VDD: {0} V<br>", Design.Power_Est_Assumptions.VDD);
         html.WriteLine("Ambient Operating Temperature: {0} C<br>", Design.Power_Est_Assumptions.Ta);
         html.WriteLine("Theta-JA (with Adjacent Heat Source): {0}<br>", Estimates.First().Theta_JA_String(true));
         html.WriteLine("</table>");

         return html.ToString();
      }

      /// <summary>
      /// Same three assumptions as the HTML form, written as comma-trailed lines of plain text,
      /// with the theta-JA string requested using false instead of true.
      /// </summary>
      public override string Assumptions_Text() {
         StringWriter text = new StringWriter();

         text.WriteLine("VDD: {0} V, ", Design.Power_Est_Assumptions.VDD);
         text.WriteLine("Ambient Operating Temperature: {0} C, ", Design.Power_Est_Assumptions.Ta);
         text.WriteLine("Theta-JA: {0}", Estimates.First().Theta_JA_String(false));

         return text.ToString();
      }

      /// <summary>
      /// Column widths start at the header lengths, 16 for "Output Frequency" and 13 for "Output
      /// Config", and grow to the longest frequency or mode string among the first estimate's
      /// outputs; e.g. a 15-character mode string widens the config column to 15. Widths use the
      /// raw Output.Frequency, not the adjusted frequency printed later.
      /// </summary>
      protected override string Create_Combo_Text_VDD_Breakout_Table() {
         int min_width_freq = "Output Frequency".Length;
         int min_width_config = "Output Config".Length;
         foreach (var est in Estimates.First().VDD_Ouputs) {
            foreach (var out_est in est.Outputs) {
               min_width_freq = Math.Max(min_width_freq, out_est.Output.Frequency.ToFreqString().Length);
               min_width_config = Math.Max(min_width_config, out_est.Output.Format.Mode_String.Length);
            }
         }

         StringWriter text = new StringWriter();
         // Only the first two estimates are compared here, so the set must hold at least two; any
         // further estimates are left out of the text table.
         var est_1 = this.Estimates[0];
         var est_2 = this.Estimates[1];

         // Top border, a title row naming both scenarios' short labels, another border, then the
         // two header rows.
         text.Write(new_line(min_width_freq, min_width_config));
         text.Write(output_line("", "", "", "", 
            "Combo: " + this.Estimates[0].Label_Short + " ", 
            this.Estimates[1].Label_Short, "", "", "", ""
            , min_width_freq, min_width_config));
         text.Write(new_line(min_width_freq, min_width_config));
         text.Write(output_line("", Properties.Resources.Combo, "Output Frequency", "Output Config", "Voltage", "mA", "mW", "Voltage", "mA", "mW", min_width_freq, min_width_config));
         text.Write(output_line("",                             "",      "",            "",        "VDDA", "VDDA", "VDDA", "VDDA", "VDDA", "VDDA", min_width_freq, min_width_config));
         // The dash runs match the padded widths of the data columns below.
         text.Write(output_line("-".Repeat(0),
                                "-".Repeat(5),
                                "-".Repeat(min_width_freq),
                                "-".Repeat(min_width_config),
                                "-".Repeat(7),       // voltage
                                "-".Repeat(5),
                                "-".Repeat(5),
                                "-".Repeat(7),       // voltage
                                "-".Repeat(5),
                                "-".Repeat(5), min_width_freq, min_width_config));
         // Supply currents and powers are multiplied by 1000 for the mA and mW columns; e.g. a
         // current of 0.0125 prints as 12.50.
         text.Write(output_line("VDDA", "", "", "", string.Format("{0:0.0} V", est_1.VDD_A.Voltage), string.Format("{0:0.00}", est_1.VDD_A.Current * 1000), string.Format("{0:0.00}", est_1.VDD_A.Power * 1000), string.Format("{0:0.0} V", est_2.VDD_A.Voltage), string.Format("{0:0.00}", est_2.VDD_A.Current * 1000), string.Format("{0:0.00}", est_2.VDD_A.Power * 1000), min_width_freq, min_width_config));
         text.Write(output_line(Resources.Core,     "", "", "", string.Format("{0:0.0} V", est_1.VDD_Dig.Voltage), string.Format("{0:0.00}", est_1.VDD_Dig.Current * 1000), string.Format("{0:0.00}", est_1.VDD_Dig.Power * 1000), string.Format("{0:0.0} V", est_2.VDD_Dig.Voltage), string.Format("{0:0.00}", est_2.VDD_Dig.Current * 1000), string.Format("{0:0.00}", est_2.VDD_Dig.Power * 1000), min_width_freq, min_width_config));
         text.Write(output_line(Resources.Xtal,     "", "", "", string.Format("{0:0.0} V", est_1.VDD_Xtal.Voltage), string.Format("{0:0.00}", est_1.VDD_Xtal.Current * 1000), string.Format("{0:0.00}", est_1.VDD_Xtal.Power * 1000), string.Format("{0:0.0} V", est_2.VDD_Xtal.Voltage), string.Format("{0:0.00}", est_2.VDD_Xtal.Current * 1000), string.Format("{0:0.00}", est_2.VDD_Xtal.Power * 1000), min_width_freq, min_width_config));

         // Rows follow the first estimate's VDDO groups and outputs; the other estimates are
         // matched to them by index and name.
         foreach (var vdd_o_est in Estimates.First().VDD_Ouputs) {
            var vdd_o_est_1 = vdd_o_est;
            // A VDDO group with no outputs gets no label row at all.
            if (vdd_o_est_1.Outputs.Any()) {
               text.Write(output_line(string.Format("VDDO{0}", vdd_o_est_1.Index), "", "", "", "", "", "","", "", "", min_width_freq, min_width_config));
               foreach (var out_est in vdd_o_est_1.Outputs) {
                  var out_est_1 = out_est;
                  // LINQ First throws InvalidOperationException if an estimate lacks a VDDO with
                  // this index or an output with this user name, so both estimates must define the
                  // same outputs.
                  var out_est_2 = est_1.VDD_Ouputs.First(e => e.Index == vdd_o_est_1.Index).Outputs.First(e => e.Output.User_Name == out_est_1.Output.User_Name);
                  var out_est_3 = est_2.VDD_Ouputs.First(e => e.Index == vdd_o_est_1.Index).Outputs.First(e => e.Output.User_Name == out_est_1.Output.User_Name);
                  // Only the first estimate's mode is checked; when it is disabled the whole row
                  // shows the disabled marker and the second estimate's values are not printed.
                  if (out_est_2.Output.Mode == ClockConfigMode.Disabled) {
                     text.Write (output_line("", out_est_2.Output.User_Name, Resources.disabled, "", "", "", "", "", "", "", min_width_freq, min_width_config));
                  } else {
                     // With an FSel clock present and FSel enabled, the printed value is the
                     // output frequency divided by the FSel clock frequency; otherwise it is the
                     // output frequency itself.
                     var out_freq = out_est_2.Output.FSel_Clock != null && out_est_2.Output.Is_FSel_Enabled
                        ? out_est_2.Output.Frequency / out_est_2.Output.FSel_Clock.Frequency : out_est_2.Output.Frequency;
                     // Buffered outputs replace that value with the reference clock; in
                     // clock-buffer mode with INSEL enabled and a PLL input source, the value is
                     // the ratio of the first two entries returned for the INSEL references.
                     if (out_est_2.Output.Is_Buffered) {
                        if (out_est_2.Output.Design.Meta.Is_Clock_Buffer
                              && out_est_2.Output.Design.Meta.Is_InSel_Enabled
                              && out_est_2.Output.Input_Source == Si5332InputSource.PLL_Input) {
                           var refs = out_est_2.Output.Design.Meta.Get_Reference_Clocks_Freq_INSEL (out_est_2.Output);
                           out_freq = refs [0] / refs [1];
                        } else {
                           out_freq = out_est_2.Output.Design.Meta.Get_Reference_Clock_Freq(out_est_2.Output);
                        }
                     }
                     // Per-output power is voltage times current times 1000; e.g. 3.3 V at 0.012
                     // gives 12.00 mA and 39.60 mW.
                     text.Write(output_line("", out_est_2.Output.User_Name, out_freq.ToFreqString(), out_est_2.Output.Format.Mode_String, 
                        string.Format("{0:0.0} V", out_est_2.Voltage), string.Format("{0:0.00}", out_est_2.Current * 1000), string.Format("{0:0.00}", out_est_2.Voltage * out_est_2.Current * 1000), 
                        string.Format("{0:0.0} V", out_est_3.Voltage), string.Format("{0:0.00}", out_est_3.Current * 1000), string.Format("{0:0.00}", out_est_3.Voltage * out_est_3.Current * 1000), 
                        min_width_freq, min_width_config));
                  }
               }
            }
         }

         // Only the current and power columns get underlines, and the Total row beneath fills only
         // those columns for each estimate.
         text.Write(output_line("", "", "", "", "", "-".Repeat(5), "-".Repeat(5), "", "-".Repeat(5), "-".Repeat(5), min_width_freq, min_width_config));
         text.Write(output_line("", "", "", "", "Total", String.Format("{0:0.00}", est_1.Total_Current * 1000), string.Format("{0:0.00}", est_1.Total_Power * 1000), "", string.Format("{0:0.00}", est_2.Total_Current * 1000), string.Format("{0:0.00}", est_2.Total_Power * 1000), min_width_freq, min_width_config));

         return text.ToString();
      }

      /// <summary>
      /// Unlike the text table, this table spans every estimate in the set, giving each one a
      /// three-column group of voltage, mA and mW.
      /// </summary>
      protected override string Create_Combo_Html_VDD_Breakout_Table() {
         var html = new StringWriter();
         html.WriteLine("<table border=\"1\" cellspacing=\"0\"><tr><td rowspan=\"3\">Combo</td>");
         foreach (var est in this.Estimates) {
            html.WriteLine("<td colspan=\"3\" align=\"center\"><b>{0}</b></td>", est.Label_Short);
         }
         html.WriteLine("</tr><tr>");

         foreach (var est in this.Estimates) {
            html.Write("<td colspan=\"3\" align=\"center\"><b>VDDA</b></td>");
         }
         html.WriteLine("</tr>");

         html.WriteLine("<tr><td align=\"center\">VDDA</td>");
         foreach (var est in this.Estimates) {
            html.WriteLine("<td align=\"center\">{0:0.0} V</td><td align=\"center\">{1:0.00}</td><td align=\"center\">{2:0.00}</td>", est.VDD_A.Voltage, est.VDD_A.Current * 1000, est.VDD_A.Power * 1000);
         }
         html.WriteLine("</tr>");

         html.WriteLine("<tr><td align=\"center\">Core</td>");
         foreach (var est in this.Estimates) {
            html.WriteLine("<td align=\"center\">{0:0.0} V</td><td align=\"center\">{1:0.00}</td><td align=\"center\">{2:0.00}</td>", est.VDD_Dig.Voltage, est.VDD_Dig.Current * 1000, est.VDD_Dig.Power * 1000);
         }
         html.WriteLine("</tr>");

         html.WriteLine("<tr><td align=\"center\">Xtal</td>");
         foreach (var est in this.Estimates) {
            html.WriteLine("<td align=\"center\">{0:0.0} V</td><td align=\"center\">{1:0.00}</td><td align=\"center\">{2:0.00}</td>", est.VDD_Xtal.Voltage, est.VDD_Xtal.Current * 1000, est.VDD_Xtal.Power * 1000);
         }
         html.WriteLine("</tr>");

         // Per output, the inner loop writes one cell group per estimate into a single table row.
         // is_1st decides when the leading name cells are written, and the row is closed after the
         // last estimate, found by reference comparison with Last().
         foreach (var vdd_o_est in this.Estimates.First().VDD_Ouputs) {
            var vdd_o_est_1 = vdd_o_est;
            // Don't print VDDO and its columns if there are no active outputs
            if (vdd_o_est_1.Outputs.Any()) {
               html.WriteLine("<tr><td>VDDO{0}</td>", vdd_o_est_1.Index);

               bool is_1st = true;
               foreach (var out_est in vdd_o_est_1.Outputs) {
                  var out_est_1 = out_est;
                  foreach (var est in this.Estimates) {
                     // Same index-and-user-name lookup as the text table, with LINQ First throwing
                     // when an estimate has no match.
                     var est_out_est = est.VDD_Ouputs.First(e => e.Index == vdd_o_est_1.Index).Outputs.First(e => e.Output.User_Name == out_est_1.Output.User_Name);
                     // Disabled state is checked per estimate, so one estimate can show a dash
                     // cell while another shows values in the same row. The leading cell here is
                     // only the user name, whereas an enabled first estimate writes name,
                     // frequency and mode as three cells.
                     if (est_out_est.Output.Mode == ClockConfigMode.Disabled) {
                        if (is_1st) {
                           html.Write("<td>" + est_out_est.Output.User_Name + "</td>");
                           is_1st = false;
                        }
                        html.Write("<td align=\"center\">-</td>");
                        if (this.Estimates.Last() == est) {
                           html.Write("</tr>");
                           html.WriteLine();
                           is_1st = true;
                        }
                     } else {
                        // Same frequency choice as the text table: an FSel ratio, or a reference
                        // clock frequency for buffered outputs.
                        var out_freq = est_out_est.Output.FSel_Clock != null && est_out_est.Output.Is_FSel_Enabled
                           ? est_out_est.Output.Frequency / est_out_est.Output.FSel_Clock.Frequency : est_out_est.Output.Frequency;
                        if (est_out_est.Output.Is_Buffered) {
                           if (est_out_est.Output.Design.Meta.Is_Clock_Buffer
                                 && est_out_est.Output.Design.Meta.Is_InSel_Enabled
                                 && est_out_est.Output.Input_Source == Si5332InputSource.PLL_Input) {
                              var refs = est_out_est.Output.Design.Meta.Get_Reference_Clocks_Freq_INSEL (est_out_est.Output);
                              out_freq = refs [0] / refs [1];
                           } else {
                              out_freq = est_out_est.Output.Design.Meta.Get_Reference_Clock_Freq(est_out_est.Output);
                           }
                        }
                        if (is_1st) {
                           // The leading cells use Output.Name here, while the disabled branch and
                           // the lookups use User_Name.
                           html.Write ("<td>{0}</td><td>{1}</td><td>{2}</td>", est_out_est.Output.Name, out_freq.ToFreqString(), est_out_est.Output.Format.Mode_String );
                           is_1st = false;
                        }
                        html.Write("<td align=\"center\">{0:0.0} V</td><td align=\"center\">{1:0.00}</td><td align=\"center\">{2:0.00}</td>", est_out_est.Voltage, est_out_est.Current * 1000, est_out_est.Voltage * est_out_est.Current * 1000);
                        if (this.Estimates.Last() == est) {
                           html.Write("</tr>");
                           html.WriteLine();
                           is_1st = true;
                        }
                     }
                  }
               }
            }
         }

         // A blank cell goes before each estimate after the first, standing where that group's
         // voltage column would be; the first estimate's mA and mW follow the Total label
         // directly.
         html.WriteLine("<tr><td><b>Total</b></td>");
         bool is_first_est = true;
         foreach (var est in this.Estimates) {
            if (!is_first_est) {
               html.WriteLine("<td></td>");
            }
            is_first_est = false;
            html.WriteLine("<td align=\"center\"><b>{0:0.00}</b></td><td align=\"center\"><b>{1:0.00}</b></td>", est.Total_Current * 1000, est.Total_Power * 1000);
         }
         html.WriteLine("</tr>");

         html.WriteLine("</table>");
         return html.ToString();
      }


      /// <summary>
      /// Header columns are added only for the enabled Power_Helper flags, and each row checks the
      /// same flags in the same order, so row and header cell counts stay equal.
      /// </summary>
      protected override string Create_Combo_Text_Summary_Table() {
         var table = new TextTable();
         var header = new StringList(Resources.Scenario);
         if (this.Design.Power_Helper.On_Chip_Power) {
            header.Add(Resources.On_Chip__Clock_Generator_);
         }
         if (this.Design.Power_Helper.Total_Power) {
            header.Add(Resources.Total_Clock_Generator);
         }
         if (this.Design.Power_Helper.Tj) {
            // The temperature flag adds two header entries, and each row below adds the matching
            // ambient and junction temperature cells.
            header.Add(Resources.Die_Temperature, Resources.Degree_C);
         }
         table.Add_Header(header);
            
         foreach (var rsp in this.Estimates) {
            var text = new StringList();
            
            text.Add(rsp.Label_Long);
            
            if (this.Design.Power_Helper.On_Chip_Power) {
               // Powers are passed to EstimatedPower.Watt with 3 as the second argument.
               text.Add (EstimatedPower.Watt(rsp.On_Chip_Power, 3));
            }
            if (this.Design.Power_Helper.Total_Power) {
               text.Add (EstimatedPower.Watt(rsp.Total_Power, 3));
            }
            if (this.Design.Power_Helper.Tj) {
               text.Add(String.Format("{0:0.0}", rsp.Ta)); 
               text.Add(String.Format("{0:0.0}", rsp.Tjunction)); 
            }
            
            table.Add(text);
         }
         return table.ToString(TextTable.OutputFormat.Text);
      }


      /// <summary>
      /// Builds one ten-cell text row: the combo cell is padded on the right to 8, so it is
      /// left-aligned, and every other cell is padded on the left, so it is right-aligned. PadLeft
      /// and PadRight never truncate, so a longer value widens its own row only.
      /// </summary>
      private static string output_line(string combo, string output, string output_frequency, string output_configuration, string vdd_vdde_vdda_voltage, string vdd_vdde_vdda_current, string vdd_vdde_vdda_power, string xo_vco_vddxo_voltage, string xo_vco_vddxo_current, string xo_vco_vddxo_power, int min_freq_width, int min_config_width) {
         return string.Format("| {0} | {1} | {2} | {3} | {4} | {5} | {6} | {7} | {8} | {9} |\n", 
            combo.PadRight(8), output.PadLeft(5), 
            output_frequency.PadLeft(min_freq_width), output_configuration.PadLeft(min_config_width), vdd_vdde_vdda_voltage.PadLeft(7), 
            vdd_vdde_vdda_current.PadLeft(5), vdd_vdde_vdda_power.PadLeft(5), xo_vco_vddxo_voltage.PadLeft(7), 
            xo_vco_vddxo_current.PadLeft(5), xo_vco_vddxo_power.PadLeft(5));
      }

      /// <summary>
      /// The first four segments are empty strings padded with spaces to the combo, output,
      /// frequency and config widths, and the last two are 21-dash runs covering each estimate's
      /// voltage, current and power cells.
      /// </summary>
      private static string new_line(int min_freq_width, int min_config_width) {
         return string.Format("+-{0}-+-{1}-+-{2}-+-{3}-+-{4}-+-{5}-+\n",
            "".PadRight(8), 
            "".PadLeft(5),
            "".PadLeft(min_freq_width),
            "".PadLeft(min_config_width),
            "-".Repeat(21),
            "-".Repeat(21));
      }

   }
}
