/*
 * Shows a XAML-defined panel only while a designer hosts it and collapses it at run time.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {
    /// <summary>
    /// DesignTimeOnlyPanel.xaml 的交互逻辑
    /// </summary>
    internal partial class DesignTimeOnlyPanel : UserControl {
        public DesignTimeOnlyPanel() {
            InitializeComponent();

            // Collapsed rather than Hidden, so the panel also takes no layout space at run time.
            if (!UIUtils.Is_Design_Time(this)) {
                Visibility = Visibility.Collapsed;
            }
        }
    }
}
