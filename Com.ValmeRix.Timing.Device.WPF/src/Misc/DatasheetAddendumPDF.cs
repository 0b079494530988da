using System;
using Com.ValmeRix.Timing.Device.Data;
using DevExpress.XtraReports.UI;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>The kinds of datasheet addendum.</summary>
    public enum DatasheetAddendumType
    {
        Draft_Dist
    }

    /// <summary>
    /// The datasheet addendum's PDF writer: the design's text report (as the design report window
    /// shows it), a line a label, under a heading, exported through the report PDF writer.
    /// </summary>
    public static class DatasheetAddendumPDF
    {
        public static void Write_PDF(ISingleDeviceDesignWithPlan design, string filename, DatasheetAddendumType type)
        {
            var detail = new DetailBand();
            detail.Controls.Add(new XRLabel { Text = "Draft Datasheet Addendum" });
            foreach (var line in design.ToDetailedString().Replace("\r", "").Split('\n'))
            {
                detail.Controls.Add(new XRLabel { Text = line });
            }
            var report = new XtraReport();
            report.Bands.Add(detail);
            report.ExportToPdf(filename);
        }
    }
}
