using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.PageControls.INCA;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Part1WPF;
using Com.ValmeRix.Timing.Device.WPF.Dialogs.RABO;
using Com.ValmeRix.Timing.WPF.Dialogs;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for NewDesignIntroPageControl.xaml
	/// </summary>
	public partial class NewDesignIntroPageControl : Si538xWizardPageControl
	{		
		public NewDesignIntroPageControl()
		{
			this.InitializeComponent();

			// Lets give the view some extra room to expand and show stuff
			this.Size_Mode_Width = WizardPageSizeMode.SizeToParent;
			this.Size_Mode_Height = WizardPageSizeMode.SizeToParent;			
		}


		public override void Show( WizardShowPageMode mode )
		{
			base.Show( mode );

			// Set the wizard header
			this.Wizard.Set_Header( string.Empty );

			// Disable Prev, because the intro is the first page. Next stays as the wizard sets it.
			this.Wizard[ WizardButtonID.Previous ] = WizardButtonState.Disabled;
			// The write-to-EVB button is hidden, since there is no design to write yet.
			this.Wizard[ this.Wizard2.Write_To_EVB_Button_ID ] = WizardButtonState.Hidden;

			// Init controls in view
			this.IntroControl.Init( this.Design );
		}
	}
}
