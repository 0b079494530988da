/*
 * Shows a part number as text: a blank or whitespace value shows "N/A", a design is rendered from
 * its part name and revision, a null design clears the text, and Set_Error shows a message in red.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer
{
    public partial class FieldProgrammerPartNumberControl : UserControl
    {
        public FieldProgrammerPartNumberControl ()
        {
            InitializeComponent();
            Clear();            
        }

        public void Set (ISingleDeviceDesign design)
        {
            if (design == null) {
                Clear();
            }
            else {
                Set(design.Part_Name + " (Rev " + design.Device_Revision_For_Write);
            }
        }

        public void Set (string part_number)
        {
            Part_No_Text.Text = string.IsNullOrWhiteSpace(part_number) ? "N/A" : part_number;
            // Each Set resets the colour to black, so red from an earlier Set_Error does not
            // persist.
            Part_No_Text.Foreground = new SolidColorBrush(Colors.Black);
        }

        public void Clear () => Set(string.Empty);

        public void Set_Error (string msg)
        {
            Part_No_Text.Text = msg;
            Part_No_Text.Foreground = new SolidColorBrush(Colors.Red);
        }

    }
}
