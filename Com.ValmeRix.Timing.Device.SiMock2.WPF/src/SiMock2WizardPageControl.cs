/*
 * A shared base for the SiMock2 wizard pages, fixing the generic part-wizard page to the SiMock2
 * design, API and page-ID types.
 */
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;

namespace Com.ValmeRix.Timing.Device.SiMock2.WPF.CBPro
{
    public class SiMock2WizardPageControl : CBProPartWizardPageControl<SiMock2Design, SiMock2API, SiMock2WizardPageID>
    {
        public SiMock2WizardPageControl()
        {
        }

        public SiMock2Config Config
        {
            // Read through Design on each access, so it always reflects the design currently held.
            get { return (this.Design.Config); }
        }
    }
}
