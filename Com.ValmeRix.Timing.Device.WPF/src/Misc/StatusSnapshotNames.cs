namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>
    /// The status snapshot's test of a register value against one entry of a multi-value group.
    /// </summary>
    public static class Bit_Helper
    {
        public static bool Matches(ulong value, int value_index)
        {
            return value == (ulong)value_index;
        }
    }

    /// <summary>
    /// The status snapshot's message texts. Their string table is not shipped: blank placeholders.
    /// </summary>
    public class Kr
    {
        public static readonly Kr Default = new Kr();
        public string Error_creating_register_snapshot => "";
    }

    /// <summary>The status widgets' message texts: blank placeholders (no string table is shipped).</summary>
    public class Cr_IO
    {
        public static readonly Cr_IO Default = new Cr_IO();
        public string Clear_Action_Clears_All => "";
    }

    /// <summary>
    /// HTML pages for the helpers' messages: the body in a page of the given width and style.
    /// </summary>
    public static class HtmlFormatter
    {
        public enum Page_Style
        {
            Normal,
            Error
        }

        public static string Wrap_In_Page(string body, int width, Page_Style style)
        {
            return "<html><body><div class=\"" + style + "\" style=\"width: " + width + "px\">" + body + "</div></body></html>";
        }
    }
}

namespace Com.ValmeRix.Timing.Device
{
    /// <summary>The status group's message texts: blank placeholders (no string table is shipped).</summary>
    public class Cr
    {
        public static readonly Cr Default = new Cr();
        public string Bad_Group_Names_All_At_Once => "";
        public string Bad_Register_Value => "";
    }
}
