using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Reads a text file line by line and splits each line into cells the way LineOutputFormat wrote
    /// them (tab-separated or comma-separated).
    /// </summary>
    public class LineInputFormat : IDisposable
    {
        /// <summary>One line of the file: its text and its cells.</summary>
        public interface ILine
        {
            string Text { get; }
            int Cols_Count { get; }
            string this[int index] { get; }
        }

        class Line : ILine
        {
            readonly List<string> cols;
            public Line(string text, char separator)
            {
                Text = text;
                cols = text.Length == 0 ? new List<string>() : text.Split(separator).ToList();
            }
            public string Text { get; private set; }
            public int Cols_Count { get { return cols.Count; } }
            public string this[int index] { get { return cols[index]; } }
        }

        readonly StreamReader reader;
        readonly char separator;

        public LineInputFormat(LineOutputFormat format, string filename)
        {
            separator = format == LineOutputFormat.CSV ? ',' : '\t';
            reader = new StreamReader(filename);
        }

        /// <summary>The next line, or null at the end of the file.</summary>
        public ILine Read_Line()
        {
            string text = reader.ReadLine();
            return text == null ? null : new Line(text, separator);
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }

    /// <summary>
    /// An error whose message is meant for the user as it stands (with an optional detail line).
    /// </summary>
    public class User_Message_Exception : Exception
    {
        public User_Message_Exception(string message) : base(message) { }
        public User_Message_Exception(string message, string detail) : base(string.IsNullOrEmpty(detail) ? message : message + ": " + detail) { }
    }

    /// <summary>The status indicator's name for the same error.</summary>
    public class UserMessageException : User_Message_Exception
    {
        public UserMessageException(string message) : base(message) { }
    }
}
