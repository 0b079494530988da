/*
 * Code-behind for a XAML diagram control. The constructor only calls InitializeComponent to build
 * the visuals defined in markup and adds no behavior.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    /// <summary>
    /// Interaction logic for Si5388INTRDiagram.xaml
    /// </summary>
    public partial class Si5388INTRDiagram {
        public Si5388INTRDiagram() {
            this.InitializeComponent();
        }
    }
}
