/*
 * Defines a WPF user control whose visual content is loaded from its XAML markup.
 */
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
    public partial class CommonEEVB1PullResistanceDiagram : UserControl
    {
        public CommonEEVB1PullResistanceDiagram()
        {
            // Builds the element tree from markup; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
