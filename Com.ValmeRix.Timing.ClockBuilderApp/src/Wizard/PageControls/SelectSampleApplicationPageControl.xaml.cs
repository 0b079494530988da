/*
 * Application selection page for sample designs: choosing an entry goes to the sample design page.
 * An application or function counts as having items only when some bundled project's part lists
 * that ID, so entries without samples can be told apart.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls
{
    public class SelectSampleApplicationPageControl : ApplicationPageControl
    {
        public SelectSampleApplicationPageControl()
            : base()
        {
        }

        protected override void Selection_Made()
        {
            this.Wizard.Goto(CBProWizardPageID.SelectSampleDesign);
        }

        public override void Show(WizardShowPageMode mode)
        {
            this.Wizard.Wizard_Control.Title = this.Data.Language.App_Sample;

            base.Show(mode);
        }

        protected override bool Has_Items(TimingApplicationID application_id)
        {
            // A bundled project whose Part is null counts as no match through the ?? false
            // fallback; one matching project is enough for Any to return true.
            return PartFamilyServices
                .Bundled_Projects
                .Any(e => e.Part?.Application_Ids.Contains(application_id) ?? false);
        }

        protected override bool Has_Items(TimingFunctionID function_id)
        {
            return PartFamilyServices
                .Bundled_Projects
                .Any(e => e.Part?.Function_Ids.Contains(function_id) ?? false);
        }
    }
}
