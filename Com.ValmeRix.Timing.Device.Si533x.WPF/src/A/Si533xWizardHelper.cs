using System.Collections.Generic;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Publication;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Enc_SiPartFamilyWizard = A.QUA;



namespace A
{
    /// <summary>
    /// Chooses which setup pages appear, and in what order, from the chip variant, the design mode
    /// and the number of output profiles.
    /// </summary>
    class Si533xWizardHelper : PartFamilyWizardHelper< Si533xDesign, Si533xAPI, Si533xWizardPageID >
    {
        internal Si533xWizardHelper(IPartWizardEngine< Si533xDesign, Si533xAPI, Si533xWizardPageID > engine)
          : base(engine)
        {
        }


        protected override IEnumerable< Si533xWizardPageID > Intro_Pages
        {
            get
            {
                yield return Si533xWizardPageID.Overview;
            }
        }


        protected override IEnumerable< Si533xWizardPageID > Frequency_Plan_Exempt_Pages
        {
            get
            {
                yield return Si533xWizardPageID.Overview;
            }
        }



        void On_Design_Property_Changed(object sender, PropertyChangedEventArgs e)
        {
        }



        protected override WizardPageControl Create_Page_Control(Si533xWizardPageID page_id)
        {
            return base.Create_Page_Control(page_id);
        }



        /// <summary>
        /// The pages are collected into a set, so adding one twice has no effect, and the final
        /// order comes from the base helper rather than from the order of these calls.
        /// </summary>
        protected override IEnumerable< WizardPageFlowInfo< Si533xWizardPageID > > Peek_Page_Order()
        {
            HashSet< Si533xWizardPageID > e = new HashSet<Si533xWizardPageID>();

            if(Wizard.Wizard_Data.Design_Mode == WizardDesignMode.NewDesign)
            {
                e.Add(Si533xWizardPageID.Overview);                    // device selection
            }

            e.Add(Si533xWizardPageID.Notes);   // Design_Name

            if(Design.Part_ID != PartID._3337)
            {
                e.Add(Si533xWizardPageID.Universal_Pin_Config);                       // Output selection
            }



            // Variants _3335 and _3336 get only the profile pages, never the reference clock, PLL,
            // output configuration, review or apply pages added in the else branch.
            if (Design.Part_ID == PartID._3335 || Design.Part_ID == PartID._3336)
            {
                e.Add(Si533xWizardPageID.Profile_1);   // Output Profile summary
                // With one profile only the summary page shows; two profiles add Profile_2 and three or
                // more add Profile_3 as well. Zero or a negative count adds neither.
                if (Design.Config.Misc.Number_Of_Profiles > 1)
                    e.Add(Si533xWizardPageID.Profile_2);
                if (Design.Config.Misc.Number_Of_Profiles > 2)
                    e.Add(Si533xWizardPageID.Profile_3);
            }
            else
            {
                if (Design.Part_ID != PartID._5341X)
                    e.Add(Si533xWizardPageID.Supply_Voltages);
                // Variant _3337 gets the single Input_Output_Clocks page in place of the Input_Clocks and Output_Freqs pair, and it
                // also skips output selection.
                if (Design.Part_ID != PartID._3337)
                { // Analog PLL Settings
                    e.Add(Si533xWizardPageID.Input_Clocks); e.Add(Si533xWizardPageID.Output_Freqs); }
                else
                    e.Add(Si533xWizardPageID.Input_Output_Clocks);   // Clock M divider
                e.Add(Si533xWizardPageID.Output_Driver);   // Output configuration
                e.Add(Si533xWizardPageID.Freq_Phase_Offset);    // Design review
                e.Add(Si533xWizardPageID.Spread_Spectrum);    // Apply or save changes
            }



            return Create_Peek_Page_Order_Via_Show_Page_Hashset(e);
        }


        /// <summary>
        /// The shortcuts must follow the same variant and profile rules as Peek_Page_Order, or the
        /// overview would link to pages the wizard does not show.
        /// </summary>
        public override IEnumerable< WizardPageShortcut > Define_Dashboard_Shortcuts()
        {
            // The label text depends on whether the design supports a design ID.
            yield return new WizardPageShortcut(Si533xWizardPageID.Notes, Design.Meta.Supports_Design_ID ? Enc_SiPartFamilyWizard.ZZ(17303) : Enc_SiPartFamilyWizard.ZZ(17278), true);

            if(Design.Part_ID != PartID._3337)
            {
                yield return new WizardPageShortcut(Si533xWizardPageID.Universal_Pin_Config, Enc_SiPartFamilyWizard.ZZ(17338), true);                    // Output selection
            }

            if (Design.Part_ID == PartID._3335 || Design.Part_ID == PartID._3336)
            {
                yield return new WizardPageShortcut(Si533xWizardPageID.Profile_1, Enc_SiPartFamilyWizard.ZZ(17385) , true);     // Output Profile summary
                if (Design.Config.Misc.Number_Of_Profiles > 1)
                {
                    yield return new WizardPageShortcut(Si533xWizardPageID.Profile_2, Enc_SiPartFamilyWizard.ZZ(17404) , true);
                }
                if (Design.Config.Misc.Number_Of_Profiles > 2)
                {
                    yield return new WizardPageShortcut(Si533xWizardPageID.Profile_3, Enc_SiPartFamilyWizard.ZZ(17423) , true);
                }
            }
            else
            {
                // Variant _5341X has no Supply_Voltages shortcut, which matches its missing Supply_Voltages page.
                if (Design.Part_ID != PartID._5341X) yield return new WizardPageShortcut(Si533xWizardPageID.Supply_Voltages, Enc_SiPartFamilyWizard.ZZ(17442) , true);                      // XTAL/ Ref Clock Frequency + MHz
                if (Design.Part_ID != PartID._3337) { yield return new WizardPageShortcut(Si533xWizardPageID.Input_Clocks, Enc_SiPartFamilyWizard.ZZ(17471) , true); yield return new WizardPageShortcut(Si533xWizardPageID.Output_Freqs, Enc_SiPartFamilyWizard.ZZ(17496) , true); }      // PLL configuration
                else yield return new WizardPageShortcut(Si533xWizardPageID.Input_Output_Clocks, Enc_SiPartFamilyWizard.ZZ(17523) , true);                  // Clock M divider
                yield return new WizardPageShortcut(Si533xWizardPageID.Output_Driver, Enc_SiPartFamilyWizard.ZZ(17570) , true);
                yield return new WizardPageShortcut(Si533xWizardPageID.Freq_Phase_Offset, Enc_SiPartFamilyWizard.ZZ(17613) , true);
                yield return new WizardPageShortcut(Si533xWizardPageID.Spread_Spectrum, Enc_SiPartFamilyWizard.ZZ(17666) , true);
            }


        }


    }
}
