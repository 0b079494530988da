using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer
{
    /// <summary>
    /// Interaction logic for FieldProgrammerNVMBurnStatusWindow.xaml
    /// </summary>
    public partial class FieldProgrammerNVMBurnStatusWindow : Window
    {
        private bool is_close_valid = false;


        /// <summary>
        /// Starts on the status panel. The result panel stays hidden until Set_Result swaps them.
        /// </summary>
        public FieldProgrammerNVMBurnStatusWindow()
        {
            InitializeComponent();
            this.Grid_Status.Visibility = Visibility.Visible;
            this.Grid_Result.Visibility = Visibility.Hidden;
            this.Icon = SiApp.Engine.Icon;
            // The window cannot close until Set_Result or Cancel sets is_close_valid. Until then,
            // OK, the title-bar close button and Alt+F4 are all refused by this handler.
            this.Closing += Si538xFieldProgrammerNVMBurnStatusWindow_Closing;
        }



        /// <summary>
        /// Resets the bar to min on every start, so reusing the window does not show the previous
        /// position.
        /// </summary>
        public void Start_Progress(int min, int max)
        {
            this.pbe_progress.Minimum = min;
            this.pbe_progress.Maximum = max;
            this.pbe_progress.Value = min;
            this.pbe_progress.Visibility = Visibility.Visible;
        }

        public void Update_Progress(int position)
        {
            this.pbe_progress.Value = position;
        }

        public void Hide_Progress()
        {
            this.pbe_progress.Visibility = Visibility.Hidden;
        }

        public void Set_Status_Message(string msg)
        {
            this.tblk_status.Text = msg;
        }

        /// <summary>
        /// Once called, the window may close. The copy button appears only on failure, so the
        /// failure text can be pasted elsewhere.
        /// </summary>
        public void Set_Result(DynamicFlowDocument.ContentMode markup_mode, bool success, string msg)
        {
            this.Title = success ? "NVM Burn Status: SUCCESS" : "NVM Burn Status: FAILURE";
            this.img_result.Picture = success ? DialogPictureID.Complete : DialogPictureID.Critical;
            this.markup_msg.Mode = markup_mode;
            this.markup_msg.Markup = msg;
            this.Grid_Status.Visibility = Visibility.Hidden;
            this.Grid_Result.Visibility = Visibility.Visible;
            this.btn_copy_msg.SetVisible(success == false);
            this.is_close_valid = true;

            if (success)
                System.Media.SystemSounds.Exclamation.Play();
            else
                System.Media.SystemSounds.Hand.Play();
        }

        /// <summary>
        /// Cancel sets the flag before calling Close; if the order were reversed, the Closing
        /// handler would veto the close and show the in-progress warning.
        /// </summary>
        public void Cancel()
        {
            this.is_close_valid = true;
            this.Close();
        }


        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Copy_Msg_Click(object sender, RoutedEventArgs e)
        {
            UIUtils.Copy_Text_To_Clipboard(this.markup_msg.Markup);
        }

        private void Si538xFieldProgrammerNVMBurnStatusWindow_Closing(object sender, CancelEventArgs e)
        {
            if (this.is_close_valid == false)
            {
                // Cancelling the close keeps the window open while the burn runs, and the dialog
                // explains why.
                e.Cancel = true;
                string title = "Cannot Close Now: NVM Burn";
                string msg = "NVM burn is currently in progress.";
                var result = MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Warning, title, msg, "");
            }
        }



    }
}
