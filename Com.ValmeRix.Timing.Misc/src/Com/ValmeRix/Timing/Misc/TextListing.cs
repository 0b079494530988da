using System.Collections;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>A table built in a string (String_Builder): a header, lines, and Done to lay it out.</summary>
    public class TextListing : ExtendedListLogger
    {
        public enum Mode
        {
            Normal,
        }

        public TextListing(Mode mode, LineOutputFormat format) : base(OutputTarget.StringResult, format) { }

        public void AddHeader(params object[] items) { WriteHeader((IList)items); }
        public void AddLine(params object[] items) { WriteRow((IList)items); }
        public void Done() { Close(); }
    }
}
