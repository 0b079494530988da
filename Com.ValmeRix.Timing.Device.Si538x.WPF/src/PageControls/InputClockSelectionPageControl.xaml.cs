/*
 * Shows the input clock selection editor for one PLL and enables Next only while that PLL's input
 * clock selection is valid. PLL_Index picks the PLL, Show binds the editor to it and listens to
 * its selector, and each selector change re-checks the button.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Misc;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for InputClockSelectionPageControl.xaml
	/// </summary>
	public partial class InputClockSelectionPageControl : Si538xWizardPageControl
	{
        public InputClockSelectionPageControl()
		{
			this.InitializeComponent();
            this.Sizes_To_Parent();            
		}

        /// <summary>
        /// Si5387 parts always use index 3; otherwise the page data's PLL_Tag is used, with 0 when
        /// no tag is set. Example: a non-Si5387 design with tag 2 gives 2, and with no tag gives 0.
        /// </summary>
        int PLL_Index
        {
            get
            {
                if (this.Design.Part_ID == PartID.Si5387)
                    return 3;
                
                if(this.Data.PLL_Tag != null)
                    return (int)this.Data.PLL_Tag;
                else
                    return 0;                
            }
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            this.Update_Next_Button();

            this.Input_Clock_Selection_Control.Bind(this.Design, PLL_Index);

            this.Config.PLLs[PLL_Index].Input_Clock_Select.PropertyChanged += Input_Clock_Select_PropertyChanged;
        }

        protected override void Leaving_Page()
        {
            base.Leaving_Page();

            // Detaching from every PLL's selector, not just the current one, removes the handler
            // even if PLL_Index would resolve to a different PLL now.
            foreach(Si538xPLLConfig c in this.Config.PLLs)
                c.Input_Clock_Select.PropertyChanged -= Input_Clock_Select_PropertyChanged;
        }

        private void Input_Clock_Select_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Update_Next_Button();
        }

        void Update_Next_Button()
        {
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, this.Config.PLLs[PLL_Index].Input_Clock_Select.Is_Valid);
        }
	}
}
