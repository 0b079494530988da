// Stand-in for the HTML-to-XAML converter (Free.WPF.Html2Xaml, outside code that ships with the
// free libraries and isn't served): turns the common HTML tags into a FlowDocument Section
// (paragraphs, headings, bold/italic/underline, links, line breaks, lists and tables).
using System;
using System.Collections.Generic;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

namespace Free.WPF.Html2Xaml
{
    public static class HtmlToXamlConverter
    {
        const string Ns = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        static readonly Regex Token = new Regex(@"<!--.*?-->|<(/?)([a-zA-Z0-9]+)([^>]*?)(/?)>|[^<]+|<", RegexOptions.Singleline);
        static readonly Regex Href = new Regex(@"href\s*=\s*(""[^""]*""|'[^']*'|[^\s>]+)", RegexOptions.IgnoreCase);

        // What each open XAML element holds: blocks, inlines, or only the child elements of a list or table.
        enum Holds { Blocks, Inlines, Structure }

        class Open { public string Html; public string Xaml; public Holds Holds; }

        public static string ConvertHtmlToXaml(string html, bool asFlowDocument)
        {
            var sb = new StringBuilder();
            var stack = new List<Open>();
            string root = asFlowDocument ? "FlowDocument" : "Section";
            sb.Append("<" + root + " xmlns=\"" + Ns + "\">");
            stack.Add(new Open { Html = "", Xaml = root, Holds = Holds.Blocks });

            Action<string, string, Holds, string> push = (h, x, holds, attrs) => { sb.Append("<" + x + attrs + ">"); stack.Add(new Open { Html = h, Xaml = x, Holds = holds }); };
            Action pop = () => { sb.Append("</" + stack[stack.Count - 1].Xaml + ">"); stack.RemoveAt(stack.Count - 1); };
            Func<Open> top = () => stack[stack.Count - 1];
            // Closes inlines and paragraphs until an element that holds blocks is on top.
            Action toBlocks = () => { while (stack.Count > 1 && top().Holds == Holds.Inlines) pop(); };
            Action toInlines = () => { if (top().Holds == Holds.Blocks) push("", "Paragraph", Holds.Inlines, ""); };
            Func<string, bool> closeTo = x => { int i = stack.FindLastIndex(o => o.Xaml == x); if (i < 1) return false; while (stack.Count > i + 1) pop(); return true; };

            foreach (Match m in Token.Matches(html ?? ""))
            {
                if (m.Value.StartsWith("<!--")) continue;
                if (!m.Groups[2].Success)
                {
                    string text = WebUtility.HtmlDecode(m.Value);
                    text = Regex.Replace(text, @"\s+", " ");
                    if (text.Trim().Length == 0 && top().Holds != Holds.Inlines) continue;
                    if (top().Holds == Holds.Structure) continue;
                    toInlines();
                    sb.Append(SecurityElement.Escape(text));
                    continue;
                }
                string tag = m.Groups[2].Value.ToLowerInvariant();
                bool end = m.Groups[1].Value == "/";
                if (end)
                {
                    int i = stack.FindLastIndex(o => o.Html == tag);
                    if (i >= 1) while (stack.Count > i) pop();
                    continue;
                }
                bool empty = m.Groups[4].Value == "/";
                switch (tag)
                {
                    case "br": toInlines(); sb.Append("<LineBreak/>"); break;
                    case "p": case "div": case "pre": toBlocks(); push(tag, "Paragraph", Holds.Inlines, ""); break;
                    case "h1": case "h2": case "h3": case "h4": case "h5": case "h6":
                        toBlocks(); push(tag, "Paragraph", Holds.Inlines, " FontWeight=\"Bold\" FontSize=\"" + (24 - 2 * (tag[1] - '1')) + "\""); break;
                    case "b": case "strong": toInlines(); push(tag, "Bold", Holds.Inlines, ""); break;
                    case "i": case "em": toInlines(); push(tag, "Italic", Holds.Inlines, ""); break;
                    case "u": toInlines(); push(tag, "Underline", Holds.Inlines, ""); break;
                    // Span and font open a plain Span and ignore the tag's attributes, so style,
                    // color, face and size are dropped here, whereas the library converter turns
                    // those attributes into properties such as Foreground, FontFamily and FontSize
                    // on the inline.
                    case "span": case "font": toInlines(); push(tag, "Span", Holds.Inlines, ""); break;
                    case "a":
                        toInlines();
                        Match href = Href.Match(m.Groups[3].Value);
                        string uri = href.Success ? WebUtility.HtmlDecode(href.Groups[1].Value.Trim('"', '\'')) : null;
                        push(tag, "Hyperlink", Holds.Inlines, uri != null && Uri.IsWellFormedUriString(uri, UriKind.Absolute) ? " NavigateUri=\"" + SecurityElement.Escape(uri) + "\"" : "");
                        break;
                    case "ul": case "ol": toBlocks(); push(tag, "List", Holds.Structure, tag == "ol" ? " MarkerStyle=\"Decimal\"" : ""); break;
                    case "li":
                        if (!closeTo("List")) { toBlocks(); push("", "List", Holds.Structure, ""); }
                        push(tag, "ListItem", Holds.Blocks, "");
                        break;
                    case "table": toBlocks(); push(tag, "Table", Holds.Structure, " CellSpacing=\"0\""); push("", "TableRowGroup", Holds.Structure, ""); break;
                    case "tr":
                        if (!closeTo("TableRowGroup")) { toBlocks(); push("", "Table", Holds.Structure, ""); push("", "TableRowGroup", Holds.Structure, ""); }
                        push(tag, "TableRow", Holds.Structure, "");
                        break;
                    case "td": case "th":
                        if (!closeTo("TableRow")) break;
                        push(tag, "TableCell", Holds.Blocks, " BorderBrush=\"Gray\" BorderThickness=\"0.5\" Padding=\"2\"");
                        if (tag == "th") push("", "Paragraph", Holds.Inlines, " FontWeight=\"Bold\"");
                        break;
                    default: continue; // other tags (html, body, img, ...) add nothing but their text
                }
                if (empty && tag != "br") pop();
            }
            while (stack.Count > 0) pop();
            return sb.ToString();
        }
    }
}
