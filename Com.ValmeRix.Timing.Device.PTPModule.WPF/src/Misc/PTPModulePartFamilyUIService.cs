/*
 * Connects the PTP module part family to the shared device UI. The constructor routes the
 * configuration library's yes/no prompts to the WPF dialog helper; this is a static assignment, so
 * it takes effect for every caller. Create_Wizard builds a wizard engine typed to PTPModuleDesign.
 * Create_Wizard_Helper wraps that engine in the family's wizard helper.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro;
using Com.ValmeRix.Timing.Device.PTPModule.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Device.Common1.API;
using PTPModulePartFamilyWizardHelper = Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.PartFamilyWizardHelper;


namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.Misc
{
    public class PTPModulePartFamilyUIService : PartFamilyUIService<PTPModuleUIPrefs>
    {


        public PTPModulePartFamilyUIService()
        {
            // The configuration's yes/no questions are asked with this UI's dialog.
            Com.ValmeRix.Timing.Device.PTPModule.Misc.UIUtils.Prompt_Yes_No_Handler = Com.ValmeRix.Timing.WPF.Misc.UIUtils.Prompt_Yes_No;
        }


        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.PTPModule; }
        }

        public override IPartWizardEngine Create_Wizard(IWizardControl host, ISingleDeviceDesignWithPlan design, PartWizardBridgeCore bridge, PartWizardEngineOptions opts)
        {
            // The cast throws InvalidCastException if the design is not a PTPModuleDesign.
            return new PartWizardEngineCore<PTPModuleDesign, ICommonDeviceAPI1, PTPModuleWizardPageID>(host, (PTPModuleDesign)design, bridge, opts);
        }

        public override IPartFamilyWizardHelper Create_Wizard_Helper(IPartWizardEngine wizard)
        {
            // Create PartFamilyWizardHelper here
            return new PTPModulePartFamilyWizardHelper((IPartWizardEngine<PTPModuleDesign, ICommonDeviceAPI1, PTPModuleWizardPageID>)wizard);
        }
    }
}
