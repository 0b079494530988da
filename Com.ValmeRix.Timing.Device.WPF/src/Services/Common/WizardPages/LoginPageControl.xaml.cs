/*
 * Credential entry page. On Show it fills the fields from the saved preferences. When the page is
 * left it writes them back and encrypts them. Next is enabled only while both fields hold text.
 * Two custom buttons open external help and account-creation pages.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.Editors;

namespace Com.ValmeRix.Timing.Device.WPF.Services.Common.WizardPages
{
    /// <summary>
    /// Interaction logic for LoginPageControl.xaml
    /// </summary>
    public partial class LoginPageControl : ServiceWizardPageControl
    {
        public LoginPageControl() : base()
        {
            InitializeComponent();

            // The password editor raises EditValueChanged and the login box raises TextChanged.
            // Both lead to the same check that enables or disables Next.
            Text_Password.EditValueChanged   += Text_Password_EditValueChanged;
            Text_Login   .TextChanged        += Text_Login_TextChanged;
        }

        public override void Show( WizardShowPageMode mode )
        {
            base.Show(mode);

            Wizard.Set_Header("Log-In", null);

            Wizard[WizardButtonID.Previous] = WizardButtonState.Enabled;
            Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;

            Wizard.Set_Custom_Button( WizardButtonID.CustomLeft1, "Forgot password?", double.NaN, WizardButtonState.Enabled );
            Wizard.Set_Custom_Button( WizardButtonID.CustomLeft2, "Create Account", double.NaN, WizardButtonState.Enabled );

            CR_Label_Function.Text = Wizard2.Label_Function1;

            Text_Login   .Text = Prefs.User_Login;
            Text_Password.Text = Prefs.User_Password;

            // Binds the remember-credentials checkbox directly to its preference key instead of
            // copying the value in and out.
            Check_Store.Bind(Prefs, ServicePrefs.Remember_Server_Credentials_Key);

            // Sets the Next state from the loaded values. This also covers the case where
            // assigning the same text raises no change event.
            Update_Enabled();
        }

        protected override void Leaving_Page()
        {
            base.Leaving_Page();

            // Copies the fields back whenever the page is left, before the encryption step below,
            // which works on these stored values.
            Prefs.User_Login    = Text_Login   .Text;
            Prefs.User_Password = Text_Password.Text;

            // Called after both values are assigned, so the credentials just entered are the ones
            // encrypted.
            Prefs.Encrypt_Credentials();
        }

        public override bool Custom_Clicked( WizardButtonID id )
        {
            switch ( id )
            {
                case WizardButtonID.CustomLeft1:
                    UIUtils.Launch_URL( "https://help.example/wiki/Timing_OPN_Splashscreen_TO00068", "" );
                    return true;

                case WizardButtonID.CustomLeft2:
                    UIUtils.Launch_URL( "https://accounts.example/login/#create", "" );
                    return true;
            }

            // Ids other than the two handled above fall through to the base page behaviour.
            return base.Custom_Clicked( id );
        }

        private void Text_Login_TextChanged( object sender, TextChangedEventArgs e )
        {
            Update_Enabled();
        }

        private void Text_Password_EditValueChanged( object sender, EditValueChangedEventArgs e )
        {
            Update_Enabled();
        }

        private void Update_Enabled()
        {
            // The check is on Length alone, so whitespace counts as input. For example, login "x"
            // with an empty password gives Disabled.
            Wizard[ WizardButtonID.Next ] = Text_Login.Text.Length > 0 && Text_Password.Text.Length > 0 ? WizardButtonState.Enabled : WizardButtonState.Disabled;
        }
    }
}
