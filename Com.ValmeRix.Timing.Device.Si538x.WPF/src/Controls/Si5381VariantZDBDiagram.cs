/*
 * Code-behind for a user control defined entirely in XAML; it adds no behaviour beyond loading its
 * markup.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {
    /// <summary>
    /// Si5381VariantZDBDiagram.xaml 的交互逻辑
    /// </summary>
    internal partial class Si5381VariantZDBDiagram : UserControl {
        public Si5381VariantZDBDiagram() {
            InitializeComponent();
        }
    }
}
