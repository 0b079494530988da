using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// A small report table (the power estimates' text tables): a header row and body rows, put
    /// out as text with aligned columns or as an HTML table.
    /// </summary>
    public class IRpt
    {
        public enum OutputFormat { TEXT, HTML }

        readonly List<string> header = new List<string>();
        readonly List<List<string>> rows = new List<List<string>>();

        public void Add_Header(IEnumerable<string> cells)
        {
            header.Clear();
            header.AddRange(cells);
        }

        public void Add(IEnumerable<string> cells)
        {
            rows.Add(cells.ToList());
        }

        public string Output(OutputFormat format)
        {
            return format == OutputFormat.HTML ? Html() : Text();
        }

        string Text()
        {
            var all = new List<List<string>>();
            if (header.Count > 0) all.Add(header);
            all.AddRange(rows);
            int columns = all.Count == 0 ? 0 : all.Max(r => r.Count);
            var widths = new int[columns];
            foreach (var row in all)
                for (int i = 0; i < row.Count; i++)
                    widths[i] = Math.Max(widths[i], (row[i] ?? "").Length);

            var sb = new StringBuilder();
            for (int r = 0; r < all.Count; r++)
            {
                var line = new StringBuilder();
                for (int i = 0; i < all[r].Count; i++)
                {
                    if (i > 0) line.Append("  ");
                    line.Append((all[r][i] ?? "").PadRight(widths[i]));
                }
                sb.AppendLine(line.ToString().TrimEnd());
                if (r == 0 && header.Count > 0)
                    sb.AppendLine(new string('-', widths.Sum() + 2 * Math.Max(0, columns - 1)));
            }
            return sb.ToString();
        }

        string Html()
        {
            var sb = new StringBuilder("<table>");
            if (header.Count > 0)
                sb.Append("<tr>").Append(string.Concat(header.Select(c => "<th>" + WebUtility.HtmlEncode(c) + "</th>"))).Append("</tr>");
            foreach (var row in rows)
                sb.Append("<tr>").Append(string.Concat(row.Select(c => "<td>" + WebUtility.HtmlEncode(c) + "</td>"))).Append("</tr>");
            return sb.Append("</table>").ToString();
        }
    }
}
