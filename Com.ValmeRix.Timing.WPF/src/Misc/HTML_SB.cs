namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// The HTML builder (HTML) under the name the PTP module's pages give it, a paragraph at a time.
    /// </summary>
    public class HTML_SB : HTML
    {
        public void Para(string text)
        {
            Paragraph(text);
        }
    }
}
