/*
 * Reads delimited text files line by line, splitting each line into fields as CSV or as
 * tab-separated text, and also parses whole strings into a LineList. The constructor opens the
 * file, ReadLine returns one Line per call until the end, and Close or Dispose releases the
 * reader. The static split helpers serve both the reader and Line construction.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Misc;

namespace A {
    public class LineFileReader : IDisposable {
        private LineOutputFormat lineFormat;
        private StreamReader reader;

        public LineOutputFormat Line_Format {
            get {
                return this.lineFormat;
            }
            private set {
                this.lineFormat = value;
            }
        }

        public StreamReader Reader {
            get {
                return this.reader;
            }
            private set {
                this.reader = value;
            }
        }

        /// <summary>
        /// Text and HTML formats are rejected. If opening fails with an IOException, the file is
        /// reopened for reading with FileShare.ReadWrite, so a file that another process still
        /// holds open for writing can be read.
        /// </summary>
        public LineFileReader(LineOutputFormat format, string path) {
            if (format == LineOutputFormat.Text || format == LineOutputFormat.HTML) {
                throw new Exception(IIL.ZZ(29848));
            }
            this.Line_Format = format;
            try {
                this.Reader = new StreamReader(path);
            } catch (IOException) {
                this.Reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            }
        }

        /// <summary>
        /// Each regex match becomes one Line, split by SplitLine, so format must be Text or CSV.
        /// </summary>
        public static LineFileReader.LineList ParseText(LineOutputFormat format, string text) {
            LineFileReader.LineList lines = new LineFileReader.LineList();
            foreach (Match match in Regex.Matches(text, IIL.ZZ(29835))) {
                lines.AddLine(format, match.Value);
            }
            return lines;
        }

        /// <summary>
        /// Returns null at end of stream. CSV lines go through SplitCsv, and every other format is
        /// split on tabs.
        /// </summary>
        public LineFileReader.Line ReadLine() {
            LineFileReader.Line line = new LineFileReader.Line();
            line.Text = this.Reader.ReadLine();
            if (line.Text == null) {
                return null;
            }
            if (this.Line_Format == LineOutputFormat.CSV) {
                line.Fields = LineFileReader.SplitCsv(line.Text);
            } else {
                line.Fields = LineFileReader.SplitTabs(line.Text);
            }
            return line;
        }

        /// <summary>
        /// Text splits on tabs, CSV splits as comma-separated values, and any other format throws.
        /// </summary>
        public static string [] SplitLine(LineOutputFormat format, string text) {
            if (format != LineOutputFormat.Text) {
                if (format == LineOutputFormat.CSV) {
                    return LineFileReader.SplitCsv(text);
                }
            } else {
                return LineFileReader.SplitTabs(text);
            }
            throw new Exception(IIL.ZZ(16280));
        }

        public static string [] SplitCsv(string text) {
            return CsvReader.ParseLine(',', text);
        }

        /// <summary>
        /// Empty fields are kept, so a line ending in a tab gives a final empty field.
        /// </summary>
        public static string [] SplitTabs(string text) {
            return text.Split(new char [] { '\t' });
        }

        /// <summary>
        /// Setting the reader to null makes repeated calls do nothing.
        /// </summary>
        public virtual void Close() {
            if (this.Reader != null) {
                this.Reader.Close();
                this.Reader.Dispose();
                this.Reader = null;
            }
        }

        public void Dispose() {
            this.Close();
        }

        public class Line {
            public string Text;
            public string [] Fields;

            public Line() {
            }

            public Line(string text, string [] fields) {
                this.Text = text;
                this.Fields = fields;
            }

            public Line(LineOutputFormat format, string text) {
                this.Text = text;
                this.Fields = LineFileReader.SplitLine(format, text);
            }

            /// <summary>
            /// Exposes the indexer under the property name Field instead of the default Item.
            /// </summary>
            [System.Runtime.CompilerServices.IndexerName("Field")]
            public string this [int index] {
                get {
                    return this.Fields [index];
                }
                set {
                    this.Fields [index] = value;
                }
            }

            /// <summary>
            /// Fields is null after the parameterless constructor, so this property and the indexer
            /// both need Fields to be set first.
            /// </summary>
            public int FieldCount {
                get {
                    return this.Fields.Length;
                }
            }
        }

        public class LineList : PelsaRel<Line> {
            public LineList() {
            }

            public LineFileReader.Line AddLine(string text, string [] fields) {
                LineFileReader.Line line = new LineFileReader.Line(text, fields);
                base.Add(line);
                return line;
            }

            public Line AddLine(LineOutputFormat format, string text) {
                Line line = new Line(format, text);
                base.Add(line);
                return line;
            }
        }
    }
}
