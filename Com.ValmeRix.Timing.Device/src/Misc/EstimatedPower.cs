/*
 * Holds one power and thermal estimate for a clock device design and renders it as a text report,
 * an HTML report and design-check warnings. Callers or subclasses fill in supply voltages and
 * currents, per-output estimates, total power and junction temperature, and the per-supply and
 * per-output power values are derived from those. Temp_Status compares the junction temperature
 * with the limits in the design's power helper, and its result drives the colors, error and
 * warning lines, footnotes and check results. ToHtmlReport runs the core report and then the
 * table, and Style_Html wraps the result. ToTextReport joins the assumptions, the summary line,
 * the padded table and the footnotes. Subclasses plug in through the virtual hooks for
 * assumptions, extra footnotes and revision text.
 */
using MacroStrSB = Com.ValmeRix.Timing.Device.Misc.ManagedStringBuilder;
using OutputMode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using FlexCel.Core;

namespace Com.ValmeRix.Timing.Device.Misc
{
  public abstract class EstimatedPower
  {
    #region Constructor
    /// <summary>
    /// Ta, Theta_JA and Tjunction start as NaN and Airflow starts as NotApplicable until a caller
    /// or subclass sets real values.
    /// </summary>
    public EstimatedPower(ISingleDeviceDesignWithPlan design)
    {
      Design = design;

      Ta = Double.NaN;
      Theta_JA = Double.NaN;
      Tjunction = Double.NaN;

      Airflow = EstimatedPowerAirflow.NotApplicable;
    }
    #endregion

    #region Temperature
    public virtual EstimatedTemperatureStatus Temp_Status
    {
      get
      {
        // When the design turns Tj checks off, every estimate counts as OK, so no errors, warnings
        // or check results come from temperature.
        if(!Design.Power_Helper.Apply_Tj_Checks)
          return EstimatedTemperatureStatus.OK;

        double tj = Tjunction.FL();
        // The hard limit is tested before the warning limit, so a temperature above both reports
        // OverMaxTemp. For example, with Max_Tj 125 and Max_Tj_Warn 115, a Tj of 120 gives
        // CloseToMaxTemp and a Tj of 130 gives OverMaxTemp.
        if(tj > Design.Power_Helper.Max_Tj) return EstimatedTemperatureStatus.OverMaxTemp;
        if(tj > Design.Power_Helper.Max_Tj_Warn) return EstimatedTemperatureStatus.CloseToMaxTemp;
        return EstimatedTemperatureStatus.OK;
      }
    }

    public bool Has_Temp_Error => Temp_Status == EstimatedTemperatureStatus.OverMaxTemp;

    public bool Has_Temp_Warning => Temp_Status == EstimatedTemperatureStatus.CloseToMaxTemp;
    #endregion

    #region VDD   
    public double VDD { get; set; }

    public double IDD_VDD { get; set; }

    public double Power_VDD => IDD_VDD * VDD;
    #endregion

    #region VDDA
    public double VDDA { get; set; }

    public double IDD_VDDA { get; set; }

    public double Power_VDDA => VDDA * IDD_VDDA;
    #endregion

    #region VDDO
    public double VDDO { get; set; }

    /// <summary>
    /// The total output-supply current is the sum over all per-output estimates, so Outputs must be
    /// set before this or Total_Current is read.
    /// </summary>
    public double IDDO => Outputs.Sum(x => x.IDDO);

    public OutputClockEstimate[] Outputs { get; set; }
    #endregion

    #region Total
    /// <summary>
    /// Total_Power is set independently and is not derived from this sum.
    /// </summary>
    public virtual double Total_Current => IDD_VDD + IDD_VDDA + IDDO;

    public double Total_Power { get; set; }
    #endregion

    #region Internal power
    public double On_Chip_Power { get; set; }
    #endregion

    /// <summary>Receptor for extra string that explains the estimated power results, such
    /// as "Estimated Power Comsumption Using 2 Meters/Second Airflow".  Normally it's empty.</summary>
    public string Label_Long = "";

    /// <summary>Receptor for extra string that explains the estimated power results.
    /// Normally it's empty.</summary>
    public string Label_Short = "";

    /// <summary>Receptor for small string that is appended to the temperature explanation,
    /// for example you can fill it in with "Estimate for scenario 1".</summary>
    public string Label_Condition = "";

    #region Thermal
    public double Ta;

    public double Theta_JA { get; set; }

    /// <summary>
    /// Adds a description of where the value came from: the mode text for the per-package modes, a
    /// fixed custom note for Custom, and an exception for any other mode.
    /// </summary>
    public virtual string Theta_JA_String(bool html)
    {
      string res = Theta_JA.ToString(Culture.InvariantCulture.Formats.SingleDec_1) + " " + Degree_Symbol(html) + TimingUtils.Degree_Celcius;
      switch(Design.Power_Est_Assumptions.ThetaJA_Mode)
      {
        case ThetaJAMode.PerPackage:
        case ThetaJAMode.PerPackage_ByAirflow:
          res += Design.Power_Est_Assumptions.ThetaJA_Mode_String;
          break;
        case ThetaJAMode.Custom:
          res += " (custom value)";
          break;
        default:
          throw new NotSupportedException();
      }
      res += ".";
      return res;
    }

    public EstimatedPowerAirflow Airflow { get; set; }

    public string Airflow_String => Airflow_To_String(Airflow);

    public double Tjunction { get; set; }
    #endregion

    #region Index for sorting
    /// <summary>
    /// Only this assembly can set it.
    /// </summary>
    public int Index { get; internal set; }
    #endregion

    #region Conclusion
    /// <summary>
    /// Any airflow value not listed here throws rather than returning empty text.
    /// </summary>
    public static string Airflow_To_String(EstimatedPowerAirflow airflow)
    {
      switch(airflow)
      {
        case EstimatedPowerAirflow.NotApplicable: return "N/A";
        case EstimatedPowerAirflow.None: return "0 meter/second";
        case EstimatedPowerAirflow.OneMeterPerSecond: return "1 meter/second";
        case EstimatedPowerAirflow.TwoMetersPerSecond: return "2 meters/second";
        default: throw new Exception("Airflow value not recognized");
      }
    }

    /// <summary>
    /// Each part appears only when the design's power helper enables it, and the parts are joined
    /// with two spaces.
    /// </summary>
    public override string ToString()
    {
      var sb = new StringsVB();
      if(Design.Power_Helper.Total_Power)
        sb.WA("Total power ({0})", Watt(Total_Power, 3));
      if(Design.Power_Helper.On_Chip_Power)
        sb.WA("On-chip power ({0})", Watt(On_Chip_Power, 3));
      if(Design.Power_Helper.Tj)
        sb.WA("Tj ({0})", Celcius(Tjunction));
      return sb.LA("  ");
    }

    public virtual string ToCompactString()
    {
      var sb = new StringsVB();
      if(Design.Power_Helper.Total_Power)
        sb.WA("P = {0}", Watt(Total_Power, 3));
      if(Design.Power_Helper.Tj)
        sb.WA("Tj ({0})", Celcius(Tjunction));
      return sb.LA("  ");
    }
    #endregion

    #region Explanation strings
    /// <summary>
    /// Returns an empty string when the status is OK. For both non-OK statuses it builds a message
    /// about the maximum Tj and appends Label_Condition on a new line when that label is not blank.
    /// </summary>
    public virtual string Temp_Status_Explain(bool html)
    {
      if(Temp_Status == EstimatedTemperatureStatus.OK) return "";
      if(Temp_Status == EstimatedTemperatureStatus.OverMaxTemp || Temp_Status == EstimatedTemperatureStatus.CloseToMaxTemp)
      {
        string over_under = (Temp_Status == EstimatedTemperatureStatus.OverMaxTemp ? "over" : "under");
        string res = $"The part temperature at maximum power consumption ({over_under} {Design.Power_Helper.Max_Tj}{Degree_Symbol(html)}) " +
             "is too high. Additional power supply voltage derating is recommended.";
        if(!String.IsNullOrWhiteSpace(Label_Condition)) res = res + "\r\n" + Label_Condition;
        return res;
      }

      throw new Exception("Unexpected Temp_Status value");
    }
    #endregion

    #region HTML report
    public string ToHtmlReport()
    {
      return ToHtmlReport(new HtmlReportOptions());
    }

    /// <summary>Wraps the HTML in a table that indicates the font family and size</summary>
    public static string Style_Html(HtmlReportOptions opts, string html)
    {
      var sb = new MacroStrSB();
      sb.AppendLine("<table style=\"font-family: {0}; font-size: {1};\">", opts.Font_Family, opts.Font_Size);
      sb.AppendLine(html);
      sb.AppendLine("</table>");
      return sb.ToString();
    }

    public virtual string ToHtmlReport(HtmlReportOptions opts)
    {
      var core = Create_Core_Html_Report(opts);
      return Style_Html(opts, core);
    }

    public virtual string ToTextReport()
    {
      var sb = new MacroStrSB();
      sb.Append(Assumptions_Text());
      sb.AppendLine(ToString());
      sb.AppendLine();
      sb.Append(Create_Text_Report_Table());
      sb.AppendLine();
      sb.AppendLine(Footnote(FootnoteFormat.TextBullets));
      return sb.ToString();
    }

    /// <summary>
    /// Builds the default bullet list, which includes any subclass extras, and then formats it.
    /// </summary>
    public string Footnote(FootnoteFormat format)
    {
      var bullets = Footnotes(format);
      return Footnote(format, bullets);
    }

    public string Footnote(FootnoteFormat format, IEnumerable<string> bullets)
    {
      // Only TextBullets and HTMLBullets are handled here, so the other FootnoteFormat members
      // reach the exception.
      switch(format)
      {
        case FootnoteFormat.TextBullets:
          return "Notes:" + Environment.NewLine + Environment.NewLine +
            "-".LA(Environment.NewLine, "", bullets);
        case FootnoteFormat.HTMLBullets:
          return "Notes: <ul><li>" + bullets.LA("</li><li>") + "</li></ul>";
      }
      throw new Exception("Format not recognized");
    }

    public virtual StringsVB Footnotes(FootnoteFormat format)
    {
      string Ta_assumption = "Maximum temperature assumed in design";
      // The Max_Tj figure and the revision text are added only when Tj checks are on.
      if(Design.Power_Helper.Apply_Tj_Checks)
        Ta_assumption = Ta_assumption + " is " + Design.Power_Helper.Max_Tj.ToString() + " " + Degree_Symbol(format)
          + " " + Revision_Extra() + ".";
      var sb = new StringsVB(
        Ta_assumption,
        "Estimate based on typical configuration.",
        "\" N\" indicates that the clock output is turned off in application note configuration.");
      if(Design.Power_Helper.Supports_ThetaJA_Custom)
        sb.Add("Output Driver Power was measured at sina maximum frequency and drive strength.");

      // A non-OK status adds an empty entry before the I/O pad note.
      if(Temp_Status != EstimatedTemperatureStatus.OK)
      {
        sb.Add("");
        sb.Add("This does not include the power that is dissipated in I/O pads.");
      }
      // Subclass footnotes from Extra_Footnotes always come after the base notes.
      sb.AA(Extra_Footnotes(format));
      return sb;
    }
    #endregion

    #region String Formatters
    public static string Watt(double? power, int num_dec_when_1watt_or_higher = 3)
    {
      // A null value fails the lifted comparison and takes the zero-argument path, as do values
      // below 1. Values of 1 or more use the caller's count.
      if(power >= 1) return power.Dbl_Str(num_dec_when_1watt_or_higher);
      return power.Dbl_Str(0);
    }

    public static string Celcius(double? temp, bool html = false)
    {
      // A null temperature gives the placeholder string instead of a number.
      if(!temp.HasValue) return CMisc.EM_String;
      return temp.Value.ToString(Culture.InvariantCulture.Formats.SingleDec_1) + " " + Degree_Symbol(html);
    }

    public static string Volt(double? volt)
    {
      if(volt >= 1) return volt.Volt_Str(1);
      return volt.Volt_Str(0);
    }

    public static string Amp(double? amp)
    {
      return amp.Amp_Str(1);
    }

    public static string Degree_Symbol(bool html)
    {
      return html ? "&deg;" : "\u00b0";
    }

    public static string Degree_Symbol(FootnoteFormat format)
    {
      // Only HTMLBullets gives the HTML entity; every other format gives the plain degree
      // character.
      return Degree_Symbol(format == FootnoteFormat.HTMLBullets);
    }

    public virtual DesignCheckResult Check(string assumptions)
    {
      DesignCheckResult res = new DesignCheckResult();
      // With Tj checks off the result is empty. Otherwise up to two warnings can be added, one for
      // Ta and one for Tj.
      if(!Design.Power_Helper.Apply_Tj_Checks) return res;

      if(Ta > Design.Power_Helper.Max_Ta)
        res.Add_Warning(PlanCalc.NotApplicable, "Assumed Ta is higher than the design may have been tested for ("
          + Celcius(Design.Power_Helper.Max_Ta) + ").");

      if(Temp_Status != EstimatedTemperatureStatus.OK)
        res.Add_Warning(PlanCalc.NotApplicable, Temp_Status_Explain(false)).Footnote
          = $"Reduce the potential maximum power consumption of the part using callouts in [{assumptions}] below.";

      return res;
    }
    #endregion

    public static string Warn_Html_Color;

    public static string Error_Html_Color;

    #region Estimation Assumptions
    public virtual string Assumptions_Text()
    {
      return "";
    }

    public virtual string Assumptions_Html()
    {
      return "";
    }
    #endregion

    #region Formatting

    public virtual string Format_Ta_Html()
    {
      var res = Celcius(Ta, true);
      // Red marks an ambient temperature above the design's Max_Ta, which is the same test Check
      // uses for its warning.
      if(Ta > Design.Power_Helper.Max_Ta)
        res = "<font color=\"red\">" + res + "</font>";
      return res;
    }

    public virtual string Format_Tj_Html()
    {
      var res = Celcius(Tjunction, true);
      // Uses the same red and blue colors as the ERROR and WARNING lines in the core HTML report.
      if(Temp_Status == EstimatedTemperatureStatus.OverMaxTemp)
        res = "<font color=\"red\">" + res + "</font>";
      if(Temp_Status == EstimatedTemperatureStatus.CloseToMaxTemp)
        res = "<font color=\"blue\">" + res + "</font>";
      return res;
    }
    #endregion

    #region Current
    /// <summary>Returns current based on regulator name</summary>
    public double Current(string regulator)
    {
      // These two names are matched with case-sensitive string comparison, but the VDDO pattern
      // below ignores case.
      switch(regulator)
      {
        case "VDD": return IDD_VDD;
        case "VDDA": return IDD_VDDA;
      }

      var match = Regex.Match(regulator, @"^VDDO(\d+)$", RegexOptions.IgnoreCase);
      if(match.Success)
      {
        // For example, "vddo2" gives index 2 and sums the IDDO of every estimate whose output uses
        // supply 2. No matching output gives NaN. A digit run too long for int makes int.Parse
        // throw.
        int index = int.Parse(match.Result("$1"));
        var outputs_estimates = Outputs.Where(x => x.Output.Supply_Index == index);
        if(!outputs_estimates.Any()) return Double.NaN;
        return outputs_estimates.Sum(x => x.IDDO);
      }

      return Double.NaN;
    }
    #endregion

    #region Protected overridables
    protected virtual StringsVB Extra_Footnotes(FootnoteFormat format)
    {
      return new StringsVB();
    }
    #endregion

    #region Private helpers
    protected virtual string Create_Text_Report_Table()
    {
      var sb = new MacroStrSB();
      // The column widths are fields shared with Add_Text_Line, so they must be computed from the
      // headers and every output before any line is written.
      Max_Freq = "Frequency".Length;
      Max_Format = "Format".Length;
      foreach(var output in Design.Config.Outputs)
      {
        Max_Freq = Math.Max(Max_Freq, output.Frequency.ToFreqString().Length);
        Max_Format = Math.Max(Max_Format, output.Format.Mode_String.Length);
      }

      Add_Text_Line(sb, "", "Frequency", "Format", "VDD", "IDD", "P");

      // Dash rows match the padded column widths, and the voltage, current and power columns are
      // fixed at 8 characters.
      Add_Text_Line(sb, "-".Repeat(0), "-".Repeat(Max_Freq), "-".Repeat(Max_Format), "-".Repeat(8), "-".Repeat(8), "-".Repeat(8));

      Add_Text_Line(sb, "VDD", null, "", VDD, IDD_VDD, Power_VDD);
      Add_Text_Line(sb, "VDDA", null, "", VDDA, IDD_VDDA, Power_VDDA);
      foreach(var output in Design.Config.Outputs)
      {
        string name = "VDDO" + output.Suffix;
        // A disabled output shows "N" in the frequency column, which matches the footnote about
        // turned-off outputs.
        if(output.Mode == OutputMode.Disabled)
        {
          string on_off = "N";
          Add_Text_Line(sb, name, on_off, "", "", "", "");
        }
        else //if OutputMode.Enabled
        {
          // Outputs is indexed by each output's Index, so it must have an entry at every enabled
          // output's index.
          var est = Outputs[output.Index];
          Add_Text_Line(sb, name, output.Frequency, output.Format.Mode_String, est.Voltage, est.IDDO, est.Power);
        }
      }

      Add_Text_Line(sb, "", "", "", "", "-".Repeat(8), "-".Repeat(8));
      Add_Text_Line(sb, "", "", "", "1.8", Amp(Total_Current), Watt(Total_Power));

      return sb.ToString();
    }

    private void Add_Text_Line(MacroStrSB sb, string name, RationalFraction freq, string format, double? volt, double? idd, double? pwr)
    {
      // Rows with no frequency, such as the supply rows, get an empty cell.
      string f = freq != null ? freq.ToFreqString() : "";
      Add_Text_Line(sb, name, f, format, Volt(volt), Amp(idd), Watt(pwr));
    }

    private void Add_Text_Line(MacroStrSB sb, string name, string freq, string format, string volt, string idd, string pwr)
    {
      // The name is padded to 6 characters, and the frequency and number columns are
      // right-aligned.
      sb.AppendLine("{0} {1} {2} {3} {4} {5}", name.PadRight(6), freq.PadLeft(Max_Freq), format.PadRight(Max_Format), volt.PadLeft(8), idd.PadLeft(8), pwr.PadLeft(8));
    }

    protected virtual string Create_Core_Html_Report(HtmlReportOptions opts)
    {
      var sb = new MacroStrSB();
      if(opts.Include_Assumptions)
        sb.Append(Assumptions_Html());

      var overall = new StringsVB();
      if(Design.Power_Helper.Total_Power)
        overall.WA("Total power ({0})", Watt(Total_Power, 3));
      if(Design.Power_Helper.On_Chip_Power)
        overall.WA("On-chip power ({0})", Watt(On_Chip_Power, 3));
      if(Design.Power_Helper.Tj)
        overall.WA("Tj ({0})", Tjunction);
      sb.AppendLine("<br>{0}", overall.LA("  "));

      // Temp_Status has a single value, so at most one of the ERROR and WARNING lines appears.
      if(Has_Temp_Error)
        sb.AppendLine("<br><b><font color=\"{0}\">ERROR:</font></b> {1}", "red", Temp_Status_Explain(true));

      if(Has_Temp_Warning)
        sb.AppendLine("<br><b><font color=\"{0}\">WARNING:</font></b> {1}", "blue", Temp_Status_Explain(true));

      sb.Append(Create_HTML_Report_Table());
      if(opts.Include_Footnote) sb.AppendLine(Footnote(FootnoteFormat.HTMLBullets));
      return sb.ToString();
    }

    protected virtual string Create_HTML_Report_Table()
    {
      var sb = new MacroStrSB();
      sb.AppendLine("<br>" +
            "<TABLE border=\"1\" style=\"cellspacing:0; border-collapse:collapse; width:100%\">" +
            "<TR>" +
                "<TH>Regulator</TH>" +
                "<TH>Frequency</TH>" +
                "<TH>Format</TH>" +
                "<TH>Voltage</TH>" +
                "<TH>Current</TH>" +
                "<TH>Power</TH>" +
          "</TR>");
      sb.AppendLine(@"<TR><TD>VDD</TD><TD colspan=""2""></TD><TD>{0}</TD><TD>{1}</TD><TD>{2} </TD></TR>", Volt(VDD), Amp(IDD_VDD), Watt(Power_VDD));
      sb.AppendLine(@"<TR><TD>VDDA</TD><TD colspan=""2""></TD><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD></TR>", Volt(VDDA), Amp(IDD_VDDA), Watt(Power_VDDA));

      foreach(var output in Design.Config.Outputs)
      {
        var reg = "VDDO" + output.Suffix;
        if(output.Mode == OutputMode.Disabled)
        {
          sb.AppendLine(@"<TR><TD>{0}</TD><TD align=""center"">N</TD><TD></TD><TD></TD><TD></TD><TD></TD></TR>", reg);
        }
        else //if OutputMode.Enabled
        {
          // Same indexing rule as the text table: Outputs must have an entry at each enabled
          // output's Index.
          var est = Outputs[output.Index];
          sb.AppendLine(@"<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD>{4}</TD><TD>{5}</TD></TR>", reg, output.Frequency.ToFreqString(RationalFraction.FormatMode.FullDenomSeparator),
            output.Format.Mode_String_Short, Volt(est.Voltage), Amp(est.IDDO), Watt(est.Power));
        }
      }

      sb.AppendLine(@"<TR><TD></TD><TD colspan=""2""></TD><TD colspan=""2""><b>Total:</b></TD><TD><b>{0} / {1}</b></TD></TR>", Amp(Total_Current), Watt(Total_Power));

      sb.AppendLine("</TABLE>");
      return sb.ToString();
    }

    protected virtual string Revision_Extra()
    {
      return " for Si50" + Design.Part_ID + " REV " + Design.Device_Revision_For_Write + ".";
    }
    #endregion

    #region Output Used
    public class OutputClockEstimate
    {
      public IDesignClockOutputConfig Output { get; set; }

      public double Voltage { get; set; }

      public double IDDO { get; set; }

      /// <summary>
      /// Derived on every read from the current Voltage and IDDO.
      /// </summary>
      public double Power { get { return Voltage * IDDO; } }

      public override string ToString()
      {
        // Output must be set before this is called, because its name is read.
        return "{0}:  IDDO = {1},  V = {2},  P = {3}".AFormat(Output.Name, CMisc.Amp_Str(IDDO), CMisc.Volt_Str(Voltage), CMisc.Dbl_Str(Power));
      }
    }
    #endregion

    public readonly ISingleDeviceDesignWithPlan Design;

    #region Options for HTML Report
    public class HtmlReportOptions
    {
      public string Font_Family = "<default>";
      public string Font_Size = "<default>";

      /// <summary>
      /// Both report sections are included by default.
      /// </summary>
      public bool Include_Assumptions = true;
      public bool Include_Footnote = true;
    }
    #endregion

    #region Report Enums
    public enum FootnoteFormat
    {
      TextBullets,
      HTMLBullets,
      // Members that callers name, with values of their own.
      Full,
      Multi_Line

    }

    public enum ReportFormat
    {
      Text,
      HTML
    }
    #endregion

    /// <summary>
    /// These hold the column widths computed by Create_Text_Report_Table for use by Add_Text_Line.
    /// </summary>
    protected int Max_Freq;
    protected int Max_Format;
  }
}
