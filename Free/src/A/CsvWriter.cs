using System;
using System.IO;
using System.Text;
using System.Collections;

namespace A {
    ///<summary>A specialized StreamWriter class for generating CSV files</summary>
    public class CsvWriter : StreamWriter {
        /// <summary>
        /// The separator is used only by PackLine; writing otherwise goes through StreamWriter.
        /// </summary>
        private char _separator;

        #region Constructors
        /// <summary>Create a FileStream with the specified path and the default buffer size (see remarks)</summary>
        /// <remarks>The separator character is a comma</remarks>
        public CsvWriter(string path) : this(path, ',', false) { }
        /// <summary>Create a FileStream with the specified path, append option, and the default buffer size (see remarks)</summary>
        /// <remarks>The separator character is a comma</remarks>
        public CsvWriter(string path, bool append) : this(path, ',', append) { }
        /// <summary>Create a FileStream with the specified path, encoding, append option, and the default buffer size (see remarks)</summary>
        /// <remarks>The separator character is a comma</remarks>
        public CsvWriter(string path, Encoding encoding, bool append) : this(path, encoding, ',', append) { }
        /// <summary>Create a FileStream with the specified path, separator character, append option, and the default buffer size (see remarks)</summary>
        public CsvWriter(string path, char separator, bool append)
          : base(path, append) {
            this._separator = separator;
        }

        /// <summary>Create a FileStream with the specified path, encoding, separator character, append option, and the default buffer size (see remarks)</summary>
        public CsvWriter(string path, Encoding encoding, char separator, bool append)
          : base(path, append, encoding) {
            this._separator = separator;
        }

        /// <summary>Create a writer on the specified stream</summary>
        /// <remarks>The separator character is a comma</remarks>
        public CsvWriter(Stream stream) : this(stream, ',') { }

        /// <summary>Create a writer on the specified stream</summary>
        public CsvWriter(Stream stream, char separator)
          : base(stream) {
            this._separator = separator;
        }

        /// <summary>Create a writer on the specified stream</summary>
        public CsvWriter(Stream stream, Encoding encoding, char separator)
          : base(stream, encoding) {
            this._separator = separator;
        }
        #endregion

        /// <summary>The character used to separate the fields (default value is comma)</summary>
        public char Separator {
            get { return _separator; }
            set { _separator = value; }
        }

        /// <summary>Write a line to the underlying stream using the specified fields</summary>
        public void WriteLine(params object[] fields) {
            // The cast selects the IList overload; passing the array as is would call this same
            // method again.
            this.WriteLine((IList)fields);
        }

        /// <summary>Write a line to the underlying stream using the specified fields</summary>
        public void WriteLine(IList fields) {
            this.Write(PackLine(Separator, fields));
            // Uses the writer's NewLine, so line endings follow that property.
            this.Write(this.NewLine);
        }

        /// <summary>
        /// A null item becomes an empty field; no separator follows the last field, so an empty
        /// list gives an empty string.
        /// </summary>
        static public string PackLine(char sep, IList list) {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < list.Count; i++) {
                string tmp = (list[i] == null) ? "" : list[i].ToString();
                // Only fields containing the separator, a double quote or a line break are wrapped and escaped,
                // with the table strings that ParseField reverses; others are written verbatim.
                if (tmp.IndexOfAny(new char[] { sep, '"', '\r', '\n' }) >= 0)
                    tmp = StringTable.Get(3355) + tmp.Replace(StringTable.Get(3355), StringTable.Get(3358)) + StringTable.Get(3355);

                sb.Append(tmp);
                if (i < list.Count - 1)
                    sb.Append(sep);
            }
            return sb.ToString();
        }
    }
}
