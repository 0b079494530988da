using System.IO;
using System.Net;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// The summary of an Si538x design that the base-part creator archives beside the project: the
    /// design's text report in its base-part form (ReportUse.BasePart, without the design rule
    /// check), written as plain text or as an HTML page holding that text.
    /// </summary>
    public class Si538xSummaryExport
    {
        public enum Format
        {
            Text,
            HTML
        }

        readonly Si538xDesign Design;
        readonly Format Output_Format;

        public Si538xSummaryExport(Si538xDesign design, Format format)
        {
            Design = design;
            Output_Format = format;
        }

        public override string ToString()
        {
            var opts = new DesignTextReportOpts { Report_Use = DesignTextReportOpts.ReportUse.BasePart };
            string text = Design.ToDetailedString(opts);
            if (Output_Format == Format.Text)
                return text;
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"/><title>" + WebUtility.HtmlEncode(Design.Part_Name_Base) +
                "</title></head><body><pre>" + WebUtility.HtmlEncode(text) + "</pre></body></html>";
        }

        /// <summary>Writes the summary to the file (the path as given).</summary>
        public void Export(string path)
        {
            File.WriteAllText(path, ToString());
        }
    }
}
