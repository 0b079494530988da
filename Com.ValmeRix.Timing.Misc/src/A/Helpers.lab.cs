using System;
using System.Net;

namespace A
{
    /// <summary>
    /// HTML text helpers: plain text made safe to place into an HTML page.
    /// </summary>
    public static partial class XKL
    {
        /// <summary>The text with HTML's special characters encoded.</summary>
        public static string OZ(string text)
        {
            return WebUtility.HtmlEncode(text);
        }

        /// <summary>Plain text (a report, an error) as an HTML body: encoded, each line break a &lt;br/&gt;.</summary>
        public static string YZ(string text)
        {
            return OZ(text).Replace("\r\n", "\n").Replace("\n", "<br/>" + Environment.NewLine);
        }
    }
}
