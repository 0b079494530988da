/*
 * Application selection page for new designs: choosing an entry goes to the new-design device
 * page. An application or function counts as having items when at least one part is returned for
 * it by TimingUtils.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using System.Linq;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls
{
    public class NewDesignApplicationPageControl : ApplicationPageControl
    {
        public NewDesignApplicationPageControl()
            : base()
        {
        }

        protected override void Selection_Made()
        {
            this.Wizard.Goto(CBProWizardPageID.NewDesignDevice);
        }

        public override void Show(WizardShowPageMode mode)
        {
            // The title is set before base.Show runs.
            this.Wizard.Wizard_Control.Title = this.Data.Language.App_Title;

            base.Show(mode);
        }

        protected override bool Has_Items(TimingApplicationID application_id)
        {
            // Any matching part counts; Count() enumerates the whole sequence to compare it with
            // zero.
            return TimingUtils.Parts_For_Application(application_id).Count() > 0;
        }

        protected override bool Has_Items(TimingFunctionID function_id)
        {
            return TimingUtils.Parts_For_Function(function_id).Count() > 0;
        }
    }
}
