/*
 * Code-behind for a diagram control defined in XAML. The constructor only loads that markup
 * through InitializeComponent, and the class adds no logic.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    /// <summary>
    /// Interaction logic for Si5388ModeWithoutBCDiagram.xaml
    /// </summary>
    public partial class Si5388ModeWithoutBCDiagram  {
        public Si5388ModeWithoutBCDiagram() {
            this.InitializeComponent();
        }
    }
}
