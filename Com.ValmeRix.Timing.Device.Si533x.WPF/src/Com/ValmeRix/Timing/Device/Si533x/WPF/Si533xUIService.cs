/*
 * Links the Si533x family to the shared UI framework: each override builds one of the family's
 * concrete pieces (the wizard engine, its helper, the EVB window helper and the field-programmer
 * part) from the generic arguments it is given. The wizard methods cast their arguments to Si533x
 * types, so Create_Wizard_Helper expects an engine made by Create_Wizard.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using A;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    /// <summary>
    /// The Si533x family's UI service: its part wizard, wizard helper and field-programmer helper.
    /// </summary>
    public class Si533xUIService : PartFamilyUIService<Si533xUIPrefs>
    {
        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.Si533x; }
        }

        /// <summary>
        /// design must be a Si533xDesign, or the cast throws InvalidCastException before any engine
        /// exists.
        /// </summary>
        public override IPartWizardEngine Create_Wizard(IWizardControl host, ISingleDeviceDesignWithPlan design, PartWizardBridgeCore bridge, PartWizardEngineOptions opts)
        {
            return new PartWizardEngineCore<Si533xDesign, Si533xAPI, Si533xWizardPageID>(host, (Si533xDesign)design, bridge, opts);
        }

        public override IPartFamilyWizardHelper Create_Wizard_Helper(IPartWizardEngine wizard)
        {
            return new Si533xWizardHelper((IPartWizardEngine<Si533xDesign, Si533xAPI, Si533xWizardPageID>)wizard);
        }

        /// <summary>
        /// When the board is a Si533xCEVB, device_api must also be a Si533xAPI, since the cast
        /// there throws otherwise.
        /// </summary>
        public override IEVBGUIHelperWithPrefs Create_EVB_GUI_Helper(Device.API.IDUTEVBDeviceAPI device_api)
        {
            // The CEVB has this family's EVB window; other boards take the base one.
            if (device_api.EVB is Si533x.IO.Si533xCEVB)
                return new Si533xCEVBGUIHelper((Si533xAPI)device_api);
            return base.Create_EVB_GUI_Helper(device_api);
        }

        public override EVBGUIHelperForFieldProgrammerPart Create_FP_EVB_GUI_Helper(Device.Common1.IO.FieldProgrammerDeviceAPI fp_api, IEVBGUIHelperWithPrefs evb_gui_helper)
        {
            return new Si533xFieldProgrammerPart(fp_api, evb_gui_helper);
        }
    }

    /// <summary>
    /// The Si533x family keeps no preferences of its own.
    /// </summary>
    [System.Serializable]
    public class Si533xUIPrefs : IPartFamilyUIPrefs
    {
        /// <summary>
        /// Empty: the prefs hold no state for warnings to act on.
        /// </summary>
        public void Enable_Standard_Warnings()
        {
        }
    }
}
