namespace Com.ValmeRix.Timing.WPF.Misc
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Text;
    using A;

    /// <summary>
    /// The memory-leak window's views of delegate snapshots (<see cref="DelegateSnapshots"/>): as HTML, and the growth between two.
    /// </summary>
    public static class MemoryLeakSnapshot
    {
        public static IEnumerable<DelegateSnapshots.Delta> Delta_Attributes_Diff(DelegateSnapshots.Snapshot ss1, DelegateSnapshots.Snapshot ss2)
        {
            if (ss1 == null || ss2 == null) return Enumerable.Empty<DelegateSnapshots.Delta>();
            return DelegateSnapshots.Compare(ss1, ss2).Deltas();
        }

        /// <summary>A snapshot as a table of its delegate fields; null gives an empty page.</summary>
        public static string Format_As_Html(DelegateSnapshots.Snapshot ss)
        {
            if (ss == null) return "<html><body></body></html>";
            return Format_As_Html(ss.Diff(), ss.Taken.ToString(), true);
        }

        /// <param name="show_all">Whether the rows list all handlers held (a snapshot) rather than the added ones.</param>
        public static string Format_As_Html(IEnumerable<DelegateSnapshots.Delta> deltas, string title, bool show_all)
        {
            var html = new StringBuilder("<html><body><h3>" + WebUtility.HtmlEncode(title) + "</h3>");
            var list = deltas?.Where(d => d != null).ToList() ?? new List<DelegateSnapshots.Delta>();
            if (list.Count == 0)
            {
                html.Append(show_all ? "<p>No delegates.</p>" : "<p>No delegates grew.</p>");
            }
            else
            {
                html.Append("<table border='1'><tr><th>Event</th><th>Target</th><th>Method</th><th>Count</th>" + (show_all ? "" : "<th>Added</th>") + "</tr>");
                foreach (var d in list)
                    for (int i = 0; i < d.Additional_Targets.Count; i++)
                        html.Append("<tr><td>" + WebUtility.HtmlEncode(d.Event) + "</td><td>" + WebUtility.HtmlEncode(d.Additional_Targets[i]) + "</td><td>"
                            + WebUtility.HtmlEncode(d.Additional_Methods[i]) + "</td><td>" + d.Count[i] + "</td>"
                            + (show_all ? "" : "<td>" + (d.Count_Deltas != null && i < d.Count_Deltas.Count ? d.Count_Deltas[i].ToString() : "") + "</td>") + "</tr>");
                html.Append("</table>");
            }
            return html.Append("</body></html>").ToString();
        }
    }
}
