/*
 * Shows the HSW_Helper configuration editor as a wizard page and keeps the Next button's enabled
 * state tied to whether that configuration checks without errors. Show binds the editor to the
 * design and subscribes to HSW_Helper changes, and Leaving_Page removes that subscription, so a
 * Show followed by another Show without leaving would attach the handler twice.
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
	/// Interaction logic for HSWHelperPageControl.xaml
	/// </summary>
	public partial class HSWHelperPageControl : Si538xWizardPageControl
	{
        public HSWHelperPageControl()
		{
			InitializeComponent();
            Sizes_To_Parent();
		}

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            Wizard[WizardButtonID.Next] = WizardButtonState.Hidden;

            this.HSW_Helper_Control.Bind(this.Design);

            this.Design.Config.HSW_Helper.PropertyChanged += HSW_Helper_PropertyChanged;
            this.Update_Next_Button();            
        }

        protected override void Leaving_Page()
        {
            this.Design.Config.HSW_Helper.PropertyChanged -= HSW_Helper_PropertyChanged;
        }

        private void HSW_Helper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Update_Next_Button();
        }

        private void Update_Next_Button()
        {
            // Next is enabled only when Check(false) reports zero errors; any nonzero count, such
            // as 1, disables it.
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, this.Design.Config.HSW_Helper.Check(false).Num_Errors == 0);
        }
	}
}
