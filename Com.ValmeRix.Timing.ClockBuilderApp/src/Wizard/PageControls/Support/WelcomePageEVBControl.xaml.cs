/*
 * Sets up the wizard's welcome page for a board described by the device API and handles its two
 * buttons. The constructor labels the board and decides, by board type, whether each button is
 * shown or enabled and what its tooltip says. The first button either opens the burn tool on
 * programming boards or starts a design from a bundled sample project. The second button opens the
 * engineering GUI. Starting a design picks a sample project, customizes it off the UI thread, then
 * puts the wizard in new-design mode and builds an EVB wizard inside the host's wizard control.
 */
using A;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Logging;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls.Support
{
    /// <summary>Page content.</summary>
    public partial class WelcomePageEVBControl : UserControl
    {
        /// <summary>
        /// Supplies the owner window for the sample-project dialog and the control that receives
        /// the EVB wizard.
        /// </summary>
        readonly IWizard _wizard;
        readonly ICommonDeviceAPI1 _api;

        /// <summary>Constructor.</summary>
        public WelcomePageEVBControl(IWizard wizard, ICommonDeviceAPI1 api)
        {
            InitializeComponent();

            _wizard = wizard;
            _api = api;
            string board_id_short;
            try
            {
                // Reading the short label can throw, so the error is logged and a label built from
                // the fallback part ID is used instead.
                board_id_short = api.Board_Label_Short;
            }
            catch (Exception ex)
            {
                SimpleFileLog.Log_Error(ex, GQ.ZZ(9751));
                board_id_short = api.Part_ID_Or_Fallback.ToString() + GQ.ZZ(9822);
            }
            // Programming boards let the label span two grid columns and give the first button a
            // burn caption.
            if (api.Is_Programming_Board) {
                this.TextBlock_EVB_Board_Text.SetValue(Grid.ColumnSpanProperty, 2);
                this.Button_EVB1.Content = GQ.ZZ(9831);//"Burn Chip"
            }
            this.TextBlock_EVB_Board_Text.Text = board_id_short;

            string board_id_long;
            try
            {
                board_id_long = api.Board_Label_Long;
            }
            catch (Exception ex)
            {
                SimpleFileLog.Log_Error(ex, GQ.ZZ(9751));
                board_id_long = "";
            }
            // The tooltip is cleared when the long label failed (empty) or just repeats the short
            // one, so it only appears when it adds detail.
            TextBlock_EVB_Board_Text.ToolTip = (board_id_long == "" || board_id_long == board_id_short) ? null : board_id_long;
            if (api.Board_Type == BoardTypeID.IMPLICIT_BOARD_PROG
                    || api.Board_Type == BoardTypeID.IMPLICIT_BOARD_EVB
                    || api.Board_Type == BoardTypeID.IMPLICIT_BOARD_EVB_20)
            {
                // The first button shows only when the family offers a design, and it is enabled
                // only if at least one sample project exists for this part.
                if (api.Family_Service.Has_Design)
                {
                    this.Button_EVB1.Visibility = Visibility.Visible;
                    this.Button_EVB1.IsEnabled = api.Family_Service.EVB_Sample_Projects(api, api.Part_ID_Or_Fallback).Any();
                    this.Button_EVB1.ToolTip = GQ.ZZ(9864) + board_id_short + GQ.ZZ(9975) + api.Part_ID.ToString() + GQ.ZZ(10155) + Environment.NewLine + Environment.NewLine + GQ.ZZ(10258);
                }
                else
                    this.Button_EVB1.Visibility = Visibility.Collapsed;
                this.Button_EVB2.IsEnabled = api.Family_Service.Has_EVB_GUI;
            }
            else if (api.Board_Type == BoardTypeID.IMPLICIT_BOARD_SPECIAL)
                this.Button_EVB2.IsEnabled = false;
            else if (api.Board_Type == BoardTypeID.IMPLICIT_BOARD_PROG_EXT)
            {
                // External programming boards offer only the engineering GUI, which is why the
                // first button's handler throws for this type; other board types keep the buttons'
                // markup defaults.
                Button_EVB1.Visibility = Visibility.Collapsed;
                this.Button_EVB2.IsEnabled = true;
            }
            this.Button_EVB2.ToolTip = GQ.ZZ(10760);//Engineering GUI
        }

        async void Button_EVB1_Click(object sender, RoutedEventArgs e)
        {
            if (_api.Board_Type == BoardTypeID.IMPLICIT_BOARD_PROG_EXT)
                throw new Exception("If you select an external board like HUBHRM-DK you should only see the 'Engineering GUI' button on the first page of the wizard.");

            //Program burner?
            if (_api.Is_Programming_Board)
            {
                // Programming boards go straight to the burn tool and never start a design.
                MyApp.Open_Burn_Tool(_api as FieldProgrammerDeviceAPI);
                return;
            }

            await this.Start_Design();
        }
        void Button_EVB2_Click(object sender, RoutedEventArgs e)
        {
            MyApp.Open_Engineering_GUI(_api, false);
        }

        async Task Start_Design()
        {
            PartID part_id = _api.Part_ID_Or_Fallback;
            // A part ID of None means no family was chosen, so an error dialog is shown and no
            // design starts.
            if (part_id == PartID.None)
            {
                MessageWindow.Do_Show_Error_Dialog("Wizard Error", "You can't run the Wizard without selecting the part family first.", "");
                return;
            }

            try
            {
                var ss = PartFamilyServices.Service(part_id);
                var sample_projects = ss.EVB_Sample_Projects(_api, part_id).ToArray();
                BundledProject sample_project;
                // With exactly one project there is nothing to choose; zero or several go to the
                // selection dialog.
                if (sample_projects.Length == 1)
                    sample_project = sample_projects[0];
                else
                {
                    var w = new SampleProjectSelectWindow(sample_projects)
                    {
                        Owner = _wizard.Host_Window,
                    };
                    w.ShowDialog();
                    sample_project = w.Slection;
                }
                // A null selection means no project was chosen, so the method returns without any
                // message.
                if (sample_project == null)
                    return;

                UIUtils.Cursor_Busy();
                // Customization runs on a worker thread under a busy cursor, and the await resumes
                // on the UI thread before the wizard is touched.
                var design = await Task.Run(delegate
                {
                    return ss.Customize_And_Ready_Sample_Project_For_EVB(sample_project, _api);
                });
                UIUtils.Cursor_Normal();

                if (design == null)
                    MessageWindow.Do_Show_Error_Dialog("Wizard Error", "Device desing creation error.", "");
                else
                {
                    ((CBProWizardEngine)_wizard).Set_Design_Mode(WizardDesignMode.NewDesign);//This will reset everything to the design start if it was done afterward...

                    var z = new CBWizardBridgeForOnlyOpenTheGUI((PartWizardWindow)_wizard.Host_Window);
                    // The new wizard runs in EVB mode with an empty string as its first option.
                    var wizardOption = new PartWizardEngineOptions(string.Empty, WizardDesignMode.EVB);
                    PartFamilyUIServices.Create_Wizard(_wizard.Wizard_Control, design, z, wizardOption, true);//We have the engine do it.
                }
            }
            catch (Exception ex)
            {
                // Failures in service lookup, selection, customization or wizard creation all end
                // in this dialog, which names the part ID.
                MessageWindow.Do_Show_Ex_Messages_Dialog("Error creating wizard UI for device" + part_id.ToString() + ".", ex, "Wizard Error", "Wizard Warning", "");
            }
        }
    }
}
