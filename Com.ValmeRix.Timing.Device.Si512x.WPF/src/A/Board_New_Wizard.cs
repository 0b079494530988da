/*
 * Wizard engine for bringing up a new board. Pages read its Design and API through Wizard_Engine.
 * It also holds the outcome: the firmware page fills Error_Title and Error_Description before
 * jumping to Failed, Failed_Page displays them, and Written_Page sets Result to true.
 */
using System.Windows;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Misc;

namespace A
{

    public class Board_New_Wizard :
        PageListWizardEngine<Board_New_Wizard.PageID>
    {
        public Si512xDesign Design;
        public Si512xAPI API;

        /// <summary>
        /// Each value's PageControl attribute names the page type built for it. Pages pass these
        /// values to Goto, so the attributes and values must change together.
        /// </summary>
        public enum PageID
        {
            [PageControl(typeof(A.Start_Page))]              Start = 0,
            [PageControl(typeof(A.Update_Firmware_Page))]    Update_Firmware = 1,
            [PageControl(typeof(A.Write_Page))]              Write = 2,
            [PageControl(typeof(A.Written_Page))]            Written = 3,
            [PageControl(typeof(A.Failed_Page))]             Failed = 4
        }

        public Board_New_Wizard(IWizardControl wizard_control, Si512xDesign design, Si512xAPI api) :
           base(wizard_control, false) {
            Design = design;
            API = api;
        }

        private bool result;
        public bool Result { get { return result; } set { result = value; } }

        private string error_title;
        public string Error_Title { get { return error_title; } set { error_title = value; } }

        private string error_description;
        public string Error_Description { get { return error_description; } set { error_description = value; } }

        /// <summary>
        /// Ends the wizard with the Abandon hint. The firmware page calls this when the user
        /// declines to retry.
        /// </summary>
        public void Abort() {
            Signal_Complete(WizardExitHint.Abandon);
        }

        protected override void Before_Shown() {
            base.Before_Shown();

            // Set icon and other header values.
            this.Host_Window.Icon = SiApp.Engine.Icon;
            // The title comes from the XUZ.ZZ lookup, and the window size is fixed at 630 by 450.
            this.Host_Window.Title = XUZ.ZZ(10830);
            this.Host_Window.Width = 630;
            this.Host_Window.Height = 450;
        }
    }
}
