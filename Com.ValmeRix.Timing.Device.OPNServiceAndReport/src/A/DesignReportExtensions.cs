/*
 * Exports a report for a clone of the design, so the OPN ID and cleared grade are set on the copy,
 * not the passed design. The design must implement ICloneable, or the cast throws.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using System;
namespace A {
    public static class DesignReportExtensions {
        public static void Export_Design_Report(this ISingleDeviceDesignWithPlan design, string path, DesignReport.ReportKind kind = DesignReport.ReportKind.WZ) {
            ISingleDeviceDesignWithPlan copy = (ISingleDeviceDesignWithPlan)((ICloneable)design).Clone();
            copy.OPN_ID = ESZ.ZZ(1433);
            copy.OPN_Grade = null;

            DesignReport report = new DesignReport(copy, kind);
            report.Export_To_Pdf(path);
        }
    }
}
