/*
 * A bullet-marker user control with no behaviour beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls.Support {
    /// <summary>
    /// Interaction logic for TriangleBulletControl.xaml
    /// </summary>
    public partial class TriangleBulletControl : UserControl {
        public TriangleBulletControl () {
            InitializeComponent();
        }
    }
}
