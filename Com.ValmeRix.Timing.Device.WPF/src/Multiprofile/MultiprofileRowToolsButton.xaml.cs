/*
 * A tools button that opens its context menu on a normal click. Bind must run first, or
 * ContextMenu is null when the button is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Multiprofile {

    public partial class MultiprofileRowToolsButton : UserControl {

        public MultiprofileRowToolsButton () {
            InitializeComponent();
        }

        public void Bind (IMultiprofileRowControl rowc) {
           // Each call creates a new menu, which replaces any menu attached earlier.
           Button_Tools.ContextMenu = new MultiprofileRowContextMenu(rowc);
        }

        private void Button_Tools_Click (object sender, RoutedEventArgs e) {
            Button_Tools.ContextMenu.IsOpen = true;
        }
    }
}
