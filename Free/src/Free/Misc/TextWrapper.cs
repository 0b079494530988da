using System;
using System.Text;

namespace Free.Misc
{
    /// <summary>
    /// Breaks a text between words into lines of at most Line_Length characters, indent included:
    /// the first line starts with Indent, the others with Next_Line_Indent. A word longer than a
    /// line stands on a line of its own.
    /// </summary>
    public class TextWrapper
    {
        public string Indent = "";
        public string Next_Line_Indent = "";
        public int Line_Length = 80;

        /// <summary>The text wrapped, every line ended by a new line.</summary>
        public string Parse(string text)
        {
            var sb = new StringBuilder();
            var line = new StringBuilder(Indent);
            bool line_has_word = false;
            foreach (string word in (text ?? "").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line_has_word && line.Length + 1 + word.Length > Line_Length)
                {
                    sb.Append(line).Append(Environment.NewLine);
                    line.Clear().Append(Next_Line_Indent);
                    line_has_word = false;
                }
                if (line_has_word)
                    line.Append(' ');
                line.Append(word);
                line_has_word = true;
            }
            sb.Append(line).Append(Environment.NewLine);
            return sb.ToString();
        }
    }
}
