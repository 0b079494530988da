using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
    /// <summary>
    /// The names the property-grid pages use: their grid, and the message table of their help text.
    /// </summary>
    public partial class PropertyGridPageControl
    {
        protected DevExPropertyGridWithIndents Property_Grid { get { return this.Prop_Grid; } }

        protected PTPModuleMessageTable IDS { get; } = new PTPModuleMessageTable();
    }

    /// <summary>
    /// The property-grid pages' help messages by number. The table is not in the source: a blank
    /// placeholder, every message empty.
    /// </summary>
    public class PTPModuleMessageTable
    {
        public string M(int id)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// The help text of a property-grid page, a line at a time; ToString gives the markup the page's
    /// console shows, one paragraph a line.
    /// </summary>
    public class MsgLineList
    {
        private readonly HTML_SB sb = new HTML_SB();

        public void WL(string line)
        {
            sb.Para(line);
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }
}
