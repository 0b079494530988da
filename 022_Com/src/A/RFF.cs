using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si535x.Data;
using Si535xCBPro.WizardPages.PR535x;

namespace A
{
    /// <summary>
    /// The base of the Si535x settings page: a page of the Si535x part wizard.
    /// </summary>
    public class RFF : PR535xCBProPartWizardPageControl
    {
    }

    /// <summary>
    /// The settings view of the Si535x settings page: the pin-enable settings of the design.
    /// </summary>
    public class LZF : UserControl
    {
        private readonly PinEnableControl Pin_Enables = new PinEnableControl();

        public LZF()
        {
            this.Content = this.Pin_Enables;
        }

        public void RZ(Si535xDesign design)
        {
            this.Pin_Enables.Bind_Design(design);
        }
    }
}
