/*
 * Times one PDF export of an FSZ report with fixed HTML content and passes the elapsed time to
 * EPK.BZ.
 */
using System.Runtime.CompilerServices;
namespace A {
    public  class PdfExportTimer {
        public PdfExportTimer() {

        }
        public static void Time_Pdf_Export() {
            StopwatchEx stopwatch = new StopwatchEx(true);
            new A.FSZ { OZ = { Html = ESZ.ZZ(3205) } }.ExportToPdf(ESZ.ZZ(3519), null);
            EPK.BZ(ESZ.ZZ(3568), stopwatch.Elapsed);
        }
    }
}
