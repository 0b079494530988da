using System.Text;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// The text of a tooltip pane built a piece at a time (the Si535x crosstalk indicator's): a
    /// title line, then separator lines and bullet lines; Build gives the text.
    /// </summary>
    public class PaneTextFormatter
    {
        private readonly StringBuilder sb = new StringBuilder();

        public PaneTextFormatter(string title)
        {
            sb.Append(title);
        }

        public void Add_Separator()
        {
            sb.AppendLine().Append("----------------");
        }

        public void Add_Bullet(string text)
        {
            sb.AppendLine().Append("\u2022 ").Append(text);
        }

        public string Build()
        {
            return sb.ToString();
        }
    }
}
