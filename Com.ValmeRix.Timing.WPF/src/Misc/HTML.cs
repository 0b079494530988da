using System.Text;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Builds the HTML markup that a DynamicFlowDocument shows (the OPN wizard's result page): headings and
    /// formatted paragraphs, in the order added.
    /// </summary>
    public class HTML
    {
        private readonly StringBuilder sb = new StringBuilder();

        public void Heading_2(string text)
        {
            sb.Append("<h2>").Append(text).Append("</h2>");
        }

        /// <summary>A paragraph of the text, formatted with the arguments when there are any.</summary>
        public void Paragraph(string format, params object[] args)
        {
            sb.Append("<p>").Append(args.Length == 0 ? format : string.Format(format, args)).Append("</p>");
        }

        /// <summary>Markup added as it is.</summary>
        protected void Append_Markup(string markup)
        {
            sb.Append(markup);
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }

    /// <summary>
    /// The markup builder (HTML) under the dashboard's name: Append adds markup as it is, formatted
    /// with the arguments when there are any.
    /// </summary>
    public class SimpleMarkup : HTML
    {
        public void Append(string format, params object[] args)
        {
            Append_Markup(args.Length == 0 ? format : string.Format(format, args));
        }
    }
}
