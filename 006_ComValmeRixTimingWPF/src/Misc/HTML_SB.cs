using System.Text;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Builds the HTML markup that a DynamicFlowDocument shows, a paragraph at a time.
    /// </summary>
    public class HTML_SB
    {
        private readonly StringBuilder sb = new StringBuilder();

        public void Para(string text)
        {
            sb.Append("<p>").Append(text).Append("</p>");
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }
}
