using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A table of text lines in one of the LineOutputFormats, written to a string: the
    /// ExtendedListLogger under the names its callers use. Text tables are laid out when the table
    /// is finished (Close, Finish, Finish_Output_Construction).
    /// </summary>
    public class LineOutput : ExtendedListLogger
    {
        public enum LineOutputType
        {
            GeneralReport,
        }

        public enum TLineOutputStyle
        {
            EmbedValueInFormatString,
        }

        public LineOutput() : this(LineOutputFormat.Text) { }
        public LineOutput(LineOutputFormat format) : base(OutputTarget.StringResult, format) { }
        public LineOutput(LineOutputType type, LineOutputFormat format) : this(format) { }
        public LineOutput(TLineOutputStyle style, LineOutputFormat format) : this(format) { }
        public LineOutput(string path, LineOutputFormat format) : base(path, format) { }

        public static LineOutput Create(LineOutputFormat format) { return new LineOutput(format); }

        /// <summary>The file extension of format, without the dot.</summary>
        public static string File_Extension(LineOutputFormat format) { return GetExtension(format).TrimStart('.'); }

        /// <summary>The number of rows added.</summary>
        public int Count { get; private set; }

        public void Add_Header(params object[] items) { WriteHeader(items); }
        public void Add_Header(LineOutputRow row) { WriteHeader((IList)row); }
        public void Append_Header(params object[] items) { WriteHeader(items); }
        public void Post_Headers(IList items) { WriteHeader(items); }

        public void Add(params object[] items) { Count++; WriteRow(items); }
        public void Append(params object[] items) { Count++; WriteRow(items); }
        public void Add_Row(LineOutputRow row) { Count++; WriteRow((IList)row); }
        public void Add_Line(IList items) { Count++; WriteRow(items); }
        public void Add_Line(Color foreColor, Color backColor, IList items) { Count++; WriteRow(foreColor, backColor, items); }

        public void Finish() { Close(); }
        public void Finish_Output_Construction() { Close(); }
    }

    /// <summary>The cells of one LineOutput row.</summary>
    public class LineOutputRow : List<string>
    {
        public LineOutputRow() { }
        public LineOutputRow(IEnumerable<string> cells) : base(cells) { }

        public void Add_Range(IEnumerable<string> cells) { AddRange(cells); }
        public void Add_Range(params string[] cells) { AddRange(cells); }
        public void Add_Format(string format, params object[] args) { Add(args == null || args.Length == 0 ? format : string.Format(format, args)); }
    }
}

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Text put together line by line (a LineOutput of plain text); with a path and a format it
    /// writes a table to that file.
    /// </summary>
    public class LineBuilder : LineOutput
    {
        public LineBuilder() : base(LineOutputFormat.Text) { }
        public LineBuilder(string path, LineOutputFormat format) : base(path, format) { }

        /// <summary>Adds a whole line.</summary>
        public void Append_Line(string format, params object[] args) { WriteFormat(format, args); }
        public void Append_Line() { WriteFormat(""); }
        public void AppendLine(string line) { WriteFormat(line); }
        public void AddLine(string format, params object[] args) { WriteFormat(format, args); }
        public void Add_Line(string format, params object[] args) { WriteFormat(format, args); }
        public void AppendLine() { WriteFormat(""); }

        /// <summary>Adds text to the line being built; AppendLine ends it.</summary>
        public void Append(string format, params object[] args) { String_Builder.Append(format, args); }
        public void Append_Text(string text) { String_Builder.Append(text); }
        public void Grow(string text) { AppendLine(text); }
        public void GrowLive(string format, params object[] args) { WriteFormat(format, args); }
        public void GrowLive() { AppendLine(); }
        // The status indicator's names.
        public void Add_Line(string line) { AppendLine(line); }
        public void Add_Line() { AppendLine(); }
    }
}

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>LineOutput under the name and constructor of its older callers: OutputType.None writes to a string.</summary>
    public class LineOutputFormatter : LineOutput
    {
        public enum OutputType
        {
            None,
        }

        public LineOutputFormatter(OutputType type, LineOutputFormat format) : base(format) { }
    }

    /// <summary>LineOutput under the name and calls the grid export uses: a string result or a file.</summary>
    public class LineOutputFile : ExtendedListLogger
    {
        public enum Output_Type { String }

        public LineOutputFile(Output_Type type, LineOutputFormat format) : base(OutputTarget.StringResult, format) { }
        public LineOutputFile(string path, LineOutputFormat format, System.Text.Encoding encoding) : base(path, format, encoding) { }

        public void Write_Header(IList items) { WriteHeader(items); }
        public void Write(IList items) { WriteRow(items); }
        public void Write(Color foreColor, Color backColor, IList items) { WriteRow(foreColor, backColor, items); }
    }
}
