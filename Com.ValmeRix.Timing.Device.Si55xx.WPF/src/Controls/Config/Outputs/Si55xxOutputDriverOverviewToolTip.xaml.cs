/*
 * User control whose inner element named tooltip receives the driver tooltip that Si55xxUIUtils
 * builds for a design; each Configure call replaces it with one built from the given design.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Outputs
{
    public partial class Si55xxOutputDriverOverviewToolTip : UserControl
    {
        public Si55xxOutputDriverOverviewToolTip()
        {
            InitializeComponent();
        }

        public void Configure(Si55xxDesign design)
        {
            tooltip.ToolTip = Si55xxUIUtils.Driver_Tooltip(design);
        }
    }
}
