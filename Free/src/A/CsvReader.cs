/*
 * Reads delimited text one physical line at a time, splitting each line into string fields on a
 * configurable separator and unquoting fields wrapped in double quotes. Every constructor leads to
 * the stream overload, which wraps the stream in a StreamReader. NextLine hands each line to the
 * static ParseLine, which walks it field by field, with ParseField and FindEndOfQuotes sharing one
 * offset.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace A {
    public class CsvReader : IDisposable {
        private Stream _stream = null;
        private StreamReader _reader = null;
        private char _separator = ',';

        public CsvReader(Stream stream) : this(stream, null, ',') {
        }

        public CsvReader(Stream stream, char separator) : this(stream, null, separator) {
        }

        public CsvReader(Stream stream, Encoding encoding) : this(stream, encoding, ',') {
        }

        public CsvReader(Stream stream, Encoding encoding, char separator) {
            this._separator = separator;
            _stream = stream;
            // The check runs before a reader is built; a null encoding lets StreamReader choose
            // its default.
            if (!stream.CanRead)
                throw new CSVException(StringTable.Get(3363));
            _reader = (encoding == null) ? new StreamReader(stream) :
                new StreamReader(stream, encoding);
        }

        public CsvReader(string file)
            : this(file, null, ',') {
        }

        public CsvReader(string file, char separator)
            : this(file, null, separator) {
        }

        public CsvReader(string file, Encoding encoding)
            : this(file, encoding, ',') {
        }

        public CsvReader(string file, Encoding encoding, char separator)
          : this(new FileStream(file, FileMode.Open), encoding, separator) {
        }

        public char Separator {
            get { return _separator; }
            set { _separator = value; }
        }

        public string[] NextLine() {
            // ReadLine returns null at end of stream, and ParseLine passes it back, so null marks
            // the end for callers.
            string line = _reader.ReadLine();

            return ParseLine(Separator, line);
        }

        static public string[] ParseLine(char sep, string line) {
            // An empty line gives a zero-length array, not one empty field.
            if (line == null)
                return null;
            if (line.Length == 0)
                return new string[0];
            System.Collections.ArrayList res = new System.Collections.ArrayList();

            ParseLine(sep, res, line);

            return (string[])res.ToArray(typeof(string));
        }

        static private void ParseLine(char sep, ArrayList res, string line) {
            // offset always sits on the separator before the next field, so starting at -1 lets
            // the first field begin at index 0. For "a,b", the first field "a" leaves offset at 1,
            // and "b" then leaves it at 3, which ends the loop.
            int offset = -1;
            while (offset < line.Length) {
                string tmp = ParseField(sep, line, ref offset);
                res.Add(tmp);
            }
        }

        static private string ParseField(char sep, string line, ref int offset) {
            // A separator in the last position still owes one field, so "a," yields "a" and then
            // an empty string.
            if (offset == line.Length - 1) {
                offset += 1;
                return "";
            }
            int pos = offset + 1;
            if (line[pos] == '"') {
                if (pos == line.Length - 1) {
                    offset = pos + 1;
                    return StringTable.Get(3355);
                }
                // For the line `"a""b",c` the closing quote is at 5, offset becomes 6 whatever
                // character stands there, and `a""b` goes through the table replacement that
                // reverses CsvWriter.PackLine.
                int end = FindEndOfQuotes(line, pos + 1);
                offset = end + 1;
                return line.Substring(pos + 1, end - pos - 1).Replace(StringTable.Get(3358), StringTable.Get(3355));
            } else {
                int end = line.IndexOf(sep, pos);
                if (end == -1) {
                    offset = line.Length;
                    return line.Substring(pos);
                } else {
                    offset = end;
                    return line.Substring(pos, end - pos);
                }
            }
        }

        /// <summary>
        /// Returns the index of the first quote that is not followed by another quote, so a doubled
        /// quote is skipped as one unit. With no closing quote it returns what.Length, and the
        /// field runs to the end of the line.
        /// </summary>
        static private int FindEndOfQuotes(string what, int start) {
            int offset = start - 1;
            while (++offset < what.Length) {
                if (what[offset] == '"') {
                    if (offset >= what.Length - 1 || what[offset + 1] != '"')
                        return offset;
                    ++offset;
                }
            }
            return offset;
        }

        /// <summary>
        /// Each line is read only when the enumerator advances, and enumeration stops at the first
        /// null.
        /// </summary>
        public IEnumerable<string[]> ReadAllLines() {
            string[] line;
            while ((line = NextLine()) != null)
                yield return line;
        }

        #region IDisposable Members
        public void Dispose() {
            // Closing the StreamReader also closes the stream beneath it, so the stream is closed
            // directly only when there is no reader.
            if (_reader != null)
                _reader.Close();
            else if (_stream != null)
                _stream.Close();
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// Eccezione del package
    /// </summary>
    public class CSVException : ApplicationException {
        #region Constructors
        public CSVException()
            : this(StringTable.Get(3438)) {
        }

        public CSVException(string message)
            : base(message) {
        }

        public CSVException(string message, Exception innerException)
            : base(message, innerException) {
        }

        protected CSVException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context1) : base(info, context1) {
        }
        #endregion
    }
}
