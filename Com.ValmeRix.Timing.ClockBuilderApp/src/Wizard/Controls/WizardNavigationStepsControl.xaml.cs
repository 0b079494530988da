/*
 * Builds the popup's list of wizard steps and reports which one the user clicks. Update clears the
 * panel and walks the wizard's pages in enumeration order. It adds one row per configure page, or
 * one row per configurable PLL for pages shown per PLL. Add_Step computes each row's state and
 * wires a click only on rows that are not disabled.
 */
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using System.Linq;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.Controls
{
    public partial class WizardNavigationStepsControl : UserControl
    {
        public class StepClickedEventArgs : EventArgs
        {
            public PartWizardStepInfo Step;
        }

        public event EventHandler<StepClickedEventArgs> StepClicked;

        public WizardNavigationStepsControl()
        {
            this.InitializeComponent();
        }

        internal void Update(IWizard wizard)
        {
            uint order = 1;

            UIUtils.Clear_Children(Steps_Panel);

            // A wizard that is not an IPartWizardEngine leaves the panel empty.
            IPartWizardEngine pwe = wizard as IPartWizardEngine;
            if (pwe != null)
            {
                //  We must iterate in the order we have set the engine up               
                foreach (object page_id in pwe)
                {
                    string page = page_id.ToString();

                    //  Only process configure pages
                    if (pwe.Is_Configure_Step(page))
                    {
                        // Pages not shown per PLL get tag 0 rather than null. In Add_Step, a
                        // non-null wizard PLL_Tag must then equal 0 for the row to be Selected.
                        if (pwe.Show_Page_For_Each_PLL(page))
                        {
                            //  Create a page for each configurable PLL
                            object[] plls = pwe.PLLs_Configurable_For_Page(page).ToArray();
                            // With no configurable PLL the page still gets a row, disabled, with a
                            // null tag and an explanatory suffix.
                            if (plls.Any())
                            {
                                foreach (object pll_tag in plls)
                                {
                                    string pll_name = pwe.Design_Common.Meta.PLL_Name(pll_tag);
                                    Add_Step(pwe, order, page, pll_tag, " (" + pll_name + ")", string.Empty, true);
                                }
                            }
                            else Add_Step(pwe, order, page, null, string.Empty, "No configurable PLL present. Skipping.", false);
                        }
                        else Add_Step(pwe, order, page, 0, string.Empty, string.Empty, true);

                        // The order number advances once per configure page, not once per row, so
                        // per-PLL rows share a number. For example, page A with two PLLs followed
                        // by page B gives rows numbered 1, 1, 2.
                        ++order;
                    }
                }
            }
        }

        /// <summary>
        /// A row is Selected when it is enabled, no dashboard is active, its page is current, and
        /// the tags match or either tag is null. Other enabled rows follow
        /// Is_Page_Enabled_In_Navigation_Popup, and rows passed enabled false are always Disabled.
        /// </summary>
        void Add_Step(IPartWizardEngine pwe, uint order, string page_id, object pll_tag, string caption, string suffix, bool enabled)
        {
            //  Format the step caption            
            string step_caption = pwe.Format_Step_Caption(page_id, pll_tag);
            PartWizardStepInfo step = new PartWizardStepInfo(page_id, step_caption, order, pll_tag, caption);

            //  Get the enabled/highlighted state for this page
            WizardNavigationStepControl.StateID state = enabled ? !pwe.Dashboard_Active && pwe.Current_Page_ID == page_id && (pll_tag == null || pwe.Wizard_Data.PLL_Tag == null || pll_tag.Equals(pwe.Wizard_Data.PLL_Tag)) ? WizardNavigationStepControl.StateID.Selected :
                pwe.Is_Page_Enabled_In_Navigation_Popup(page_id) ? WizardNavigationStepControl.StateID.Enabled : WizardNavigationStepControl.StateID.Disabled :
                WizardNavigationStepControl.StateID.Disabled;

            WizardNavigationStepControl control = new WizardNavigationStepControl(step.Caption_Step, step.Caption + suffix, state);
            // Each delegate captures its own step, so a click reports the row it was attached to.
            if (state != WizardNavigationStepControl.StateID.Disabled) control.MouseDown += delegate
            {
                OnStepClicked(step);
            };

            Steps_Panel.Children.Add(control);
        }

        protected virtual void OnStepClicked(PartWizardStepInfo step)
        {
            EventHandler<StepClickedEventArgs> handler = StepClicked;
            if (handler != null)
            {
                StepClickedEventArgs args = new StepClickedEventArgs();
                args.Step = step;
                handler(this, args);
            }
        }
    }
}
