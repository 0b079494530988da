/*
 * Code-behind for a diagram control named after the single input clock mode, which the shown
 * redraw code collapses instead of loading.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Topology.Diagrams
{
    /// <summary>
    /// Interaction logic for Single_Ref_RFPLL_Q_NA_NB.xaml
    /// </summary>
    public partial class Single_Ref_RFPLL_Q_NA_NB : UserControl
    {
        public Single_Ref_RFPLL_Q_NA_NB()
        {
            InitializeComponent();
        }
    }
}
