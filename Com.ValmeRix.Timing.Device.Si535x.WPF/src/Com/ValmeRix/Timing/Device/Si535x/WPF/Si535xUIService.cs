using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Si535xCBPro.WizardPages.PR535x;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
    /// <summary>
    /// The Si535x family's UI service: its part wizard, wizard helper and CEVB window helper.
    /// </summary>
    public class Si535xUIService : PartFamilyUIService<Si535xUIPrefs>
    {
        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.Si535x; }
        }

        public override IPartWizardEngine Create_Wizard(IWizardControl host, ISingleDeviceDesignWithPlan design, PartWizardBridgeCore bridge, PartWizardEngineOptions opts)
        {
            return new PartWizardEngineCore<Si535xDesign, Si535xAPI, PR535xWizardPage>(host, (Si535xDesign)design, bridge, opts);
        }

        public override IPartFamilyWizardHelper Create_Wizard_Helper(IPartWizardEngine wizard)
        {
            return new A.Si535xWizardHelper((IPartWizardEngine<Si535xDesign, Si535xAPI, PR535xWizardPage>)wizard);
        }

        public override IEVBGUIHelperWithPrefs Create_EVB_GUI_Helper(Device.API.IDUTEVBDeviceAPI device_api)
        {
            // Only the CEVB has a window helper of this family; other boards take the base one.
            if (device_api.EVB is Si535xCEVB)
                return new Si535xCEVBGUIHelper((Si535xAPI)device_api);
            return base.Create_EVB_GUI_Helper(device_api);
        }
    }

    /// <summary>
    /// The Si535x family keeps no preferences of its own.
    /// </summary>
    [System.Serializable]
    public class Si535xUIPrefs : IPartFamilyUIPrefs
    {
        public void Enable_Standard_Warnings()
        {
        }
    }
}
