/*
 * Wizard page that shows the signed-in account and lets the user confirm it and move to the next
 * step, or follow a login link back to credential entry.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF.OPN;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.WPF.Services.Common.WizardPages
{
    /// <summary>
    /// Interaction logic for ConfirmAccountPage.xaml
    /// </summary>
    public partial class ConfirmAccountPageControl : ServiceWizardPageControl
    {
        public ConfirmAccountPageControl() : base()
        {
            InitializeComponent();
        }

        public override void Show( WizardShowPageMode mode )
        {
            base.Show( mode );

            Wizard.Set_Header( string.Empty, null );

            Wizard[ WizardButtonID.Previous ] = WizardButtonState.Enabled;
            Wizard[ WizardButtonID.Next ] = WizardButtonState.Enabled;

            Wizard.Set_Custom_Button( WizardButtonID.CustomLeft1, "Confirm account", double.NaN, WizardButtonState.Enabled );

            CR_Account.Text = Wizard2.Account_Info.Name + " <" + Wizard2.Account_Info.Email + "> ";
        }

        private void Link_Login_Click( object sender, RoutedEventArgs e )
        {
            _Go_To_Login();
        }

        /// <summary>
        /// The id is not checked, because CustomLeft1 is the only custom button this page sets up.
        /// </summary>
        public override bool Custom_Clicked( WizardButtonID id )
        {
            // Confirming the shown account goes on as Next does.
            Wizard.Goto_Next();

            return true;
        }

        private void _Go_To_Login()
        {
            // Clears the stored login and password before switching to the EnterCredentials step,
            // which is looked up by its enum name.
            Wizard2.Clear_Login_And_Password();

            Wizard2.Set_Step( OPNWizardStepID.EnterCredentials.ToString() );
        }
    }
}
