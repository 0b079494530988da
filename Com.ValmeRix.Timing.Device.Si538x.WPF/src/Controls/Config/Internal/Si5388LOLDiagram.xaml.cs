/*
 * Code-behind for a XAML diagram control. Its constructor builds the markup-defined visuals
 * through InitializeComponent and does nothing else.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    /// <summary>
    /// Interaction logic for Si5388LOLDiagram.xaml
    /// </summary>
    public partial class Si5388LOLDiagram  {
        public Si5388LOLDiagram() {
            this.InitializeComponent();
        }
    }
}
