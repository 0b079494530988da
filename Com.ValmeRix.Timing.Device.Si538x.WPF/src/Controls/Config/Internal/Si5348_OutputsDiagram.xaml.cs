/*
 * Code-behind for a diagram control that only loads its XAML content through InitializeComponent
 * and holds no other logic.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for Si5348_OutputsDiagram.xaml
    /// </summary>
    public partial class Si5348OutputsDiagram : UserControl {
        public Si5348OutputsDiagram() {
            this.InitializeComponent();
        }
    }
}
