/*
 * Code-behind for a XAML user control that only loads its markup and holds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device;

namespace A
{
    /// <summary>
    /// Interaction logic for Board_Panel_5.xaml
    /// </summary>
    public partial class Board_Panel_5 : UserControl
    {
        public Board_Panel_5()
        {
            // Builds the named elements declared in the XAML; none exist before this call.
            InitializeComponent();
        }
    }
}
