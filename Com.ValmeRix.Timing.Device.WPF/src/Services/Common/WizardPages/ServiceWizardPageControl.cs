using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.WPF.Services.Common.WizardPages
{
    /// <summary>
    /// Abstract base calss for all pages in our service wizard.
    /// It just simplifies the Service_Wizard_Engine cast and defines a shortcut for Prefs.  It also
    /// provides basic behavior for some page hooks.
    /// </summary>
    public abstract class ServiceWizardPageControl : WizardPageControl
    {
        /// <summary>
        /// Pages size to their content in both directions unless a derived page changes this after
        /// the base constructor runs.
        /// </summary>
        public ServiceWizardPageControl()
        {
            Size_Mode_Height = WizardPageSizeMode.SizeToContents;
            Size_Mode_Width  = WizardPageSizeMode.SizeToContents;
        }

        /// <summary>
        /// Hides the base Wizard member with the service engine view; the cast fails if the page is
        /// hosted by a different engine.
        /// </summary>
        protected new IServiceWizardEngine Wizard2 => (IServiceWizardEngine) base.Wizard;
        public ServicePrefs Prefs => Wizard2.Prefs;

        public override void Show( WizardShowPageMode mode )
        {
            base.Show(mode);

            // Derived pages call base.Show first, so they can still override this Cancel state
            // afterwards.
            Wizard2[ WizardButtonID.Cancel ] = WizardButtonState.Enabled;
        }
    }
}
