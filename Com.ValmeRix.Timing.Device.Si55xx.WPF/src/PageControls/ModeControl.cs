using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Topology;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    /// <summary>
    /// The mode page's view: the topology mode chooser (Si55xxTopologyConfigControl), filled from the design.
    /// </summary>
    internal class ModeControl : Si55xxTopologyConfigControl
    {
        public void Fill_Meta(Si55xxDesign design)
        {
            Bind(design);
        }
    }
}
