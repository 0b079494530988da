using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    /// <summary>
    /// The revision page's view: the device revision and firmware choice (Si55xxConfigControl), filled from the design.
    /// </summary>
    internal class ConfigRevisionsControl : Si55xxConfigControl
    {
        public void Fill_Meta(Si55xxDesign design)
        {
            Set_Design(design);
        }
    }
}
