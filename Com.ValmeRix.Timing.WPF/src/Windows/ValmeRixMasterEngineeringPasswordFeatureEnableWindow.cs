/*
 * Gates protected features behind a modal password dialog. Both Is_Allowed overloads first accept
 * what A.ZRL.UZ already reports or the password stored in prefs. Only otherwise do they show the
 * dialog, re-check A.ZRL.UZ after it closes, and alert when access is still refused. OK passes the
 * entered password to Passwd_Control.Set_In_API and can store it in prefs.
 */
using Com.ValmeRix.Timing.WPF.Controls;
using System.Windows;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Diagnostics.CodeAnalysis;
using A;
namespace Com.ValmeRix.Timing.WPF.Windows
{
	/// <summary>
	/// Interaction logic for ValmeRixMasterEngineeringPasswordFeatureEnableWindow.xaml
	/// </summary>
	public partial class ValmeRixMasterEngineeringPasswordFeatureEnableWindow : Window
	{
		private A.RLL _prefs;
    /// <summary>
    /// Protected, so instances come from Show_Password_Dialog; OK stays disabled until the password
    /// control reports a valid entry.
    /// </summary>
    protected ValmeRixMasterEngineeringPasswordFeatureEnableWindow()
		{
			InitializeComponent();
			Icon = SiApp.Engine.Icon;
			Button_OK.IsEnabled = false;
			Button_Remember_Password.IsChecked = true;
		}
		public static bool Is_Allowed(A.RLL prefs = null)
		{
			if (A.ZRL.UZ()?.FZ ?? false) return true;
			if (prefs != null)
			{
				if (A.ZRL.UZ(prefs.Protected_Features_Password)?.FZ ?? false) return true;
			}
			Show_Password_Dialog(prefs);
			// No alert is shown when A.ZRL.UZ() returns null, though the result is still false.
			if (A.ZRL.UZ() != null && !A.ZRL.UZ().FZ) {
                MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Alert, A.HJL.ZZ(3461), A.HJL.ZZ(3560), "");
            }
			return A.ZRL.UZ()?.FZ ?? false;
		}
		public static bool Is_Allowed(A.ZRL.UBL required_feature_pass, bool accept_master_password, A.RLL prefs = null)
		{
			if (prefs != null)
			{
				if (A.ZRL.UZ(prefs.Protected_Features_Password)?.ZZ == required_feature_pass) return true;
				if (accept_master_password)
				{
					if (A.ZRL.UZ(prefs.Protected_Features_Password)?.FZ ?? false) return true;
				}
			}
			Show_Password_Dialog(prefs);
			bool allowed = A.ZRL.UZ()?.ZZ == required_feature_pass;
			// With accept_master_password, FZ being true grants access even when ZZ differs from
			// required_feature_pass.
			if (accept_master_password) allowed |= A.ZRL.UZ()?.FZ ?? false;
			if (!allowed) {
                MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Alert, A.HJL.ZZ(3461), A.HJL.ZZ(3560), "");
            }
			return allowed;
		}
		private void Button_OK_Click(object sender, RoutedEventArgs e)
		{
            // The password is stored only when prefs was given and Remember is checked; an
            // indeterminate checkbox counts as unchecked.
            if (_prefs != null && Button_Remember_Password.IsChecked == true) _prefs.Protected_Features_Password = Passwd_Control.Password;
			Passwd_Control.Set_In_API();
			Close();
		}
		private void Button_Cancel_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
		private void Passwd_Control_PasswordUpdated(object sender, FeatureUnlockPasswordControl.PasswordUpdatedEventArgs e)
		{
			Button_OK.IsEnabled = e.Is_Valid;
		}
		private static void Show_Password_Dialog(A.RLL prefs)
		{
			ValmeRixMasterEngineeringPasswordFeatureEnableWindow window = new ValmeRixMasterEngineeringPasswordFeatureEnableWindow
			{
                _prefs = prefs,
			};

			window.Button_Remember_Password.SetVisible(prefs != null);

			// ShowDialog blocks until the window closes, so callers re-check A.ZRL.UZ only after
			// OK or Cancel.
			window.ShowDialog();
		}
    }
}
