/*
 * Wraps a StringBuilder to assemble multi-line text from plain pieces, formatted lines and
 * indented lines. Formatted appends pass the format and arguments to HYL.GZ. Indented lines start
 * with level times IndentSize spaces, and those space strings are cached in one dictionary that
 * all instances share. Clear, RemoveLast and TrimEnd return the builder so calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;


namespace A
{
    public class TextBuilder
    {
        public byte IndentSize;

        /// <summary>
        /// Every constructor except the byte one chains here with 3, so the default indent is three
        /// spaces per level.
        /// </summary>
        public TextBuilder() : this(3) { }

        public TextBuilder(string str) : this(3) {
            this.Append(str);
        }
        public TextBuilder(object obj) : this(3) {
            this.Append(obj);
        }

        public TextBuilder(string format, params object[] args) : this(3) {
            Append(format, args);
        }

        /// <summary>
        /// Field initializers run before any constructor body, so Builder exists in every
        /// constructor, the byte one included.
        /// </summary>
        public StringBuilder Builder = new StringBuilder();

        /// <summary>
        /// A constant int from 0 to 255, such as new TextBuilder(5), binds to this constructor and
        /// sets the indent instead of appending 5. An int variable binds to the object constructor.
        /// </summary>
        public TextBuilder(byte x) {
            this.IndentSize = x;
        }

        /// <summary>
        /// Static and keyed by space count, so builders with different IndentSize share entries.
        /// For example, level 2 at size 3 and level 3 at size 2 both use the six-space string.
        /// </summary>
        private static readonly Dictionary<int, string> IndentCache = new Dictionary<int, string>();

        public int Length { get { return Builder.Length; } }

        /// <summary>
        /// Copies the whole text out with ToString, then searches it for the given string.
        /// </summary>
        public bool Contains(string haystack) { return this.ToString().Contains(haystack); }

#region |   Append to existing string

        public void Append(string s) {
            Builder.Append(s);
        }
        public void Append(object obj) {
            // A null object appends nothing.
            if (obj != null) {
                Builder.Append(obj.ToString());
            }
        }
        public void Append(string format, params object[] args) {
            Builder.Append(HYL.GZ(format, args));
        }
#endregion

        public void Append_Format(string format, params object[] args) { Append(format, args); }
        public void AppendFormat(string format, params object[] args) { Append(format, args); }
        /// <summary>Appends at one indent level.</summary>
        public void AppendFormatIndented(string format, params object[] args) { Append(Indent(1)); Append(format, args); }

        /// <summary>
        /// A lone string binds here and is not formatted, so braces in it stay literal. A string
        /// with arguments binds to the format overload below.
        /// </summary>
        public void AppendLine(string str) {
            Builder.AppendLine(str);
        }
        public void AppendLine(object obj) {
            Append(obj);
            Append(Environment.NewLine);
        }
        public void AppendLine(string format, params object[] args)
        {
            Append(format, args);
            Append(Environment.NewLine);
        }
        //Appends an indent object if level greater than zero.
        public void AppendLine(int level, string format, params object[] args)
        {
            // Level 0 gives an empty string. A negative level makes a negative count, which the
            // string constructor rejects with ArgumentOutOfRangeException.
            Append(Indent(level));
            AppendLine(format, args);
        }
        public void AppendLine() {
            Builder.Append(Environment.NewLine);
        }

        public override string ToString()
        {
            return Builder.ToString();
        }

        public TextBuilder Clear()
        {
            Builder.Clear();
            return this;
        }

        public TextBuilder RemoveLast(int count)
        {
            Builder.Length = KOL.OZ<int>(0, Builder.Length - count, Builder.Length);
            return this;
        }

        /// <summary>
        /// Steps back over trailing whitespace of any kind, including newlines, and cuts the length
        /// there. A builder holding only whitespace ends up empty.
        /// </summary>
        public TextBuilder TrimEnd()
        {
            int num = Builder.Length;
            while (num > 0 && char.IsWhiteSpace(Builder[num - 1])) {
                num--;
            }
            Builder.Length = num;
            return this;
        }

        public void SaveToFile(string filename)
        {
            // File.WriteAllText replaces any existing file and writes UTF-8 without a byte order
            // mark.
            File.WriteAllText(filename, ToString());
        }

        public void AppendUnderlined(string text, string ch = "=")
        {
            AppendLine(text);
            // text must not be null, since its Length sets the size of the underline.
            AppendLine(HYL.IZ(ch, text.Length));
        }
        //Return string of spaces for indenting.
        //Cache, don't generate this over and over!
        private string Indent(int level) {
            int count = level * this.IndentSize;
            string spaces = null;
            if (!IndentCache.TryGetValue(count, out spaces)) {
                spaces = new string(' ', count);
                IndentCache[count] = spaces;
            }
            return spaces;
        }
    }
}
