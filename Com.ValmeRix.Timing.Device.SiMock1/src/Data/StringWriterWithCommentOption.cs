using System.Globalization;
using System.IO;

namespace Com.ValmeRix.Timing.Device.SiMock1.Data
{
    /// <summary>
    /// The text writer of SiMock1Design's summaries: a line from a format and its arguments.
    /// </summary>
    public class StringWriterWithCommentOption : StringWriter
    {
        public StringWriterWithCommentOption() : base(CultureInfo.InvariantCulture) { }

        public void Write_Line()
        {
            WriteLine();
        }

        public void Write_Line(string text)
        {
            WriteLine(text);
        }

        public void Write_Line_With(string format, params object[] args)
        {
            WriteLine(string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }
}
