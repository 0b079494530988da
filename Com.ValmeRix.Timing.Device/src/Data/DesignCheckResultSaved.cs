/*
 * Keeps a persisted list of design-check issues between runs, so the user's ignore flags and "new"
 * markers survive each fresh check. Update merges a new DesignCheckResult into the saved list by
 * message text and drops issues that no longer appear. It then renumbers footnotes over the sorted
 * list. The filtered counts feed ToString, which builds a plain-text report, and Summarize, which
 * builds a label, icon and tooltip for the design. Update and Mark_Issues_Seen share one lock,
 * while the read methods do not take it.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Data
{
    [Serializable]
    public class DesignCheckResultSaved : NotifyPropertyChanged
    {
        public static readonly string Saved_Issues_Key = "Saved_Issues";

        /// <summary>
        /// Taken only by Mark_Issues_Seen and Update, the two methods that change issue state.
        /// </summary>
        private object Locker = new object();

        [XmlArrayItem("Issue")]
        public DesignCheckSavedIssueList Saved_Issues { get { return Get<DesignCheckSavedIssueList>(Saved_Issues_Key); } set { Set(Saved_Issues_Key, value); } }

        /// <summary>
        /// Orders by category first and message second; Update relies on this order to number
        /// footnotes.
        /// </summary>
        public IEnumerable<DesignCheckSavedIssue> Saved_Issues_Sorted()
        {
            return Saved_Issues.OrderBy(issue => issue.Category).ThenBy(issue => issue.Message);
        }

        /// <summary>
        /// Not serialized, so after loading this is the empty list from the constructor until
        /// Update rebuilds it.
        /// </summary>
        [XmlIgnore]
        public List<DesignCheckFootnote> Footnotes { get; private set; }

        public int Num_New_Issues
        {
            get
            {
                // Counts issues still flagged new: Update adds them with the flag set, and
                // Mark_Issues_Seen clears it.
                return Saved_Issues.Count(issue => issue.New_Issue);
            }
        }

        public DesignCheckResultSaved()
        {
            Saved_Issues = new DesignCheckSavedIssueList();
            Footnotes = new List<DesignCheckFootnote>();
        }

        public int Num_Issues()
        {
            return Saved_Issues.Count;
        }

        /// <summary>
        /// IncludeIgnored passes every issue in the category, ExcludeIgnored keeps only unignored
        /// ones, and IgnoredOnly keeps only ignored ones. Results are sorted by message.
        /// </summary>
        public IEnumerable<DesignCheckSavedIssue> Filter_Saved_Issues(DesignCheckCategory category, DesignCheckIgnoreFilter ignore_filter = DesignCheckIgnoreFilter.IncludeIgnored)
        {
            return Saved_Issues.Where(issue => issue.Category == category && ((ignore_filter == DesignCheckIgnoreFilter.IncludeIgnored) || (ignore_filter == DesignCheckIgnoreFilter.ExcludeIgnored && issue.Ignore == false) || (ignore_filter == DesignCheckIgnoreFilter.IgnoredOnly && issue.Ignore == true))).OrderBy(issue => issue.Message);
        }

        public int Num_Issues(DesignCheckCategory category, DesignCheckIgnoreFilter ignore_filter = DesignCheckIgnoreFilter.IncludeIgnored)
        {
            return Filter_Saved_Issues(category, ignore_filter).Count();
        }

        public void Mark_Issues_Seen()
        {
            lock (Locker)
                Saved_Issues.ForEach(issue => issue.New_Issue = false);
        }

        public void Update(DesignCheckResult check)
        {
            lock (Locker)
			{
                // update existing
                foreach (var issue in check.Issues)
                {
                    // Issues are matched by message text alone. If the check holds two issues with
                    // the same message, the second one updates the saved entry added for the
                    // first.
                    DesignCheckSavedIssue saved_issue = Saved_Issues.Items.FirstOrDefault(x => x.Message == issue.Message);
                    if (saved_issue == null)
                    {
                        Saved_Issues.Add(new DesignCheckSavedIssue(issue));
                    }
                    else
                    {
                        // An existing entry keeps its Ignore and New_Issue flags; only category
                        // and footnote follow the latest check.
                        saved_issue.Category = issue.Category;
                        saved_issue.Footnote = issue.Footnote;
                    }
                }

                // remove issues that were solved since last check
                foreach (DesignCheckSavedIssue entry in Saved_Issues.ToList())
                {
                    if (check.Issues.Count(current => current.Message == entry.Message) == 0)
                    {
                        bool @do = Saved_Issues.Remove(entry);
                    }
                }

                // update footnotes
                Footnotes.Clear();
                foreach (DesignCheckSavedIssue issue in Saved_Issues_Sorted())
                {
                    if (string.IsNullOrEmpty(issue.Footnote) == false)
                    {
                        int i = Footnotes.FindIndex(footnote => footnote.Message == issue.Footnote);
                        if (i >= 0)
                        {
                            issue.Footnote_Num = i + 1;
                        }
                        else
                        {
                            DesignCheckFootnote footnote = new DesignCheckFootnote(issue.Footnote, Footnotes.Count + 1);
                            issue.Footnote_Num = Footnotes.Count + 1;
                            Footnotes.Add(footnote);
                        }
                    }
                }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // The Errors and Warnings sections are always written, even when empty. Notes appear
            // only when at least one exists, ignored ones included.
            sb_Append(sb, $"Errors", DesignCheckCategory.Error);

            sb_Append(sb, $"Warnings", DesignCheckCategory.Warning);

            if (Num_Issues(DesignCheckCategory.Note) > 0)
            {
                sb_Append(sb, $"Notes", DesignCheckCategory.Note);
            }

            if (Footnotes.Count > 0)
            {
                sb.AppendLine($"\nFootnotes:");
                foreach (DesignCheckFootnote footnote in Footnotes)
                {
                    sb.AppendLine(string.Format("\n {0}. {1}", footnote.Number, footnote.Message));
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }

        public class ResultSummary
        {
            /// <summary>
            /// Chosen in Summarize from the error, warning and note counts.
            /// </summary>
            public ResultSummaryIcon Icon;
            public string Tooltip;
            public string Label;
        }

        public enum ResultSummaryIcon
        {
            OK,
            Info,
            Warning,
            Error
        }

        /// <summary>
        /// Errors are counted including ignored ones, while warnings and notes count only unignored
        /// issues. For example, 0 errors, 2 unignored warnings and 1 unignored note reach the fifth
        /// branch. The label is then built from 3 with "issue", and the icon is Warning.
        /// </summary>
        public ResultSummary Summarize(ISingleDeviceDesign design)
        {
            ResultSummary rs = new ResultSummary();

            int cnt_error = Num_Issues(DesignCheckCategory.Error);
            int cnt_warning = Num_Issues(DesignCheckCategory.Warning, DesignCheckIgnoreFilter.ExcludeIgnored);
            int cnt_warning_ign = Num_Issues(DesignCheckCategory.Warning, DesignCheckIgnoreFilter.IgnoredOnly);
            int cnt_note = Num_Issues(DesignCheckCategory.Note, DesignCheckIgnoreFilter.ExcludeIgnored);
            int cnt_note_ign = Num_Issues(DesignCheckCategory.Note, DesignCheckIgnoreFilter.IgnoredOnly);
            string type = design.Meta.Type_Label;
            string type_lc = design.Meta.Type_Label.ToLower();

            // Add Label and Icon
            if (cnt_error == 0 && cnt_warning == 0 && cnt_note == 0)
            {
                rs.Label = type + " is good to go!";
                rs.Icon = ResultSummaryIcon.OK;
            }
            else if (cnt_error == 0 && cnt_warning == 0)
            {
                rs.Label = cnt_note.Plural("note");
                rs.Icon = ResultSummaryIcon.Info;
            }
            else if (cnt_error == 0 && cnt_note == 0)
            {
                rs.Label = (cnt_warning).Plural("warning");
                rs.Icon = ResultSummaryIcon.Warning;
            }
            else if (cnt_warning == 0 && cnt_note == 0)
            {
                rs.Label = cnt_error.Plural("error");
                rs.Icon = ResultSummaryIcon.Error;
            }
            else if (cnt_error == 0)
            {
                int cnt_total_warnings = cnt_warning + cnt_note;
                rs.Label = cnt_total_warnings.Plural("issue");
                rs.Icon = ResultSummaryIcon.Warning;
            }
            else
            {
                int cnt_total_issues = cnt_error + cnt_warning + cnt_note;
                rs.Label = cnt_total_issues.Plural("issue");
                rs.Icon = ResultSummaryIcon.Error;
            }

            // Add Tooltip
            StringBuilder sb = new StringBuilder();

            // The first sentence reports only warnings and errors; notes are not mentioned.
            sb.Append($"{cnt_warning.Plural("warning")} and {cnt_error.Plural("error")} were found in this {type_lc}");

            if (cnt_warning_ign > 0)
            {
                sb.Append($"  • There {(cnt_warning_ign != 1 ? "are" : "is")} also {cnt_warning_ign.Plural("warning")} that {(cnt_warning_ign != 1 ? "are" : "is")} being ignored");
            }

            // A review request wins over the "ignored" remark. That remark appears only when
            // nothing blocking is left and some warnings are ignored.
            if (cnt_error != 0 || cnt_warning != 0)
            {
                sb.AppendLine();
                sb.AppendLine();
                sb.Append("Please review these issues before releasing this " + type_lc + ".");
            }
            else if (cnt_warning_ign != 0)
            {
                sb.AppendLine();
                sb.AppendLine();
                sb.Append("All issues are either resolved or being ignored.");
            }

            rs.Tooltip = sb.ToString();

            return rs;
        }

        /// <summary>
        /// Writes a header, then either a "none found" style line or one bullet per issue. Each
        /// bullet carries an ignored marker and a footnote reference when they apply. Every issue
        /// in the category is listed, ignored ones included.
        /// </summary>
        private void sb_Append(StringBuilder sb, string header, DesignCheckCategory category)
        {
            sb.AppendLine($"{header}:");

            var issues = Filter_Saved_Issues(category);

            if (issues.Count() == 0)
            {
                // Reuses the header in lower case, so "Warnings" gives "-warnings were found".
                sb.AppendLine($"   -{header.ToLower()} were found");
            }
            else
            {
                foreach (DesignCheckSavedIssue issue in issues)
                {
                    sb.AppendFormat("\n • {0}", issue.Message);
                    if (issue.Ignore)
                    {
                        sb.Append(" [ignored]");
                    }
                    // Zero means Update gave this issue no footnote.
                    if (issue.Footnote_Num > 0)
                    {
                        sb.AppendFormat(" [Footnote {0}]", issue.Footnote_Num);
                    }
                    sb.AppendLine();
                }
            }
            sb.AppendLine();
        }

        [Serializable]
        public class DesignCheckSavedIssueList : CollectionOf<DesignCheckSavedIssue> { }

    }
}
