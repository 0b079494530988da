#region Using Directives
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Data;
#endregion

namespace Com.ValmeRix.Timing.Device.Si512x.WPF
{
    /// <summary>
    /// The Si512x family's UI service: its part wizard and wizard helper.
    /// </summary>
    public class Si512xUIService : PartFamilyUIService<Si512xUIPrefs>
    {
        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.Si512xx; }
        }

        public override IPartWizardEngine Create_Wizard(IWizardControl host, ISingleDeviceDesignWithPlan design, PartWizardBridgeCore bridge, PartWizardEngineOptions opts)
        {
            return new PartWizardEngineCore<Si512xDesign, Si512xAPI, WizardPageID>(host, (Si512xDesign)design, bridge, opts);
        }

        public override IPartFamilyWizardHelper Create_Wizard_Helper(IPartWizardEngine wizard)
        {
            return new Si512xPartFamilyWizardHelper((IPartWizardEngine<Si512xDesign, Si512xAPI, WizardPageID>)wizard);
        }
    }

    /// <summary>
    /// The Si512x family keeps no preferences of its own.
    /// </summary>
    [System.Serializable]
    public class Si512xUIPrefs : IPartFamilyUIPrefs
    {
        public void Enable_Standard_Warnings()
        {
        }
    }
}
