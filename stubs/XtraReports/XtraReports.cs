// Stand-in for DevExpress XtraReports (the report designer and PDF export), which is not served.
// Only the members the design reports call are here. ExportToPdf writes a plain PDF of the report's
// text: every band's controls in order, with HTML or RTF markup taken out.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.Utils
{
    public struct PointFloat
    {
        public float X, Y;
        public PointFloat(float x, float y) { X = x; Y = y; }
    }
}

namespace DevExpress.XtraPrinting
{
    public enum TextAlignment { TopLeft, MiddleRight, MiddleCenter }

    public enum ImageSizeMode { ZoomImage }

    public enum PageInfo { Number, DateTime }

    public struct PaddingInfo
    {
        public int Left, Right, Top, Bottom;
        public float Dpi;
        public PaddingInfo(int left, int right, int top, int bottom, float dpi) { Left = left; Right = right; Top = top; Bottom = bottom; Dpi = dpi; }
    }

    public class PdfExportOptions
    {
    }
}

namespace DevExpress.XtraReports.UI
{
    using DevExpress.XtraPrinting;

    public class StylePriority
    {
        public bool UseFont = true;
        public bool UseTextAlignment = true;
    }

    public abstract class XRControl : Component
    {
        public string Name;
        public Font Font;
        public DevExpress.Utils.PointFloat LocationFloat;
        public SizeF SizeF;
        public PaddingInfo Padding;
        public TextAlignment TextAlignment;
        public float HeightF;
        public readonly StylePriority StylePriority = new StylePriority();
        public readonly XRControlCollection Controls = new XRControlCollection();

        /// <summary>The lines this control prints.</summary>
        internal virtual IEnumerable<string> PrintedLines() { return Controls.SelectMany(c => c.PrintedLines()); }
    }

    public class XRControlCollection : List<XRControl>
    {
        public void AddRange(XRControl[] controls) { base.AddRange(controls); }
    }

    public class XRLabel : XRControl
    {
        public string Text = "";
        internal override IEnumerable<string> PrintedLines() { return new[] { Text }; }
    }

    public class XRPageInfo : XRControl
    {
        public string Format = "{0}";
        public PageInfo PageInfo = PageInfo.Number;
        /// <summary>
        /// A Number page info always prints page 1 here, because the value is fixed, whereas
        /// DevExpress prints each page's own number.
        /// </summary>
        internal override IEnumerable<string> PrintedLines() { return new[] { string.Format(Format, PageInfo == PageInfo.DateTime ? DateTime.Now : (object)1) }; }
    }

    public class XRLine : XRControl
    {
        /// <summary>
        /// A line prints as 60 underscores of text here; DevExpress draws a graphic line at the
        /// control's location and size.
        /// </summary>
        internal override IEnumerable<string> PrintedLines() { return new[] { new string('_', 60) }; }
    }

    public class XRPictureBox : XRControl
    {
        public Image Image;
        public ImageSizeMode Sizing;
        /// <summary>
        /// A picture box adds nothing to the output here; DevExpress draws its Image with the
        /// chosen sizing mode.
        /// </summary>
        internal override IEnumerable<string> PrintedLines() { return new string[0]; }
    }

    public class XRRichText : XRControl, ISupportInitialize
    {
        public bool CanShrink;
        public string Html;
        public string SerializableRtfString;

        public void BeginInit() { }
        public void EndInit() { }

        internal override IEnumerable<string> PrintedLines()
        {
            string text;
            if (!string.IsNullOrEmpty(Html))
                text = System.Net.WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(Html, @"<(br|/p|/div|/tr|/h\d)[^>]*>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", ""));
            else if (!string.IsNullOrEmpty(SerializableRtfString))
                text = Regex.Replace(Regex.Replace(SerializableRtfString, @"\\par\b", "\n"), @"\\[a-z]+-?\d* ?|[{}]", "");
            else
                text = "";
            return text.Replace("\r", "").Split('\n');
        }
    }

    public abstract class Band : XRControl
    {
    }

    public class DetailBand : Band { }
    public class TopMarginBand : Band { }
    public class BottomMarginBand : Band { }

    public class BandCollection : List<Band>
    {
        public void AddRange(Band[] bands) { base.AddRange(bands); }
    }

    public class XtraReport : Component, ISupportInitialize
    {
        public readonly BandCollection Bands = new BandCollection();
        public Font Font;
        public System.Drawing.Printing.Margins Margins;
        public string Version;

        public void BeginInit() { }
        public void EndInit() { }

        public void ExportToPdf(string path) { ExportToPdf(path, null); }

        /// <summary>Writes the top margin, the detail and the bottom margin, in that order, as text pages.</summary>
        public void ExportToPdf(string path, PdfExportOptions options)
        {
            // The options argument is ignored, and no control's location, size, font, padding or
            // alignment is read. The PDF is therefore a plain run of text lines in band order.
            // DevExpress lays out each control where it is placed, with its styling, and applies
            // the export options.
            var ordered = Bands.OfType<TopMarginBand>().Cast<Band>().Concat(Bands.OfType<DetailBand>()).Concat(Bands.OfType<BottomMarginBand>());
            var lines = ordered.SelectMany(b => b.PrintedLines()).ToList();
            using (var stream = File.Create(path))
                PdfText.Write(stream, lines);
        }
    }

    /// <summary>The smallest PDF that shows lines of text in Helvetica, 60 lines a page.</summary>
    static class PdfText
    {
        internal static void Write(Stream stream, IList<string> lines)
        {
            const int perPage = 60;
            var pages = new List<IList<string>>();
            for (int i = 0; i < lines.Count || pages.Count == 0; i += perPage)
                pages.Add(lines.Skip(i).Take(perPage).ToList());
            var objects = new List<string>();
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add("<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, n) => (4 + 2 * n) + " 0 R")) + "] /Count " + pages.Count + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            for (int n = 0; n < pages.Count; n++)
            {
                var content = new StringBuilder("BT /F1 10 Tf 12 TL 50 790 Td\n");
                foreach (var line in pages[n])
                    content.Append("(" + Escape(line) + ") '\n");
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * n) + " 0 R >>");
                objects.Add("<< /Length " + Latin1.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
            }
            var offsets = new List<long>();
            var body = new MemoryStream();
            Put(body, "%PDF-1.4\n");
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(body.Length);
                Put(body, (i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            long xref = body.Length;
            var tail = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (var o in offsets)
                tail.Append(o.ToString("D10") + " 00000 n \n");
            tail.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            Put(body, tail.ToString());
            body.WriteTo(stream);
        }

        static readonly Encoding Latin1 = Encoding.GetEncoding(1252);

        static void Put(Stream s, string text) { var b = Latin1.GetBytes(text); s.Write(b, 0, b.Length); }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\t", "    "); }
    }
}
