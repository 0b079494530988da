/*
 * Code-behind for a XAML diagram control. Its constructor only calls InitializeComponent, so the
 * visible content is entirely markup-defined.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    /// <summary>
    /// Interaction logic for Si5389OutputsDiagram.xaml
    /// </summary>
    public partial class Si5389OutputsDiagram  {
        public Si5389OutputsDiagram() {
            this.InitializeComponent();
        }
    }
}
