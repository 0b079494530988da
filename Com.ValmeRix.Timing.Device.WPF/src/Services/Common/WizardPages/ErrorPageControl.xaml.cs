/*
 * Error page that shows the title and HTML body kept on the wizard engine. With Next disabled and
 * Cancel hidden, the user can only go back, close, or open the home site through a custom button.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.WPF.Services.Common.WizardPages
{
    /// <summary>
    /// Interaction logic for ErrorPageControl.xaml
    /// </summary>
    public partial class ErrorPageControl : ServiceWizardPageControl
    {
        public ErrorPageControl() : base()
        {
            InitializeComponent();
        }

        public override void Show( WizardShowPageMode mode )
        {
            base.Show( mode );

            Wizard.Set_Header( string.Empty, null );

            Wizard[ WizardButtonID.Previous ]   = WizardButtonState.Enabled;
            Wizard[ WizardButtonID.Next ]   = WizardButtonState.Disabled;
            // This runs after base.Show, which enables Cancel, so it overrides that and hides
            // Cancel on this page.
            Wizard[ WizardButtonID.Cancel ] = WizardButtonState.Hidden;
            Wizard[ WizardButtonID.Close ]  = WizardButtonState.Enabled;

            Wizard.Set_Custom_Button( WizardButtonID.CustomLeft1, "Go to Designer Kits", double.NaN, WizardButtonState.Enabled );

            Text_Error_Title.Text = Wizard2.Error_Title;
            Doc_Error.Markup = Wizard2.Error_Html;
        }

        public override bool Custom_Clicked( WizardButtonID id )
        {
            // The id is ignored. Any custom click opens the engine's home URL with the given path
            // appended.
            UIUtils.Launch_URL( ((DeviceAppEngine) SiApp.Engine).Home_URL, "Others/Applications/" );

            return true;
        }
    }
}
