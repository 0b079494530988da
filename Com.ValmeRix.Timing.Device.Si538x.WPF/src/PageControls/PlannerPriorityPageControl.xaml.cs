/*
 * Shows the planner priority editor as a wizard page with a blank header and Previous hidden. Show
 * binds the editor to the design and listens for planner priority changes, and Leaving_Page stops
 * listening after the base leave step. The Next button follows whether the design has a device
 * revision and is re-evaluated on every priority change.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for PlannerPriorityPageControl.xaml
	/// </summary>
	public partial class PlannerPriorityPageControl : Si538xWizardPageControl
	{
        public PlannerPriorityPageControl()
		{
			InitializeComponent();
            this.Size_Mode_Width = WizardPageSizeMode.SizeToContents;
            this.Size_Mode_Height = WizardPageSizeMode.SizeToContents;
		}

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            Wizard.Set_Header(string.Empty, null);
            Wizard[WizardButtonID.Previous] = WizardButtonState.Hidden;

            this.Planner_Priority_Control.Bind(this.Design);

            // Each Show adds this handler and only Leaving_Page removes it, so a second Show
            // without leaving would run the update twice per change.
            this.Design.Config.Planner_Priority.PropertyChanged += Planner_Priority_PropertyChanged;
            this.Update_Next_Button();            
        }

        protected override void Leaving_Page()
        {
            base.Leaving_Page();
            this.Design.Config.Planner_Priority.PropertyChanged -= Planner_Priority_PropertyChanged;
        }

        private void Planner_Priority_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.Update_Next_Button();
        }

        private void Update_Next_Button()
        {
            // Next is enabled when Device_Revision holds a value and disabled when it is null,
            // whatever the priority settings are.
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, this.Design.Device_Revision.HasValue);
        }
	}
}

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>This page's name (in its markup) for Config.Si538xPlannerPriorityControl.</summary>
    internal class Si538xPlannerPriorityControl : Config.Si538xPlannerPriorityControl
    {
        /// <summary>The page's name for SetDesign.</summary>
        public void Bind(Si538xDesign design) => SetDesign(design);
    }
}
