using System.Collections;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>A table written to a file in the given format, a header and then one line per call.</summary>
    public class LineOutputWriter : ExtendedListLogger
    {
        public LineOutputWriter(string path, LineOutputFormat format) : base(path, format) { }

        public void Write_Header(params object[] items) { WriteHeader((IList)items); }
        public void Write_Header(IList items) { WriteHeader(items); }
        public void Write_Line(params object[] items) { WriteRow((IList)items); }
        public void Write_Line(IList items) { WriteRow(items); }
        public void Write_Values(IList items) { WriteRow(items); }
    }

    /// <summary>
    /// A table written to a string (String_Builder). With Show_Blanks_For_Repeated_Values a cell
    /// that repeats the one above it is written blank.
    /// </summary>
    public class LineOutputHelper : ExtendedListLogger
    {
        public enum TargetID
        {
            EngineeringMode,
        }

        public bool Show_Blanks_For_Repeated_Values;

        IList previous;

        public LineOutputHelper(TargetID target, LineOutputFormat format) : base(OutputTarget.StringResult, format) { }

        public void Write_Header(IList items) { WriteHeader(items); }

        public void Write_Line(IList items)
        {
            var cells = new ArrayList(items);
            if (Show_Blanks_For_Repeated_Values && previous != null)
                for (int i = 0; i < cells.Count && i < previous.Count; i++)
                    if (object.Equals(cells[i], previous[i])) cells[i] = "";
            previous = new ArrayList(items);
            WriteRow(cells);
        }

        public void Done_Writing() { Close(); }
    }
}
