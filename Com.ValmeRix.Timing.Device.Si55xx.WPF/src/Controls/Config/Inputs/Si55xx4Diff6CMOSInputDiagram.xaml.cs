/*
 * Code-behind for a user control whose content comes only from its XAML.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Inputs
{
    public partial class Si55xx4Diff6CMOSInputDiagram : UserControl
    {
        public Si55xx4Diff6CMOSInputDiagram()
        {
            InitializeComponent();
        }
    }
}
