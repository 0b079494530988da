/*
 * Code-behind for a user control that only loads its XAML layout; it has no state or behaviour of
 * its own.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    /// <summary>
    /// Interaction logic for CornerHorizontalSeparatorControl.xaml
    /// </summary>
    public partial class CornerHorizontalSeparatorControl : UserControl
    {
        public CornerHorizontalSeparatorControl()
        {
            InitializeComponent();
        }
    }
}
