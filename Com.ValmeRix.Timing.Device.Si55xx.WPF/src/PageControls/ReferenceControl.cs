using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Reference;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    /// <summary>
    /// The reference page's view: the reference settings (Si55xxReferenceControl), filled from the design.
    /// </summary>
    internal class ReferenceControl : Si55xxReferenceControl
    {
        public void Fill_Meta(Si55xxDesign design)
        {
            Bind(design);
        }
    }
}
