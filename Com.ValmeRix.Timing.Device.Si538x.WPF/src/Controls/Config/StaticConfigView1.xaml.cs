using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config {
    /// <summary>
    /// Interaction logic for StaticConfigView1.xaml
    /// </summary>
    internal partial class StaticConfigView1 {
        /// <summary>
        /// An internal static configuration view. Its content comes only from the XAML.
        /// </summary>
        public StaticConfigView1() {
            this.InitializeComponent();
        }
    }
}
