/*
 * Defines an empty test window whose code-behind only loads its XAML layout, with no state or
 * event handlers.
 */
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MBrush = System.Windows.Media.Brush;
using MBrushes = System.Windows.Media.Brushes;

using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.WPF.Dialogs;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Windows
{
    /// <summary>
    /// Interaction logic for TestWindow1.xaml
    /// </summary>
    public partial class TestWindow1 : Window
    {
        /// <summary>
        /// Builds the controls declared in the XAML and sets up nothing else.
        /// </summary>
        public TestWindow1()
        {
            InitializeComponent();
        }
    }
}
