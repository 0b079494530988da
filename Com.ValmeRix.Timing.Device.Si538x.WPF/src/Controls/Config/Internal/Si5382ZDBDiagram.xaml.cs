/*
 * Code-behind for a user control defined entirely in XAML; it adds no behaviour beyond loading its
 * markup.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    /// <summary>
    /// Si5382ZDBDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class Si5382ZDBDiagram : UserControl {
        public Si5382ZDBDiagram() {
            InitializeComponent();
        }
    }
}
