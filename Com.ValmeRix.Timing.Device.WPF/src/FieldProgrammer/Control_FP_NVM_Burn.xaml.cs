/*
 * Code-behind for a WPF user control that serves as a field programmer's NVM burn control. The
 * constructor only builds the XAML layout, and the control's enabled state is exposed through the
 * interface.
 */
using Com.ValmeRix.Timing.Device.IO;
using System.Windows;
using Com.ValmeRix.Timing.Device.WPF.FieldProgrammer;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.IO;
using System.Threading.Tasks;

namespace Com.ValmeRix.Timing.Device.WPF.FieldProgrammer {
    /// <summary>
    /// Interaction logic for FP_NVM_Burn.xaml
    /// </summary>
    internal partial class Control_FP_NVM_Burn : UserControl, IFieldProgrammerNVMBurnControl {

        public Control_FP_NVM_Burn (Window parent_window, FieldProgrammerDeviceAPI api, FieldProgrammerDeviceFamily dev_family) {
            this.InitializeComponent();

        }
        /// <summary>
        /// The explicit interface property maps onto the WPF IsEnabled property, so callers that
        /// hold only the interface still enable or grey out the whole control.
        /// </summary>
        bool IFieldProgrammerNVMBurnControl.IsEnabled { get => this.IsEnabled; set => this.IsEnabled = value; }

        async Task IFieldProgrammerNVMBurnControl.Loaded () {
        }

        void IFieldProgrammerNVMBurnControl.Unloaded () {
        }
    }
}
