/*
 * Builds a PDF-exportable report from a single-device design. Build chooses a settings flag and
 * text options from the report kind, renders the design's detailed text as the body, wraps it in
 * assembled HTML on the report, and fills placeholders in three labels. Export_To_Pdf writes that
 * report, so Build must run first. Body_Text is the virtual hook that changes the body text.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using System;
namespace A {
    public class DesignReport {
        public enum ReportKind { WZ, ZZ, AZ }
        public enum ZSZ { WZ, ZZ }
        protected VTZ Report;
        protected ISingleDeviceDesignWithPlan Design;
        private ReportKind reportKind;
        public DesignReport(ISingleDeviceDesignWithPlan design, ReportKind kind) {
            Build(design, kind);
        }
        /// <summary>
        /// A subclass must call Build before Export_To_Pdf, or Report is still null.
        /// </summary>
        protected DesignReport() {

        }
        public void Export_To_Pdf(string path) {
            this.Report.ExportToPdf(path);
        }
        public void Export_To_Pdf(string path, DevExpress.XtraPrinting.PdfExportOptions options) {
            this.Report.ExportToPdf(path, options);
        }
        protected void Build(ISingleDeviceDesignWithPlan design, ReportKind kind) {
            try {
                // ZRL.FZ is set only while the report is built; the finally block resets it to
                // null even when building throws.
                ZRL.FZ = default(ZRL.UBL);
                this.Design = design;
                this.Report = new VTZ();
                this.reportKind = kind;
                MGL text = new MGL();
                Boolean includeSettings;
                // Each kind maps to one DesignReportUse (AZ to Datasheet, WZ to Release, ZZ to
                // Customer), and any other value throws before the report is filled.
                switch (kind) {
                    case ReportKind.AZ: includeSettings = this.Design.Include_Settings_In_CBPro_Design_Report(DesignReportUse.Datasheet); break;
                    case ReportKind.WZ: includeSettings = this.Design.Include_Settings_In_CBPro_Design_Report(DesignReportUse.Release); break;
                    case ReportKind.ZZ: includeSettings = this.Design.Include_Settings_In_CBPro_Design_Report(DesignReportUse.Customer); break;
                    default: throw new ArgumentOutOfRangeException("kind");
                }
                // Only WZ includes customer-confidential details, and only AZ uses the Designer
                // report use; for example, ZZ gets Customer use with no confidential details.
                DesignTextReportOpts options = new DesignTextReportOpts {
                    Include_Customer_Confidential_Details = kind == ReportKind.WZ,
                    Include_Summary = true,
                    Report_Mode = DesignTextReportOpts.ReportMode.Plain_Text,
                    Include_Settings = includeSettings,
                    Limit_Config_To_Plan_Related = false,
                    Target = DeviceTarget.Device,
                    Report_Use = kind == ReportKind.AZ ? DesignTextReportOpts.ReportUse.Designer : DesignTextReportOpts.ReportUse.Customer
                };
                text.OZ(Body_Text(options));
                MGL html = new MGL();
                html.GZ(ESZ.ZZ(1444));
                html.GZ(ESZ.ZZ(1491));
                html.GZ(ESZ.ZZ(1663));
                html.GZ(ESZ.ZZ(1790));
                html.GZ(ESZ.ZZ(1807), design.Part.Short_Description);
                // The body text is trimmed and passed through XKL.YZ before it goes into the HTML.
                html.GZ(ESZ.ZZ(1886), XKL.YZ(text.ToString().Trim()));
                html.GZ(ESZ.ZZ(1913), design.Part_Name_Graded);
                html.GZ(ESZ.ZZ(2693));
                this.Report.RZ.Html = html.ToString();
                Replace_Placeholder(this.Report.GZ, ESZ.ZZ(2997), design.Part_Name_Graded);
                // AZ reports show the base part name here, while WZ and ZZ show the OPN.
                Replace_Placeholder(this.Report.YZ, ESZ.ZZ(3016), reportKind == ReportKind.AZ ? design.Part_Name_Base : design.OPN);
                Replace_Placeholder(this.Report.BZ, ESZ.ZZ(3023), DateTime.Now.Year);

            } finally {
                ZRL.FZ = null;
            }
        }
        protected virtual String Body_Text(DesignTextReportOpts options) {
            return Design.ToDetailedString(options);
        }
        protected void Replace_Placeholder(DevExpress.XtraReports.UI.XRLabel label, String key, Object value) {
            // Every occurrence of the key wrapped on both sides by the same delimiter is replaced,
            // and value.ToString() is called, so a null value throws.
            label.Text = label.Text.Replace(ESZ.ZZ(3032) + key + ESZ.ZZ(3032), value.ToString());
        }
    }
}
