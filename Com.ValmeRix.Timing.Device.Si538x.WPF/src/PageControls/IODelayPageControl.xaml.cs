/*
 * Presents the I/O delay editor as a wizard page with its header cleared and Previous hidden, and
 * enables Next only while every PLL's I/O delay is valid. Show binds the editor and watches item
 * changes in the PLL list; Leaving_Page runs the base leave step, cleans up the editor and drops
 * that watch.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for IODelayPageControl.xaml
	/// </summary>
	public partial class IODelayPageControl : Si538xWizardPageControl
	{
        public IODelayPageControl()
		{
			InitializeComponent();
            Size_Mode_Width = WizardPageSizeMode.SizeToContents;
            Size_Mode_Height = WizardPageSizeMode.SizeToContents;
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            Wizard.Set_Header(string.Empty, null);
            Wizard[WizardButtonID.Previous] = WizardButtonState.Hidden;

            this.IO_Delay_Control.Bind(this.Design);

            this.Design.Config.PLLs.ItemPropertyChanged += PLLs_ItemPropertyChanged;
            this.Update_Next_Button();
	    }

        void PLLs_ItemPropertyChanged(object sender, ItemPropertyChangedEventArgs e)
        {
            // Queues the re-check onto the UI thread asynchronously rather than running it in the
            // context that raised the event.
            UIUtils.Run_On_UI_Thread_Async(this.Update_Next_Button);
        }

        protected override void Leaving_Page()
        {
            base.Leaving_Page();
            this.IO_Delay_Control.Cleanup();
            this.Design.Config.PLLs.ItemPropertyChanged -= PLLs_ItemPropertyChanged;
        }

        private void Update_Next_Button()
        {            
            // All returns true for an empty PLL list, so Next is then enabled; a single invalid
            // PLL disables it.
            bool ret = this.Design.Config.PLLs.All(pll => pll.Is_IO_Delay_Valid);
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, ret);
        }
	}
}
