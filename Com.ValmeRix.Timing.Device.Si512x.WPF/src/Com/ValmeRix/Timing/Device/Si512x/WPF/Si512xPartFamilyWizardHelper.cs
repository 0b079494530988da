/*
 * Supplies the Si512x part wizard with its page flow, dashboard shortcuts, a custom design-write
 * step and a power tooltip. The page set includes Intro only for a new design, then Input, Output,
 * Supply and Notes, and is handed to the base class's show-page helper. Writing a design opens an
 * ICS upload dialog over the given window and maps its result to success or failure. The tooltip
 * reads the first power estimate in the design's plan.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;


using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.MVC;
using Com.ValmeRix.Timing.Misc.Data;
using Com.ValmeRix.Timing.Misc.IO;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si51x;
using Com.ValmeRix.Timing.Device.Si512x.WPF.ICS;
#endregion

namespace Com.ValmeRix.Timing.Device.Si512x.WPF
{
    internal class Si512xPartFamilyWizardHelper : PartFamilyWizardHelper<Si512xDesign, Si512xAPI, WizardPageID>
    {
        #region Constructor
        internal Si512xPartFamilyWizardHelper(IPartWizardEngine<Si512xDesign, Si512xAPI, WizardPageID> wizard) : base(wizard)
        {

        }
        #endregion

        #region Override
        /// <summary>
        /// Intro is the only intro page and also the only page exempt from the frequency plan.
        /// </summary>
        protected override IEnumerable<WizardPageID> Intro_Pages
        {
            get
            {
                yield return WizardPageID.Intro;
            }
         }
        protected override IEnumerable<WizardPageID> Frequency_Plan_Exempt_Pages
        {
            get
            {
                yield return WizardPageID.Intro;
            }
        }
        protected override IEnumerable<WizardPageFlowInfo<WizardPageID>> Peek_Page_Order()
        {
            HashSet<WizardPageID> order = new HashSet<WizardPageID>();

            // In any other design mode, the flow holds just the four pages from Input to Notes.
            if (Wizard.Wizard_Data.Design_Mode == WizardDesignMode.NewDesign)
                order.Add(WizardPageID.Intro);

            order.Add(WizardPageID.Input);
            order.Add(WizardPageID.Output);
            order.Add(WizardPageID.Supply);
            order.Add(WizardPageID.Notes);

            return this.Create_Peek_Page_Order_Via_Show_Page_Hashset(order);
        }
        /// <summary>
        /// Intro gets no shortcut, so the dashboard offers only the four pages after it.
        /// </summary>
        public override IEnumerable<WizardPageShortcut> Define_Dashboard_Shortcuts()
        {
            yield return new WizardPageShortcut(WizardPageID.Input, CommonWizardText.Input_Dashboard_Short, true);
            yield return new WizardPageShortcut(WizardPageID.Output, CommonWizardText.Output_Dashboard_Short, true);
            yield return new WizardPageShortcut(WizardPageID.Supply, CommonWizardText.Supply_Dashboard_Short, true);
            yield return new WizardPageShortcut(WizardPageID.Notes, CommonWizardText.Notes_Dashboard_Short, true);
        }

        /// <summary>
        /// The casts throw InvalidCastException if the design or API is not an Si512x one.
        /// </summary>
        public override PartWizardCustomDesignWriteResult Custom_Design_Write(Window parent_window, ISingleDeviceDesignWithPlan design, Device.Common1.API.ICommonDeviceAPI1 api)
        {
            PartWizardICSUploader uploader = new PartWizardICSUploader(new WizardWindow(), (Si512xDesign)design, (Si512xAPI)api);

            // The write outcome is taken from uploader.Result, not from this return value.
            bool btop_clicked_ok = uploader.Show_Dialog(parent_window);

            if (uploader.Result)
                return PartWizardCustomDesignWriteResult.Success;
            else
                return PartWizardCustomDesignWriteResult.Failure;
        }

        public override string Create_Estimated_Power_Tooltip()
        {
            // Index 0 means an empty Estimates list throws here.
            Si512xEstimatedPower est = this.Design.Plan.Power.Estimates[0];

            CMessage tooltip = new CMessage();
            // The text is built in groups separated by NL: the part name, the core and output
            // supply totals, the estimate's multi-line footnote, then a fixed attribution block.
            tooltip.P(/*ICS:D*/"Design Part: {0}", Design.Part_Name);
            tooltip.NL();
            tooltip.P(/*ICS:D*/"Total Power for {0} core supply.", est.VDD);
            tooltip.P(/*ICS:D*/"Total Power for {0} output supply.", est.VDDO);
            tooltip.NL();
            tooltip.P(est.Footnote(Device.Misc.EstimatedPower.FootnoteFormat.Multi_Line));
            tooltip.NL();
            // A single paragraph whose lines are joined with Environment.NewLine.
            tooltip.P(/*ICS:D*/"Measurements recorded by:" + Environment.NewLine + "Power Electronics Group, Example Corp" + Environment.NewLine + "Example City, 00000" + Environment.NewLine + "Phone: (555) 010-0100" + Environment.NewLine + "Re: Fax #1016, 4/3/2017");

            return tooltip.ToString();
        }
        public override Size? Power_Window_Size()
        {
            // A fixed size of 400 by 450, the same for every design.
            return new Size(400, 450);
        }
        #endregion
    }
}
