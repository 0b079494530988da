/*
 * Supplies the SiMock2 wizard. Create_Wizard builds the generic wizard engine typed to SiMock2's
 * design, API and page IDs. Create_Wizard_Helper wraps that engine in SiMock2WizardHelper, which
 * chooses the pages to show and the dashboard links. Both methods cast their argument to the
 * SiMock2 type, so another family's design or engine throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.SiMock2.WPF.Misc
{
    /// <summary>
    /// The SiMock2 family's UI service: its part wizard and wizard helper.
    /// </summary>
    public class SiMock2UIService : PartFamilyUIService<SiMock2UIPrefs>
    {
        public override PartFamilyID Part_Family_ID
        {
            get { return PartFamilyID.SiMock2; }
        }

        public override IPartWizardEngine Create_Wizard(IWizardControl host, ISingleDeviceDesignWithPlan design, PartWizardBridgeCore bridge, PartWizardEngineOptions opts)
        {
            return new PartWizardEngineCore<SiMock2Design, SiMock2API, SiMock2WizardPageID>(host, (SiMock2Design)design, bridge, opts);
        }

        public override IPartFamilyWizardHelper Create_Wizard_Helper(IPartWizardEngine wizard)
        {
            return new SiMock2WizardHelper((IPartWizardEngine<SiMock2Design, SiMock2API, SiMock2WizardPageID>)wizard);
        }
    }

    /// <summary>
    /// The SiMock2 page order: the intro page for a new design only, then inputs, outputs and
    /// notes; the dashboard links every page but the intro, titled by its Short_Description.
    /// </summary>
    internal class SiMock2WizardHelper : PartFamilyWizardHelper<SiMock2Design, SiMock2API, SiMock2WizardPageID>
    {
        internal SiMock2WizardHelper(IPartWizardEngine<SiMock2Design, SiMock2API, SiMock2WizardPageID> wizard) : base(wizard)
        {
        }

        protected override IEnumerable<SiMock2WizardPageID> Intro_Pages
        {
            get { yield return SiMock2WizardPageID.NewDesignIntro; }
        }

        protected override IEnumerable<SiMock2WizardPageID> Frequency_Plan_Exempt_Pages
        {
            get { yield return SiMock2WizardPageID.NewDesignIntro; }
        }

        protected override IEnumerable<WizardPageFlowInfo<SiMock2WizardPageID>> Peek_Page_Order()
        {
            // A set holds only membership, so the order of the Add calls carries no meaning. The
            // intro joins only for a new design, so editing an existing design starts without it.
            var pages = new HashSet<SiMock2WizardPageID>();
            if (Wizard.Wizard_Data.Design_Mode == WizardDesignMode.NewDesign)
                pages.Add(SiMock2WizardPageID.NewDesignIntro);
            pages.Add(SiMock2WizardPageID.UserScratchAndNotes);
            pages.Add(SiMock2WizardPageID.InputClocks);
            pages.Add(SiMock2WizardPageID.OutputClocks);
            return Create_Peek_Page_Order_Via_Show_Page_Hashset(pages);
        }

        public override IEnumerable<WizardPageShortcut> Define_Dashboard_Shortcuts()
        {
            // Enum.GetValues lists the values in numeric order, and this loop runs only when the
            // result is enumerated. Every page ID except NewDesignIntro needs a
            // Short_DescriptionAttribute. Without one, GetCustomAttribute returns null and reading
            // Text throws NullReferenceException.
            foreach (SiMock2WizardPageID id in Enum.GetValues(typeof(SiMock2WizardPageID)))
                if (id != SiMock2WizardPageID.NewDesignIntro)
                    yield return new WizardPageShortcut(id, ((Short_DescriptionAttribute)Attribute.GetCustomAttribute(typeof(SiMock2WizardPageID).GetField(id.ToString()), typeof(Short_DescriptionAttribute))).Text, true);
        }
    }

    /// <summary>
    /// The SiMock2 family keeps no preferences of its own.
    /// </summary>
    [Serializable]
    public class SiMock2UIPrefs : IPartFamilyUIPrefs
    {
        /// <summary>
        /// The body is empty, so calling this changes no state.
        /// </summary>
        public void Enable_Standard_Warnings()
        {
        }
    }
}
