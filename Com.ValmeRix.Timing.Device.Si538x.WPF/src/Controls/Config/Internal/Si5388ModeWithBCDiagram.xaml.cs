/*
 * Code-behind for a diagram control. The constructor only calls InitializeComponent, so everything
 * the control shows comes from its XAML markup.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    /// <summary>
    /// Interaction logic for Si5388ModeWithBCDiagram.xaml
    /// </summary>
    public partial class Si5388ModeWithBCDiagram  {
        public Si5388ModeWithBCDiagram() {
            this.InitializeComponent();
        }
    }
}
