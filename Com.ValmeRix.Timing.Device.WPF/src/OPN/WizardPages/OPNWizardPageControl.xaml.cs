/*
 * Base for OPN wizard pages; Wizard2 casts the inherited Wizard to OPNWizardEngine and throws if
 * the host is another type.
 */
using Com.ValmeRix.Timing.Device.WPF.Services.Common.WizardPages;


namespace Com.ValmeRix.Timing.Device.WPF.OPN.WizardPages
{
    public class OPNWizardPageControl : ServiceWizardPageControl
    {
        public OPNWizardPageControl()
        {
        }


        protected OPNWizardEngine Wizard2
        {
            get
            {
                return (OPNWizardEngine)Wizard;
            }
        }
    }
}
