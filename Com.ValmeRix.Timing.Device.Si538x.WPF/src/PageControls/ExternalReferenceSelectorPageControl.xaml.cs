/*
 * Wizard page for selecting the external reference, with the XA/XB input control bound to the
 * design on every Show. Next is enabled only while Ready_For_Calculation holds. That check is
 * re-run when the reference selection changes or when any XA_XB property changes. Both handlers
 * are attached in Show and detached in Leaving_Page.
 */
using System.Windows;
using System.ComponentModel;

using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using static Com.ValmeRix.Timing.Device.Si538x.Data.Si538xExtensions;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
    public partial class ExternalReferenceSelectorPageControl : Si538xWizardPageControl
    {
        public ExternalReferenceSelectorPageControl()
        {
            InitializeComponent();

            Sizes_To_Parent();
        }
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // Next is enabled here first and then immediately re-decided by Update_Controls at the
            // end of Show.
            Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;

            XAXB_Control.Bind(Design);

            Config.PropertyChanged += Config_PropertyChanged;
            Config.XA_XB.PropertyChanged += XAXB_PropertyChanged;

            Update_Controls();
        }
        protected override void Leaving_Page()
        {
            base.Leaving_Page();

            Config.PropertyChanged -= Config_PropertyChanged;
            Config.XA_XB.PropertyChanged -= XAXB_PropertyChanged;
        }

        public override bool Ready_For_Calculation   
        { 
            get
            {
                // Si5382 is judged only by a nonzero Application_ID, so XA_XB validity does not
                // block it. Every other variant needs XA_XB.Is_Valid.
                if (Design.Variant_ID == Si538xVariantID.Si5382)
                    return Design.Config.Application_ID != 0;
                else
                    return  Config.XA_XB.Is_Valid;
            }
        }
        private void XAXB_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            Update_Controls();
        }
        private void Config_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Other Config property changes are ignored; only the external reference selection
            // affects readiness.
            if (e.PropertyName == nameof(Config.External_Reference))
                Update_Controls();
        }
        private void Update_Controls()
        {        
            Wizard.Set_Button_Enable(WizardButtonID.Next, Ready_For_Calculation);
        }
    }
}
