using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// Two register-settings exports compared as an HTML document (the design debug window's diff):
    /// side by side under the two headers, or, as a diffs report, one column of removed and added
    /// lines; with Diffs_Only the unchanged lines are left out. Generate compares, Export gives the
    /// complete document.
    /// </summary>
    public class Settings_Diff_Old_ViewModel
    {
        public bool Options_Is_Diffs_Report;
        public string Options_Header1_Text = "";
        public string Options_Header2_Text = "";
        public bool Options_Diffs_Only = true;

        string Old_Text = "";
        string New_Text = "";

        public void Generate(string old_text, string new_text)
        {
            Old_Text = old_text ?? "";
            New_Text = new_text ?? "";
        }

        public string Export()
        {
            var diff = new DiffPlexUtils
            {
                Left_Title = Options_Header1_Text,
                Right_Title = Options_Header2_Text,
                Do_Line_Diff = Options_Is_Diffs_Report,
                Include_Differences_Only = Options_Diffs_Only,
                Ignore_Whitespace = false,
            };
            diff.Diff2(Old_Text, New_Text);
            return diff.Html_Header() + diff.To_Html() + diff.Html_Footer();
        }
    }
}
