using System.Security;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Windows
{
    /// <summary>
    /// The Python debug window's comparison of two results as an HTML document (DiffPlexUtils, side
    /// by side): each space is written as WhiteSpaceString and each tab as TabString; with
    /// DiffIsOptional only the differing lines are shown; AddShowWhiteSpaceUtil adds a line that
    /// tells the whitespace marker.
    /// </summary>
    public class DiffPlexHtmlBuilder
    {
        public bool AddShowWhiteSpaceUtil = true;
        public string WhiteSpaceString = " ";
        public string TabString = "\t";
        public bool DiffIsOptional;

        string Old_Text = "";
        string New_Text = "";

        public void Update_Text_Boxes(string old_text, string new_text)
        {
            Old_Text = Mark_White_Space(old_text);
            New_Text = Mark_White_Space(new_text);
        }

        string Mark_White_Space(string text)
        {
            return (text ?? "").Replace("\t", TabString ?? "").Replace(" ", WhiteSpaceString ?? " ");
        }

        public string Create_Document()
        {
            var diff = new DiffPlexUtils
            {
                Left_Title = "Old",
                Right_Title = "New",
                Include_Differences_Only = DiffIsOptional,
                Ignore_Whitespace = false,
            };
            diff.Diff2(Old_Text, New_Text);
            string legend = AddShowWhiteSpaceUtil ? "<p>Whitespace is shown as \"" + SecurityElement.Escape(WhiteSpaceString ?? "") + "\".</p>\r\n" : "";
            return diff.Html_Header() + legend + diff.To_Html() + diff.Html_Footer();
        }
    }
}
