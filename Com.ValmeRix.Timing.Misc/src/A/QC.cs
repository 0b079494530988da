using System;
using System.IO;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Misc;

namespace A {
    /// <summary>
    /// For handling different output storage. 
    /// </summary>
    public class QC : IDisposable {
        private LineOutputFormat format;
        private StreamReader reader;

        // Convenience functions...
        #region Convenience Functions

        /// <summary>
        /// The only constructor.
        /// </summary>
        /// <param name="Format">The way the delimiters are inserted into the line.</param>
        /// <param name="Path">Path to the file to open.</param>
        public QC(LineOutputFormat Format, string Path) {
            // Text and HTML will never be allowed.
            if(Format == LineOutputFormat.Text || Format == LineOutputFormat.HTML) {
                // Only Tab and CSV can be parsed into cells, so the other formats are rejected
                // before any file is opened.
                throw new Exception(LN.H(29975));
            } // if

            Line_Format = Format;

            // We need to stay flexible to try and open logs from active processes...but only as read access.
            try {
                // If the first open fails with an IOException, for example because another process
                // holds the file, the second attempt opens it read-only with ReadWrite sharing so
                // the writer can keep writing.
                Reader = new StreamReader(Path);
            } catch(IOException) {
                Reader = new StreamReader(new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            } // catch
        } // function
        #endregion



        #region Properties
        /// <summary>
        /// The way the lines were stored, as structured data.
        /// </summary>
        public LineOutputFormat Line_Format {
            get {
                return format;
            }
            private set {
                format = value;
            }
        }

        /// <summary>
        /// An object, other than this class, which advances the file pointer.
        /// </summary>
        public StreamReader Reader {
            get {
                return reader;
            }
            private set {
                reader = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Load every match found in the text into a List&lt;&gt;.
        /// </summary>
        /// <param name="Format"></param>
        /// <param name="Text"></param>
        /// <returns></returns>
        public static YC Q(LineOutputFormat Format, string Text) {
            // The object to return...
            YC value = new YC();

            // Each match becomes one row in the list, parsed in the given format.
            foreach (Match item in Regex.Matches(Text, LN.H(29962))) {
                value.I(Format, item.Value);
            } // foreach

            return value;
        } // function

        /// <summary>
        /// Read the next line from the file.
        /// </summary>
        /// <returns>A structure of the line itself, and all its sub-strings.  At the end of the file, null is sent.</returns>
        public KC U() {
            KC value = new KC();

            // ReadLine returns null at the end of the file, so null here means there are no more
            // lines and the method returns null.
            value.E = Reader.ReadLine();
            if (value.E == null)
                return null;

            // Any format other than CSV is split on tabs; the constructor allows only Tab and CSV
            // to reach this point.
            if (Line_Format == LineOutputFormat.CSV)
                value.H = T(value.E);   // Split on comma
            else
                value.H = J(value.E);   // Split on tab...

            return value;
        } // function

        /// <summary>
        /// Take a line from SaveLogAs_Line and return an array of strings based on the way the record was structured.
        /// </summary>
        /// <param name="Format">The way the line was formed</param>
        /// <param name="Line">The line to process.</param>
        /// <returns>An array of strings.</returns>
        public static string[] L(LineOutputFormat Format, string Line) {
            switch (Format) {
                case LineOutputFormat.Tab:
                    return J(Line);

                case LineOutputFormat.CSV:
                    return T(Line);

                // Text and HTML land here and throw, since they have no cell structure to split.
                default:
                    // Never hits.
                    throw new Exception(LN.H(16407));
            } // switch
        } // function
        #endregion


        #region Convenience
        /// <summary>
        /// Parse a line that was output as '[r], col, col, col...'.
        /// </summary>
        /// <param name="Line">The line to parse.</param>
        /// <returns></returns>
        public static string[] T(string Line) {
            return CsvReader.ParseLine(',', Line);
        } // function

        /// <summary>
        /// Parse a line that was output as 'r\tcol\tcol\tcol...'.
        /// </summary>
        /// <param name="Line">The line to parse.</param>
        /// <returns></returns>
        public static string[] J(string Line) {
            // Empty fields are kept, so "a\t\tb" gives three cells.
            return Line.Split('\t');
        } // function

        /// <summary>
        /// Close the file.
        /// </summary>
        public virtual void K() {
            // After the first call Reader is null, so calling this again, or calling Dispose after
            // it, does nothing.
            if(Reader != null) {
                Reader.Close();
                Reader.Dispose();
                Reader = null;
            } // if
        } // function

        /// <summary>
        /// This function closes any resources that came from outside.
        /// </summary>
        public void Dispose() {
            K();
        } // function
        #endregion

        #region Classes

        /// <summary>
        /// Basic storage...access any way you like.
        /// </summary>
        public class KC {
            /// <summary>
            /// The line itself.
            /// </summary>
            public string E;
            /// <summary>
            /// Storage for each cell, based on the logged format.
            /// </summary>
            public string[] H;
            /// <summary>
            /// Pathetic constructor.
            /// </summary>
            public KC() {
            } // constructor

            /// <summary>
            /// For supplying the object in the read direction.
            /// </summary>
            /// <param name="OrigLine">The original line.</param>
            /// <param name="NewLine">The new values to store.</param>
            public KC(string OrigLine, string[] NewLine) {
                // The array is stored as given, not copied.
                this.E = OrigLine;
                this.H = NewLine;
            } // constructor

            /// <summary>
            /// Override to create just the text struct.
            /// </summary>
            /// <param name="Format"></param>
            /// <param name="Line"></param>
            public KC(LineOutputFormat Format, string Line) {
                this.E = Line;
                this.H = QC.L(Format, Line);
            } // constructor

            /// <summary>
            /// Convenience.
            /// </summary>
            /// <param name="Index">The col index.</param>
            /// <returns>The cell value.</returns>
            [System.Runtime.CompilerServices.IndexerName("K")]
            public string this[int Index] {
                get {
                    // Throws if the index is out of range, or if H was never set.
                    return H[Index];
                }
                set {
                    H[Index] = value;
                }
            } // indexer

            /// <summary>
            /// How many cols in a row?
            /// </summary>
            public int Q {
                get {
                    // Throws when H is null, for example on a KC made with the empty constructor.
                    return H.Length;
                }
            }   // property
        } // class

        /// <summary>
        /// Basic storage for lines of text...
        /// </summary>
        public class YC : PelsaRel<KC> {
            public YC() {
            }

            /// <summary>
            /// Creates a row struct and adds it into the List.
            /// </summary>
            /// <param name="Line">The original line.</param>
            /// <param name="Parts">the string[].</param>
            /// <returns></returns>
            public KC I(string Line, string[] Parts) {
                // The row is added to this list and also returned, so the caller can keep changing
                // it.
                KC value = new KC(Line, Parts);
                Add(value);
                return value;
            }

            /// <summary>
            /// Override for simply adding the line as text.
            /// </summary>
            /// <param name="Format">The way it was logged before.</param>
            /// <param name="Line">The line to add.</param>
            /// <returns></returns>
            public KC I(LineOutputFormat Format, string Line) {
                KC value = new KC(Format, Line);
                Add(value);
                return value;
            }
        } // class
        #endregion
    } // class
} // A
