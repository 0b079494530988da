/*
 * Code-behind for a clock-input diagram user control defined entirely in XAML; it adds no
 * behaviour beyond loading its markup.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    /// <summary>
    /// Si538xClockInputDiagram4InputsNoZDB.xaml 的交互逻辑
    /// </summary>
    public partial class Si538xClockInputDiagram4InputsNoZDB : UserControl {
        public Si538xClockInputDiagram4InputsNoZDB() {
            InitializeComponent();
        }
    }
}
