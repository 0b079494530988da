// Stand-in for HiQPdf (an HTML-to-PDF converter, not served by any registry). Only the members the phase-noise
// report calls are here. It renders no HTML: ConvertUrlToFile writes a plain text PDF of the header, the page and
// the footer, with markup, comments and the head taken out (images are left out), through the same small PDF
// writer as the XtraReports stand-in. The serial number is kept and not checked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace HiQPdf
{
	public enum ConversionTriggerMode { Auto, WaitTime, Manual }

	/// <summary>A page size in points (1/72 inch).</summary>
	public class PdfPageSize
	{
		public static readonly PdfPageSize Letter = new PdfPageSize(612, 792);

		public PdfPageSize(float width, float height) { Width = width; Height = height; }
		public float Width { get; }
		public float Height { get; }
	}

	public class PdfMargins
	{
		public PdfMargins(float all) { Left = Top = Right = Bottom = all; }
		public float Left { get; set; }
		public float Top { get; set; }
		public float Right { get; set; }
		public float Bottom { get; set; }
	}

	/// <summary>An HTML object placed on a page at (x, y); baseUrl resolves its relative links.</summary>
	public class PdfHtml
	{
		public PdfHtml(float x, float y, string html, string baseUrl)
		{
			X = x; Y = y; Html = html; BaseUrl = baseUrl;
		}
		public float X { get; }
		public float Y { get; }
		public string Html { get; }
		public string BaseUrl { get; }
	}

	/// <summary>An HTML object that may hold page-number place holders.</summary>
	public class PdfHtmlWithPlaceHolders : PdfHtml
	{
		public PdfHtmlWithPlaceHolders(float x, float y, string html, string baseUrl) : base(x, y, html, baseUrl) { }
	}

	/// <summary>The header or footer band of each page: what was laid out in it, shown when Enabled.</summary>
	public class PdfDocumentBand
	{
		internal readonly List<PdfHtml> Objects = new List<PdfHtml>();
		public bool Enabled { get; set; }
		public float Height { get; set; }
		public void Layout(PdfHtml html) { Objects.Add(html); }

		internal IEnumerable<string> Lines()
		{
			return Enabled ? Objects.SelectMany(o => HtmlText.Lines(o.Html)) : Enumerable.Empty<string>();
		}
	}

	public class PdfDocumentControl
	{
		public bool Compress { get; set; }
		public bool RenderImagesWithTransparency { get; set; }
		public float ImagesCompression { get; set; } = 0.7f;
		public PdfPageSize PageSize { get; set; } = PdfPageSize.Letter;
		public PdfMargins Margins { get; set; } = new PdfMargins(0);
		public PdfDocumentBand Header { get; } = new PdfDocumentBand();
		public PdfDocumentBand Footer { get; } = new PdfDocumentBand();
	}

	public class HtmlToPdf
	{
		public string SerialNumber { get; set; }
		public ConversionTriggerMode TriggerMode { get; set; }
		public string MediaType { get; set; }
		public PdfDocumentControl Document { get; } = new PdfDocumentControl();

		/// <summary>Reads the page at url (a file path or a file: URI) and writes its text to pdfFile.</summary>
		public void ConvertUrlToFile(string url, string pdfFile)
		{
			Uri uri;
			string path = Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : url;
			var lines = Document.Header.Lines()
				.Concat(HtmlText.Lines(File.ReadAllText(path)))
				.Concat(Document.Footer.Lines())
				.ToList();
			using (var stream = File.Create(pdfFile))
				DevExpress.XtraReports.UI.PdfText.Write(stream, lines);
		}
	}

	static class HtmlText
	{
		/// <summary>The text of an HTML fragment, a line for each break, paragraph, block or row end.</summary>
		internal static IEnumerable<string> Lines(string html)
		{
			string text = Regex.Replace(html ?? "", @"<!--.*?-->|<head[^>]*>.*?</head>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<(br|/p|/div|/tr|/h\d|/pre)[^>]*>", "\n", RegexOptions.IgnoreCase);
			text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
			return text.Replace("\r", "").Split('\n').Where(l => l.Trim().Length > 0);
		}
	}
}
