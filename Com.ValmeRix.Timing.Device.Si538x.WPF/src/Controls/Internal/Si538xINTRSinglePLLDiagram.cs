/*
 * Diagram control whose content comes entirely from its XAML; it has no Bind method.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Si538xINTRSinglePLLDiagram : UserControl
    {

        public Si538xINTRSinglePLLDiagram() : base()
        {
            InitializeComponent();
        }

    }
}
