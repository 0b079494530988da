/*
 * Code-behind for the phase delay diagram view: it only loads its XAML-defined content and carries
 * no state or logic of its own.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    /// <summary>
    /// Interaction logic for Si538xPhaseDelayDiagram.xaml
    /// </summary>
    public partial class Si538xPhaseDelayDiagram : UserControl
    {
        #region Constructors

        public Si538xPhaseDelayDiagram()
        {
            InitializeComponent();
        }

        #endregion
    }
}
