/*
 * Code-behind for a topology diagram control; its constructor loads the XAML visual, and its class
 * name equals a topology mode ID.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Topology.Diagrams
{
    /// <summary>
    /// Interaction logic for Single_Ref_RFPLL_Q_DSPLLB_NA_NB.xaml
    /// </summary>
    public partial class Single_Ref_RFPLL_Q_DSPLLB_NA_NB : UserControl
    {
        public Single_Ref_RFPLL_Q_DSPLLB_NA_NB()
        {
            InitializeComponent();
        }
    }
}
