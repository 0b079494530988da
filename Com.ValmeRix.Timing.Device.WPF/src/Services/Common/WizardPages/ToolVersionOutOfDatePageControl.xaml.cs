using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Common;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

namespace Com.ValmeRix.Timing.Device.WPF.Services.Common.WizardPages
{
    /// <summary>
    /// Interaction logic for ToolUpdateRequired.xaml
    /// </summary>
    public partial class ToolVersionOutOfDatePageControl : ServiceWizardPageControl
    {
        /// <summary>
        /// A nested string combo editor that adds nothing beyond its base constructor.
        /// </summary>
        public class DeviceRevisionComboEdit : ComboEditControl<string>
        {
            public DeviceRevisionComboEdit() : base()
            {
            }
        }

        public ToolVersionOutOfDatePageControl() : base()
        {
            InitializeComponent();
        }

        public override void Show( WizardShowPageMode mode )
        {
            base.Show( mode );

            Wizard.Set_Header( ((DeviceAppEngine) SiApp.Engine).Tool_Name + " Update Required", null );

            Wizard[ WizardButtonID.Previous ] = WizardButtonState.Enabled;
            Wizard[ WizardButtonID.Next ] = WizardButtonState.Disabled;

            CR_Client_0.Text = CR_Client_1.Text = CR_Client_2.Text = ((DeviceAppEngine) SiApp.Engine).Tool_Name;
            // The current version comes from the updater options and the latest version from the
            // update check result, both shown through the same display formatter.
            CR_Current_0.Text = CR_Current_1.Text = VersionFormat.To_Display_String( Wizard2.Software_Updater.Opts.Prog_Version );
            CR_Latest_0.Text = CR_Latest_1.Text = VersionFormat.To_Display_String( Wizard2.Update_Check_Result.Info.Version );
            CR_Copyright.Text = ProductVersionInfo.Get_Release_Info()?.Copyright;

            // Replaces the placeholder text in the checkbox caption. After the first Show the
            // placeholder is gone, so repeat calls leave the caption unchanged.
            Check_User_Ok.Content = Check_User_Ok.Content.ToString().Replace( "TOOL_NAME?", ((DeviceAppEngine) SiApp.Engine).Tool_Name );

            CR_Website_Instructions_0.Text = CR_Website_Instructions_1.Text = "Go to " + ((DeviceAppEngine) SiApp.Engine).Tool_Name + " " + VersionFormat.To_Display_String( Wizard2.Update_Check_Result.Info.Version );

            // The Internal flag from the Build source chooses which set of instructions is
            // visible. The two panels are always set to opposite states.
            if ( ProductVersionInfo.Has_Flag( ProdVersion.Internal, ProdVersionSource.Build ) )
            {
                Panel_External.Visibility = Visibility.Collapsed;
                Panel_Internal.Visibility = Visibility.Visible;
            }
            else
            {
                Panel_External.Visibility = Visibility.Visible;
                Panel_Internal.Visibility = Visibility.Collapsed;
            }

            Update_Enabled();
        }

        private void Check_Allow_EditValueChanged( object sender, EditValueChangedEventArgs e ) => Update_Enabled();

        private void Download_Hyperlink_Click( object sender, RoutedEventArgs e ) 
        {
            // The flag is set before the window closes, so it is already in place when the close
            // is handled.
            Wizard2.Show_Software_Update_Window_On_Close = true;

            Wizard2.Wizard_Control.Host_Window.Close();
        }

        private void Update_Enabled()
        {
            // IsChecked is a nullable bool. Comparing with true treats both unchecked and
            // indeterminate as not accepted.
            Wizard.Set_Button_Enable(WizardButtonID.Next, Check_User_Ok.IsChecked == true);
        }
    }
}
