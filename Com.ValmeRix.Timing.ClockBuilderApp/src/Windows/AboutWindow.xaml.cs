/*
 * About dialog: the constructor fills the title, version text and icon from the shared engine held
 * by SiApp. The button handlers open the bundled release notes, run the update check, open the
 * support page, or show environment details in a modal message window.
 */
using System.Windows;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.Lab;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Windows
{
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            this.InitializeComponent();
            Executable_Version.Text = "Wide Flasher Utility";
            // The cast assumes SiApp.Engine is an AppEngine; any other engine type makes the
            // constructor throw InvalidCastException.
            VersionInfo.Text = "Version " + ((AppEngine)SiApp.Engine).Version;
            Icon = SiApp.Engine.Icon;
        }

        void Button_Release_Notes_Click(object sender, RoutedEventArgs e)
        {
            MyApp.Launch_Embedded_File("Com.ValmeRix.Timing.Lab.Resources.Wide_Flasher_Utility.release_notes.pdf", "Wide Flasher Utility - Release Notes.pdf");
        }

        async void Button_Check_For_Update_Click(object sender, RoutedEventArgs e)
        {
            await Common.MyApp.Updater.Check_For_Update();
        }

        void Button_Help_Click(object sender, RoutedEventArgs e)
        {
            UIUtils.Launch_URL("http://www.clockvendor.example/support", "Clock Builder");
        }

        void Button_Info_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the message is closed, with this window as its owner, and
            // the environment markup is treated as XAML rather than plain text.
            new MessageWindow
            {
                Markup = ((AppEngine)SiApp.Engine).Get_Environment_Info(),
                Markup_Mode = DynamicFlowDocument.ContentMode.XAML,
                Header = "Wide Flasher Utility Environment Info",
                Buttons = MessageWindow.MessageButtons.OK,
                Picture = DialogPictureID.Info,
                Show_Copy_To_Clipboard = true,
                Owner = this,
            }.ShowDialog();
        }
    }
}
