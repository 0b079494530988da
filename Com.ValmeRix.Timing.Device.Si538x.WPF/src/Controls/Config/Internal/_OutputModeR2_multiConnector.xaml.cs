/*
 * A user control whose constructor only loads its XAML through InitializeComponent; it defines no
 * other members.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    internal partial class _OutputModeR2_multiConnector : UserControl
    {
        public _OutputModeR2_multiConnector()
        {
            InitializeComponent ();
        }
    }
}
