using System.Text;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Builds a short HTML text (a tooltip): a heading, then list items; the markup given is kept as it is.
    /// Finish closes an open list.
    /// </summary>
    public class HTML_String
    {
        private readonly StringBuilder sb = new StringBuilder();
        private bool list_open;

        public HTML_String(string heading)
        {
            sb.Append(heading);
        }

        public HTML_String Append_UL_Start()
        {
            if (!list_open)
            {
                sb.Append("<ul>");
                list_open = true;
            }
            return this;
        }

        /// <summary>
        /// One list item; a list is opened first when none is open.
        /// </summary>
        public HTML_String Append_LI(string text)
        {
            Append_UL_Start();
            sb.Append("<li>").Append(text).Append("</li>");
            return this;
        }

        public HTML_String Append_LI(string format, params object[] args)
        {
            return Append_LI(string.Format(format, args));
        }

        public HTML_String Finish()
        {
            if (list_open)
            {
                sb.Append("</ul>");
                list_open = false;
            }
            return this;
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }
}
