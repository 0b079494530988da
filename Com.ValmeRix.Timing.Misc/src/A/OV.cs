using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace A {
    public class OV {
        public byte E;
        private const byte DefaultIndentSize = 3;
        public StringBuilder Q = new StringBuilder();
        /// <summary>
        /// Indent strings are cached by width and shared by all instances; access to the dictionary
        /// is locked.
        /// </summary>
        private static readonly Dictionary<int, string> indentCache = new Dictionary<int, string>();
        public OV()
            : this(DefaultIndentSize) {
        }

        /// <summary>
        /// These constructors use the default indent and write their argument without a trailing
        /// newline.
        /// </summary>
        public OV(string text)
            : this(DefaultIndentSize) {
            T(text);
        }

        public OV(object value)
            : this(DefaultIndentSize) {
            T(value);
        }

        public OV(string format, params object[] args)
            : this(DefaultIndentSize) {
            T(format, args);
        }

        public OV(byte indentSize) {
            E = indentSize;
        }

        public int U => Q.Length;

        public bool L(string text) {
            return ToString().Contains(text);
        }

        public void T(string text) {
            Q.Append(text);
        }

        public void T(object value) {
            // A null value appends nothing.
            Q.Append(value?.ToString());
        }

        public void T(string format, params object[] args) {
            Q.Append(TextFunctions.Format(format, args));
        }

        /// <summary>
        /// AppendLine ends the line with Environment.NewLine, the same ending the other J overloads
        /// append.
        /// </summary>
        public void J(string text) {
            Q.AppendLine(text);
        }

        public void J(object value) {
            T(value);
            T(Environment.NewLine);
        }

        public void J(string format, params object[] args) {
            T(format, args);
            T(Environment.NewLine);
        }

        /// <summary>
        /// The indent goes before the formatted text only; e.g. level 2 with E of 3 puts six spaces
        /// in front.
        /// </summary>
        public void J(int level, string format, params object[] args) {
            T(GetIndent(level));
            J(format, args);
        }

        public void J() {
            Q.Append(Environment.NewLine);
        }

        public override string ToString() {
            return Q.ToString();
        }

        public OV O() {
            Q.Clear();
            return this;
        }

        public OV V(int count) {
            // Removes up to count characters from the end; NumberHelpers.T keeps the new length between 0 and
            // the current length.
            Q.Length = NumberHelpers.T(0, Q.Length - count, Q.Length);
            return this;
        }

        /// <summary>
        /// Removes trailing whitespace, newlines included, e.g. "ab \r\n" becomes "ab"; text made
        /// only of whitespace becomes empty.
        /// </summary>
        public OV F() {
            int length = Q.Length;
            while (length > 0 && char.IsWhiteSpace(Q[length - 1])) {
                length--;
            }

            Q.Length = length;
            return this;
        }

        /// <summary>
        /// Overwrites any existing file with the current text.
        /// </summary>
        public void I(string path) {
            File.WriteAllText(path, ToString());
        }

        /// <summary>
        /// Writes the title, then a line made by TextFunctions.Repeat from underline and the
        /// title's length, each followed by a newline.
        /// </summary>
        public void P(string title, string underline = "=") {
            J(title);
            J(TextFunctions.Repeat(underline, title.Length));
        }

        /// <summary>
        /// The cache key is the width, not the level, so builders with different E values share
        /// entries of the same width. Level 0 gives an empty string, and a negative level gives a
        /// negative width, which makes new string throw.
        /// </summary>
        private string GetIndent(int level) {
            int width = level * E;
            string value = null;
            lock (indentCache) {
                if (!indentCache.TryGetValue(width, out value)) {
                    value = new string(' ', width);
                    indentCache[width] = value;
                }
            }

            return value;
        }
    }
}
