namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// The text of a tooltip, built line by line (A.MGL, as the Si538x wizard builds its estimated power tooltip):
    /// Append adds text, Append_Line ends a line.
    /// </summary>
    public class HtmlTooltipBuilder : A.MGL
    {
        public void Append_Line() { AppendLine(); }
        public void Append_Line(string text) { AppendLine(text); }
        public void Append_Line(string format, params object[] args) { AppendLine(format, args); }
    }
}
