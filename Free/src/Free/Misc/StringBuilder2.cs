using System.Text;

namespace Free.Misc
{
    /// <summary>
    /// A string builder whose AppendLine also takes a format and its arguments; a line given without
    /// arguments is appended as written, braces and all.
    /// </summary>
    public class StringBuilder2
    {
        private readonly StringBuilder sb = new StringBuilder();

        public StringBuilder2 AppendLine(string text)
        {
            sb.AppendLine(text);
            return this;
        }

        public StringBuilder2 AppendLine(string format, params object[] args)
        {
            sb.AppendLine(string.Format(format, args));
            return this;
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }
}
