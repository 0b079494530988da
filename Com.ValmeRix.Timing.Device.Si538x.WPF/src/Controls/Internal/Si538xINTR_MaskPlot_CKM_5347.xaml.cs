/*
 * User control with no logic of its own; its constructor only loads the XAML layout through
 * InitializeComponent.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for Si538xINTR_MaskPlot_CKM_5347.xaml
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Si5347INTRDiagram : System.Windows.Controls.UserControl
    {
        public Si5347INTRDiagram()
        {
            InitializeComponent();
        }
    }
}
