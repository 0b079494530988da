using System.Text;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A report table under the names the project inspector uses: column headings across the top,
    /// one row per record, written in the given line format into String_Builder by Complete_Table.
    /// </summary>
    public class AifTable : TextTable
    {
        public enum Major_Directions
        {
            Rows_Across_Top,
        }

        public Major_Directions Major_Direction { get; private set; }

        public readonly StringBuilder String_Builder = new StringBuilder();

        public AifTable(Major_Directions direction, LineOutputFormat format)
            : base(TableStyle.Underlined, format)
        {
            Major_Direction = direction;
        }

        public void Set_Column_Headings(params object[] headings) { Set_Header(headings); }

        public void Complete_Table()
        {
            String_Builder.Clear();
            String_Builder.Append(ToString());
        }
    }
}
