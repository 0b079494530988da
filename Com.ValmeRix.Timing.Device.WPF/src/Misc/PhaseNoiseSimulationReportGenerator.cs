/*
 * Turns a phase noise simulation result into a PDF report. Create renders the chart to a PNG in a
 * fresh temporary directory. Next to it, it writes an index.html holding the title, the summary
 * tables, the input and output headings, the image, the report notes and a detailed text dump of
 * the design. Create_PDF then converts that HTML file with HiQPdf and adds a logo header and a
 * generator/time footer. The HTML and the header refer to files inside the temporary directory, so
 * the conversion must finish before the finally block deletes that directory.
 */
namespace Com.ValmeRix.Timing.Device.WPF.Misc {
  using Com.ValmeRix.Timing.Device.API;
  using Com.ValmeRix.Timing.Device.Data;
  using Com.ValmeRix.Timing.Device.Misc;
  using Com.ValmeRix.Timing.Device.WPF.Windows.Internal;
  using Com.ValmeRix.Timing.Device.WPF.Windows.Tools;
  using Com.ValmeRix.Timing.Misc;
  using HiQPdf;
  using Latino;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.IO;
  using Ex = System.Exception;
  using ExtraSharpResources = A.Resources;

  public class PhaseNoiseSimulationReportGenerator {
    public PhaseNoiseSimulationReportGenerator() {
    }

    /// <summary>
    /// Cleanup of the temporary directory runs even when rendering or conversion throws. Those
    /// exceptions still reach the caller, while errors from the deletion itself are swallowed.
    /// </summary>
    public static void Create(PhaseNoiseSimulator.Result result, string pdf_filename) {
      var design = result.Design;
      var control = new PhaseNoiseChartControl();
      control.Update_Data(result, show_input_in_if_avail: true);
      string tmpdir = FilesystemUtils.Get_Temporary_Directory();
      try {
        // The img tag uses this bare name, which resolves against index.html because the converter
        // loads the HTML from its file path.
        string png_filename = "phase_noise.png";
        // 7.5 x 6 inches at 300 dpi gives 2250 x 1800 pixels.
        control.Render_To_PNG(7.5, 6, 300, tmpdir + Path.DirectorySeparatorChar + png_filename); // 7.5 x 6 inches, 300 dpi
        string html_filename = tmpdir + Path.DirectorySeparatorChar + "index.html";
        var sb = new StrBuilder();
        sb.AppendLine("<!DOCTYPE html>");
        sb.AppendLine("<html> <head> <meta charset=\"UTF-8\">");
        sb.AppendLine("<title>{0} - Phase Noise Simulation</title>",
          string.IsNullOrEmpty(design.Filename) ? "Design" : design.Filename);
        // The 7.8in body width fits the printable width of a Letter page with 0.25in margins: 8.5
        // - 2 x 0.25 = 8.0in.
        sb.AppendLine("</head> <body style=\"width: 7.8in;\"> <h1 style=\"text-align: center;\">{0}</h1> <h2 style=\"text-align: center;\">Phase Noise Simulation (Device Revision: {1})</h2>",
          design.Part_Name, design.Device_Revision_For_Write);
        // Extra rows for BeforeInput go above the input heading; rows for AfterOutput follow the
        // output heading.
        Generate_Summary_Table(result.Simulator, sb, PhaseNoiseSimulator.ReportSummaryTablePosition.BeforeInput);
        if (result.Uses_Input)
          sb.AppendLine("<h3 style=\"text-align: center;\">Input: {0} at {1}</h3>", result.Config.Input.Name, result.Simulator.Format_Input_Frequency(result.Config.Input));
        // The input phase noise heading appears only when the simulator says this output needs
        // input phase noise data. File mode shows the CSV filename. HighSpeedIODefaults shows the
        // SerDes defaults, and every other mode shows the CMOS defaults.
        if (result.Simulator.Requires_Input_Phase_Noise_CSV(result.Config.Output)) {
          if (result.Config.Input_PN_Mode == PhaseNoiseSimulator.InputPNMode.File) {
            sb.AppendLine("<h3 style=\"text-align: center;\">Input Phase Noise: <span style=\"font-family: 'Courier new', Courier, monospace;\">{0}</span></h3>", result.Config.Input_PN_CSV_Filename);
          } else {
            string what = result.Config.Input_PN_Mode == PhaseNoiseSimulator.InputPNMode.HighSpeedIODefaults ?
                "high-speed SerDes I/O" : "low-speed CMOS I/O";
            sb.AppendLine("<h3 style=\"text-align: center;\">Input Phase Noise: {0} Additive Phase Noise Defaults</h3>", what);
          }
        }
        sb.AppendLine("<h3 style=\"text-align: center;\">Output: {0} at {1}</h3>", result.Config.Output.Name, result.Simulator.Format_Output_Frequency(result.Config.Output));
        Generate_Summary_Table(result.Simulator, sb, PhaseNoiseSimulator.ReportSummaryTablePosition.AfterOutput);
        sb.AppendLine("<div style=\"margin-top: 20px;\">");
        sb.AppendLine("<p>");
        sb.AppendLine("<img src=\"{0}\" alt=\"Phase Noise\" style=\"margin-left: auto; margin-right: auto;\">",
          png_filename);
        // Only notes aimed at the report are kept, and they all go into one italic paragraph
        // separated by line breaks.
        var notes = result.Notes.Filter(PhaseNoiseSimulator.NoteTarget.Report).Select(n => n.Text);
        if (notes.Any()) {
          sb.AppendLine("<p style=\"margin-top: 20px; font-style: italic;\">");
          sb.AppendLine(string.Join("<br/>", notes) + "</p>");
        }
        sb.AppendLine("</div>");

        // The design dump leaves out settings, the summary and the filename, but includes
        // customer-confidential details.
        var dto = new DesignTextReportOpts() {
          Include_Settings = false,
          Include_Customer_Confidential_Details = true,
          Report_Mode = DesignTextReportOpts.ReportMode.DesignFile,
          Show_Filename = false,
          Report_Use = DesignTextReportOpts.ReportUse.Submit_to_Tech_Support,
          Target = Device.IO.DeviceTarget.EVB_or_LITE,
          Limit_Config_To_Plan_Related = false,
          Include_Summary = false,
        };

        // The pre block has a fixed height of 6in.
        sb.AppendLine("<pre style=\"text-align: left; height: 6in;\">");
        sb.AppendLine(design.ToDetailedString(dto));
        sb.AppendLine("</pre>");
        sb.AppendLine("</div> </body> </html>");
        File.WriteAllText(html_filename, sb.ToString());

        // Creating the PDF with HiQPdf:
        Create_PDF(design, /*from*/html_filename, /*to*/pdf_filename);
      } finally {
        try {
          // The delete is recursive, so it also removes the PNG, the HTML and the logo written by
          // Create_PDF.
          Directory.Delete(tmpdir, true);
        } catch {
        }
      }

    } // Create()

    /// <summary>
    /// Page layout is Letter with 0.25in (18 point) margins, plus a header and a footer of 0.5in
    /// (36 points) each.
    /// </summary>
    private static void Create_PDF(ISingleDeviceDesignWithPlan design, string html_filename, string pdf_filename) {
      // Adapted from HiQPdf C# sample code.

      // create the HTML to PDF converter.
      HtmlToPdf htmlToPdfConverter = new HiQPdf.HtmlToPdf();

      // set serial number
      htmlToPdfConverter.SerialNumber = "YOUR-HIQPDF-SERIAL-NUMBER";

      // starts the conversion on page load completes event
      htmlToPdfConverter.TriggerMode = ConversionTriggerMode.Auto;

      // set the media type
      htmlToPdfConverter.MediaType = "screen";

      // set whether to compress the pdf document
      htmlToPdfConverter.Document.Compress = true;

      // render HTML images with transparency
      htmlToPdfConverter.Document.RenderImagesWithTransparency = true;

      // optionally set images compression for smaller pdf files size or better quality (default value is 0.7)
      htmlToPdfConverter.Document.ImagesCompression = 3;

      // set a predefined page size like PdfPageSize.A4, PdfPageSize.Letter, etc.
      htmlToPdfConverter.Document.PageSize = PdfPageSize.Letter;

      // set the margins
      htmlToPdfConverter.Document.Margins = new PdfMargins(_Inches(0.25f));

      // Copy the company logo from resources to disk, because HiQPdf seems to be unable to load a resource.
      string logo_filename = Path.GetDirectoryName(html_filename) + "\\company_logo_black_small.png";
      // The logo is written into the same temporary directory as the HTML, so the cleanup in
      // Create removes it.
      ExtraSharpResources.bradefen_logo_black_small.Save(logo_filename);

      // enable header
      htmlToPdfConverter.Document.Header.Enabled = true;

      htmlToPdfConverter.Document.Header.Height = _Inches(0.5f);

      string header_html = @"<div style=""display:flex;"">
<div style=""flex:1;text-align:left;"">
  <!-- We should really use the Data:-URI, but the PDF generation fails when it is used. Copying from resource to file was our solution.
    <img src=""data:image/png;... hhh ... hhh... hhh.. 5Ag==""  width=""150"" alt=""Example Corp"">
  -->
  <img src=""" +logo_filename+ @""" width=""150"" alt=""Example Corp"">
</div>

<div style=""flex:1;text-align:right;"">
  <p><b>" +design.Part_Name+ @" </b>
    Simulated Phase Noise (Ts" +design.Device_Revision_For_Write.ToString()+ @")</p>
</div>
</div>";
      // The header HTML pairs the logo with the part name and device revision, and is placed at
      // the header's top-left corner.
      PdfHtml htmlHeader = new PdfHtmlWithPlaceHolders(0, 0, /*html:*/header_html, baseUrl: null);
      htmlToPdfConverter.Document.Header.Layout(htmlHeader);

      // enable footer
      htmlToPdfConverter.Document.Footer.Enabled = true;

      htmlToPdfConverter.Document.Footer.Height = _Inches(0.5f);

      // The timestamp is local time in the current culture's default format.
      string footer_html3 = @"<div style=""text-align:center;"">This file was generated by " +
          new CCommonUserAgentString().Value+
          " at " +DateTime.Now.ToString()+ @".</div>";

      // The footer text starts 0.15in (10.8 points) below the top of the footer area.
      PdfHtml htmlFooter = new PdfHtml(0, _Inches(0.15f), footer_html3, baseUrl: null);
      htmlToPdfConverter.Document.Footer.Layout(htmlFooter);

      //URI (or File Path) to URL: here we make use of the simple relative file path transformced into URI:
      htmlToPdfConverter.ConvertUrlToFile(html_filename, pdf_filename);

    } // Create_PDF()

    /// <summary>
    /// For example, 0.25 gives 18 and 0.5 gives 36.
    /// </summary>
    private static float _Inches(float x) {
      // Inches to PDF "points": 1/72 inch
      return x * 72f;
    }

    /// <summary>
    /// The position decides which rows the simulator supplies; a null row set produces no output.
    /// </summary>
    private static void Generate_Summary_Table(IPhaseNoiseSimulator simulator, StrBuilder sb, PhaseNoiseSimulator.ReportSummaryTablePosition position) {
      IEnumerable<PhaseNoiseSimulator.ReportRow> extra_rows = simulator.Define_Extra_Report_Summary_Rows(position);
      Generate_Extra_Summary_Rows(sb, extra_rows);
    } // Generate_Summary_Table()

    private static void Generate_Extra_Summary_Rows(StrBuilder sb, IEnumerable<PhaseNoiseSimulator.ReportRow> extra_rows) {
      if (extra_rows != null) {
        // Each row with at least one description line becomes its own table, headed by its title.
        // Rows with an empty description are skipped.
        foreach (var row in extra_rows) {
          if (row.Description.Any()) {
            sb.AppendLine(/*<a>*/@"<table style=""border-spacing: 0; border-collapse: collapse; background-color: #D0D0D0;"" class=""prettytable"">
            <tr> <th>{0}</th> <th colspan=""2""></th> </tr>
            <tr> <td colspan=""3"">",
            row.Title);
            int seenAny = 0;
            foreach (string s in row.Description) {
              // Post-increment puts a break before every line but the first: lines a, b, c come
              // out as a, <br/>, b, <br/>, c.
              if (seenAny++ > 0) {
                sb.AppendLine(@"<br/>");
              }
              sb.AppendLine("{0}", s);
            }
            sb.AppendLine(@"</td></tr></table>");
          }
        }
      }
    } // Generate_Extra_Summary_Rows()

  } // PhaseNoiseSimulationReportGenerator class
} // Com.ValmeRix.Timing.Device.WPF.Misc
