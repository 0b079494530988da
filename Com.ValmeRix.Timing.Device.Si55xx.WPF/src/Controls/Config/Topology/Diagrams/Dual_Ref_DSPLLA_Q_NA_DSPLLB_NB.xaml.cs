/*
 * Code-behind for a topology diagram control; its constructor loads the XAML visual, and its class
 * name equals a topology mode ID.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Topology.Diagrams
{
    /// <summary>
    /// Interaction logic for Dual_Ref_DSPLLA_Q_NA_DSPLLB_NB.xaml
    /// </summary>
    public partial class Dual_Ref_DSPLLA_Q_NA_DSPLLB_NB : UserControl
    {
        public Dual_Ref_DSPLLA_Q_NA_DSPLLB_NB()
        {
            InitializeComponent();
        }
    }
}
