using System.Text;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// An HTML fragment built a piece at a time (the crosstalk indicator's tooltip): the opening
    /// text, then list items; Finish closes an open list.
    /// </summary>
    public class HTML_String
    {
        private readonly StringBuilder sb = new StringBuilder();
        private bool list_open;

        public HTML_String(string start)
        {
            sb.Append(start);
        }

        public void Append_UL_Start()
        {
            sb.Append("<ul>");
            list_open = true;
        }

        public void Append_LI(string format, params object[] args)
        {
            sb.Append("<li>").Append(args.Length == 0 ? format : string.Format(format, args)).Append("</li>");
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
