using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer
{
    /// <summary>
    /// Shows the checksum of the design or image the burn tools are about to write (the burn
    /// controls set it after hashing and clear it when the design changes).
    /// </summary>
    public class FieldProgrammerChecksumControl : UserControl
    {
        readonly TextBlock Label = new TextBlock();

        public FieldProgrammerChecksumControl()
        {
            Content = Label;
            Clear_Checksum();
        }

        public void Set_Checksum(string checksum)
        {
            Label.Text = string.IsNullOrWhiteSpace(checksum) ? "N/A" : checksum;
        }

        public void Clear_Checksum()
        {
            Label.Text = "Not Yet Checked";
        }
    }
}
