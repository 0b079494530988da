/*
 * Label whose description depends on the design's part, or which hides itself.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si512x.Data;

namespace A {
    /// <summary>
    ///     Interaction logic for Part_Label_Control.xaml
    /// </summary>
    public partial class Part_Label_Control :
        UserControl {
        public Part_Label_Control() {
            InitializeComponent();
        }

        public void Set_Design(Si512xDesign design) {
            // Si5151 collapses the control and returns before any text is set.
            if (design.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Si5151) {
                this.Visibility = Visibility.Collapsed;
                return;
            }

            // The header is the same for all other parts. Only the description differs between
            // Si5172 and the rest.
            if (design.Part_ID != Com.ValmeRix.Timing.Device.Misc.PartID.Si5172) {
                Header_Text.Text = XUZ.ZZ(9375);
                Description_Text.Text = XUZ.ZZ(9386);
            }
            else {
                Header_Text.Text = XUZ.ZZ(9375);
                Description_Text.Text = XUZ.ZZ(9397);
            }
        }
    }
}
