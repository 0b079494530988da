/*
 * Code-behind for the output jitter and crosstalk control, which only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{



    public partial class Si538xOutputJitterAndCrosstalkControl : UserControl
    {
        public Si538xOutputJitterAndCrosstalkControl()
        {
            InitializeComponent();
        }
    }

}
