using System.Text;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A help text built a piece at a time as HTML (the Si538x phase delay help): paragraphs and bullet
    /// lines, each given as markup; ToString gives the page.
    /// </summary>
    public class ToHtml
    {
        private readonly StringBuilder sb = new StringBuilder();
        private bool in_list;

        public void Add_Paragraph(string markup)
        {
            End_List();
            sb.Append("<p>").Append(markup).Append("</p>");
        }

        public void Add_Bullet(string markup)
        {
            if (!in_list)
            {
                sb.Append("<ul>");
                in_list = true;
            }
            sb.Append("<li>").Append(markup).Append("</li>");
        }

        private void End_List()
        {
            if (in_list)
            {
                sb.Append("</ul>");
                in_list = false;
            }
        }

        public override string ToString()
        {
            End_List();
            return "<html><body>" + sb + "</body></html>";
        }
    }
}
