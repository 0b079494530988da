/*
 * Code-behind for an internal configuration view. The constructor only builds its XAML-defined
 * content through InitializeComponent and adds no logic.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config {
    /// <summary>
    /// Interaction logic for StaticConfigView2.xaml
    /// </summary>
    internal partial class StaticConfigView2  {
        public StaticConfigView2() {
            this.InitializeComponent();
        }
    }
}
