/*
 * Extends a check issue with the user's ignore flag, a new-since-last-seen flag and a footnote
 * number, for storage in the saved result list.
 */
using Com.ValmeRix.Timing.Misc;
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Data
{
    [Serializable]
    public class DesignCheckSavedIssue : DesignCheckIssue
    {
        public DesignCheckSavedIssue() { }

        /// <summary>
        /// A copy taken from a fresh check starts unignored and marked new; the saved list's Update
        /// relies on this for new issues.
        /// </summary>
        public DesignCheckSavedIssue(DesignCheckIssue issue)
        {
            this.Category = issue.Category;
            this.Message = issue.Message;
            this.Ignore = false;
            this.New_Issue = true;
            this.Footnote = issue.Footnote;
        }

        public static readonly string Ignore_Key = "Ignore";
        public bool Ignore { get { return Get<bool>(Ignore_Key); } set { bool @do = Set(Ignore_Key, value); } }

        public static readonly string New_Issue_Key = "New_Issue";
        public bool New_Issue { get { return Get<bool>(New_Issue_Key); } set { bool @do = Set(New_Issue_Key, value); } }

        /// <summary>
        /// Set by the saved result's Update and not serialized, so it stays zero until Update runs.
        /// </summary>
        [XmlIgnore]
        public int Footnote_Num { get; internal set; }

        [XmlIgnore]
        public string Footnote_Num_String
        {
            get
            {
                // Zero means no footnote, so the result is an empty string; 3 gives "(3)".
                if (Footnote_Num != 0)
                        return "("+  Footnote_Num.ToString() + ")";
                else
                    return "";
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder($"[{Category}] {Message}");

            PelsaRel<string> list = new PelsaRel<string>();
            if (New_Issue)
            {
                list.Add("new");
            }
            if (Ignore)
            {
                list.Add("ignored");
            }
            // Flags are appended only when present, for example " (new, ignored)".
            if (list.Length > 0)
            {
                sb.AppendFormat($" ({list.Join(", ")})");
            }
            return sb.ToString();
        }
    }
}
