/*
 * Code-behind for a user control whose constructor only loads its XAML layout; the class holds no
 * state or logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic.Internal
{
    /// <summary>
    /// Interaction logic for Si5383EVBStatusRegisterControl.xaml
    /// </summary>
    public partial class Si5383EVBStatusRegisterControl : UserControl
    {
        public Si5383EVBStatusRegisterControl()
        {
            InitializeComponent();
        }
    }
}
