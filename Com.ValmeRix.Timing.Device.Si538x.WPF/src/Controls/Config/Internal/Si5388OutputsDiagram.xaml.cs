/*
 * Code-behind for a diagram control. The constructor only runs InitializeComponent to build the
 * XAML-defined content, with no further behavior.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    /// <summary>
    /// Interaction logic for Si5388OutputsDiagram.xaml
    /// </summary>
    public partial class Si5388OutputsDiagram {
        public Si5388OutputsDiagram() {
            this.InitializeComponent();
        }
    }
}
