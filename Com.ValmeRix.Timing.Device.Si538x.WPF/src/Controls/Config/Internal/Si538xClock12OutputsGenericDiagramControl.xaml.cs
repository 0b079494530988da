/*
 * Code-behind for a generic diagram control. The constructor only calls InitializeComponent to
 * build the content declared in its XAML, and the class adds no other behavior.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    /// <summary>
    /// Interaction logic for Si538xClock12OutputsGenericDiagramControl.xaml
    /// </summary>
    public partial class Si538xClock12OutputsGenericDiagramControl {
        public Si538xClock12OutputsGenericDiagramControl() {
            this.InitializeComponent();
        }
    }
}
