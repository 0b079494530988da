/*
 * Renders line diffs between two texts as HTML with DiffPlex's diff builders. DiffPlexUtils takes
 * its texts through Diff2 and diffs anew on each To_Html call, so its settings apply at that call;
 * the output is either two columns or one marked column, coloured by change type. HtmlDiffWriter
 * diffs once in Writeln_Diff_Section, and Get_Html only renders the stored lines as a div of
 * marked lines. In both classes the header and footer methods return the page's opening and
 * closing markup, to surround the body returned by To_Html or Get_Html.
 */
using System.Collections.Generic;
using System.Text;
using DiffPlex.DiffBuilder;
using DiffPlex.DiffBuilder.Model;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Two texts compared line by line (DiffPlex) and shown as an HTML table: side by side under
    /// Left_Title and Right_Title, or as one column of removed and added lines (Do_Line_Diff).
    /// Include_Differences_Only leaves the unchanged lines out.
    /// </summary>
    public class DiffPlexUtils
    {
        public string Left_Title = "";
        public string Right_Title = "";
        public bool Ignore_Whitespace = true;
        public bool Do_Line_Diff;
        public bool Include_Differences_Only = true;
        public bool AutoFlush = true;

        string left_text = "";
        string right_text = "";

        /// <summary>Sets the two texts that To_Html compares.</summary>
        public void Diff2(string left, string right)
        {
            // Null texts are stored as empty, so the diff builders always get strings.
            left_text = left ?? "";
            right_text = right ?? "";
        }

        public string Html_Header()
        {
            return "<html><head><meta charset=\"utf-8\"/></head><body>\r\n";
        }

        public string Html_Footer()
        {
            return "</body></html>\r\n";
        }

        public string To_Html()
        {
            var html = new StringBuilder();
            html.Append("<table style=\"font-family:monospace;border-collapse:collapse\">\r\n");
            if (Do_Line_Diff)
            {
                // The last argument keeps case significant; whitespace is ignored only while
                // Ignore_Whitespace is set.
                var model = InlineDiffBuilder.Diff(left_text, right_text, Ignore_Whitespace, false);
                foreach (var line in model.Lines)
                {
                    if (Include_Differences_Only && line.Type == ChangeType.Unchanged)
                        continue;
                    // Inserted lines get "+", deleted lines "-", and every other type a space.
                    string mark = line.Type == ChangeType.Inserted ? "+" : line.Type == ChangeType.Deleted ? "-" : " ";
                    html.Append("<tr style=\"background:" + Color(line.Type) + "\"><td>" + mark + "</td><td><pre style=\"margin:0\">" + A.HtmlText.Encode(line.Text ?? "") + "</pre></td></tr>\r\n");
                }
            }
            else
            {
                var model = SideBySideDiffBuilder.Diff(left_text, right_text, Ignore_Whitespace, false);
                html.Append("<tr><th>" + A.HtmlText.Encode(Left_Title) + "</th><th>" + A.HtmlText.Encode(Right_Title) + "</th></tr>\r\n");
                // The loop stops at the shorter of the two line lists, pairing old and new lines
                // by position.
                for (int i = 0; i < model.OldText.Lines.Count && i < model.NewText.Lines.Count; i++)
                {
                    DiffPiece left = model.OldText.Lines[i], right = model.NewText.Lines[i];
                    // A row is dropped only when both sides are unchanged; a change on either side
                    // keeps the whole row.
                    if (Include_Differences_Only && left.Type == ChangeType.Unchanged && right.Type == ChangeType.Unchanged)
                        continue;
                    html.Append("<tr>" + Cell(left) + Cell(right) + "</tr>\r\n");
                }
            }
            html.Append("</table>\r\n");
            return html.ToString();
        }

        static string Cell(DiffPiece piece)
        {
            return "<td style=\"background:" + Color(piece.Type) + "\"><pre style=\"margin:0\">" + A.HtmlText.Encode(piece.Text ?? "") + "</pre></td>";
        }

        /// <summary>
        /// Deleted, inserted, modified and imaginary lines each get their own background shade;
        /// unchanged and any other type get white.
        /// </summary>
        static string Color(ChangeType type)
        {
            switch (type)
            {
                case ChangeType.Deleted: return "#ffd7d7";
                case ChangeType.Inserted: return "#d7ffd7";
                case ChangeType.Modified: return "#ffffc0";
                case ChangeType.Imaginary: return "#eeeeee";
                default: return "white";
            }
        }
    }

    /// <summary>
    /// One diff (Writeln_Diff_Section) rendered as HTML by Get_Html under the current settings:
    /// removed and added lines, highlighted (Highlight_Changes), with the runs of unchanged lines
    /// cut to a marker (Snip_Unchanged); with Format the markup's lines end with Line_Break and
    /// are indented by Indent_String.
    /// </summary>
    public class HtmlDiffWriter
    {
        public string Indent_String = "  ";
        public string Line_Break = "\r\n";
        public bool Is_SUT_CLE;
        public bool Highlight_Changes = true;
        public bool Snip_Unchanged;
        public bool Format = true;

        List<DiffPiece> lines = new List<DiffPiece>();

        /// <summary>Compares the expected text with the actual one; the diff replaces the one before.</summary>
        public void Writeln_Diff_Section(string expected, string actual)
        {
            // Whitespace and case both count here, unlike DiffPlexUtils, where whitespace may be
            // ignored. Each call replaces the previous diff's lines.
            lines = InlineDiffBuilder.Diff(expected ?? "", actual ?? "", false, false).Lines;
        }

        public string Get_Html_Header()
        {
            return "<html><head><meta charset=\"utf-8\"/></head><body>" + Line_Break;
        }

        public string Get_Html_Footer()
        {
            return "</body></html>" + Line_Break;
        }

        public string Get_Html()
        {
            // With Format off, line breaks and indents are empty, so the whole div comes out on
            // one line.
            string line_end = Format ? Line_Break : "";
            string indent = Format ? Indent_String : "";
            var html = new StringBuilder();
            html.Append("<div style=\"font-family:monospace;white-space:pre\">" + line_end);
            bool snipped = false;
            foreach (var line in lines)
            {
                // Each run of consecutive unchanged lines becomes a single "..." marker: snipped
                // stays true through the run and is reset by the next changed line. Example:
                // unchanged, unchanged, inserted, unchanged gives "...", the "+ " line, "...".
                if (line.Type == ChangeType.Unchanged && Snip_Unchanged)
                {
                    if (!snipped)
                        html.Append(indent + "...<br/>" + line_end);
                    snipped = true;
                    continue;
                }
                snipped = false;
                // Two-character marks keep changed and unchanged lines aligned in the monospace
                // output.
                string mark = line.Type == ChangeType.Inserted ? "+ " : line.Type == ChangeType.Deleted ? "- " : "  ";
                // The span is wrapped around the text after the text passes through Encode, so the
                // span markup itself never goes through Encode.
                string text = A.HtmlText.Encode(mark + (line.Text ?? ""));
                if (Highlight_Changes && line.Type == ChangeType.Inserted)
                    text = "<span style=\"background:#d7ffd7\">" + text + "</span>";
                else if (Highlight_Changes && line.Type == ChangeType.Deleted)
                    text = "<span style=\"background:#ffd7d7\">" + text + "</span>";
                html.Append(indent + text + "<br/>" + line_end);
            }
            html.Append("</div>" + line_end);
            return html.ToString();
        }
    }
}
