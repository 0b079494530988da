/*
 * Runs an Si538x firmware download in a dialog with three pages: file selection, progress and
 * result. The manual constructor binds a firmware-type combo to preferences and waits for the user
 * to pick a file and press Run. The automatic constructor starts the download as soon as the
 * window loads, using firmware data carried in its options. Both paths go through
 * Run_Download_Async, which runs Do_Download on a task and records the outcome in Result. While
 * the task runs, downloader events are turned into UI updates posted to the UI thread. Afterwards
 * it shows the result page and invokes the completion callback, and the window refuses to close
 * until it finishes.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Media;
using System.Threading.Tasks;
using System.Windows;
using WpfPageTransitions;
using FirmwareData = A.FirmwareImage;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
    public partial class Si538xFirmwareDownloadWindow : Window
    {
        /// <summary>
        /// Set to Cancelled in Initialize_Common, so a window closed before any download reports
        /// Cancelled; Run_Download_Async replaces it with Completed or Error.
        /// </summary>
        public DownloadResult Result;

        /// <summary>
        /// Cached when ProgressBarStart fires so the value handler can scale progress without
        /// reading the control.
        /// </summary>
        private double progress_Maximum;
        private Si538xFirmwareDownloader downloader;
        private string selected_Pathname;
        private BaseOpts opts;
        private bool is_Busy;
        /// <summary>
        /// Built up as newline-terminated lines without posting to the UI, and appended only to the
        /// success markup.
        /// </summary>
        private string post_Download_Scan_Info;
        /// <summary>
        /// Holds the page elements after Register_Page detaches them from Grid_Main, keyed by page.
        /// </summary>
        private Dictionary<DownloadPage, FrameworkElement> pages = new Dictionary<DownloadPage, FrameworkElement>();
        /// <summary>
        /// Starts at -1 so the first update at step 0 or above is applied.
        /// </summary>
        private double last_Progress_Step = -1d;

        /// <summary>
        /// Shows the selection page at once and pumps UI events so it renders before the user acts.
        /// </summary>
        public Si538xFirmwareDownloadWindow( ManualDownloadOpts opts )
        {
            InitializeComponent();
            this.opts = opts;
            Combo_Firmware_Type.Bind( opts.Prefs, "" );
            Initialize_Common();
            Show_Page( DownloadPage.Select_File, false, true );
        }

        /// <summary>
        /// Defers the start to Loaded so the window is on screen before the download begins.
        /// </summary>
        public Si538xFirmwareDownloadWindow( AutomaticDownloadOpts opts )
        {
            InitializeComponent();
            this.opts = opts;
            Initialize_Common();
            this.Loaded += Si538xFirmwareDownloadWindow_Loaded;
        }

        /// <summary>
        /// Non-null only when the window was built with manual options; Do_Download uses this to
        /// pick the manual branch.
        /// </summary>
        private ManualDownloadOpts Opts_Manual
        {
            get
            {
                return opts as ManualDownloadOpts;
            }
        }

        private AutomaticDownloadOpts Opts_Auto
        {
            get
            {
                return opts as AutomaticDownloadOpts;
            }
        }

        /// <summary>
        /// Must follow InitializeComponent because it touches named elements. It subscribes to the
        /// downloader's events before any download can start.
        /// </summary>
        private void Initialize_Common()
        {
            Result = new DownloadResult() { State = DownloadState.Cancelled };
            Closing += Window_Closing;
            Icon = SiApp.Engine.Icon;
            Title = "";

            Register_Page( DownloadPage.Select_File, Grid_Select_Page );
            Register_Page( DownloadPage.Progress, Grid_Progress_Page );
            Register_Page( DownloadPage.Result, Grid_Result_Page );

            downloader = new Si538xFirmwareDownloader();
            downloader.InfoMessage += Downloader_InfoMessage;
            downloader.ProgressBarMessageUpdate += Downloader_ProgressBarMessageUpdate;
            downloader.ProgressBarStart += Downloader_ProgressBarStart;
            downloader.ProgressBarValueUpdate += Downloader_ProgressBarValueUpdate;
            downloader.ProgressBarEnd += Downloader_ProgressBarEnd;

            // The progress bar stays hidden until ProgressBarStart, and Close stays disabled until
            // a download finishes.
            Progress_Bar.Visibility = Visibility.Collapsed;
            Button_Close.IsEnabled = false;
            // Run stays disabled until a file is chosen.
            Update_Run_Button();
        }

        /// <summary>
        /// Blocks every close request, including the title-bar button, while a download is running.
        /// </summary>
        private void Window_Closing( object sender, CancelEventArgs e )
        {
            if ( is_Busy )
            {
                e.Cancel = true;
            }
        }

        private void Downloader_ProgressBarValueUpdate( object sender, ProgressBarValueEventArgs e )
        {
            // Throttles UI posts to roughly 200 per run. For example, with a maximum of 1000,
            // values 508 through 512 all round to step 102, so only the first of them posts an
            // update.
            int step = (int)MiscUtils.Round( 200d * e.Value / progress_Maximum );
            if ( step != last_Progress_Step )
            {
                last_Progress_Step = step;
                // Posts asynchronously so the download thread is not held up waiting for the UI.
                UIUtils.Run_On_UI_Thread_Async( () =>
                {
                    Progress_Bar.Value = e.Value;
                } );
            }
        }

        private void Downloader_ProgressBarStart( object sender, ProgressBarStartEventArgs e )
        {
            // Stored before posting to the UI so value updates that follow straight away already
            // scale against the new maximum.
            progress_Maximum = e.Maximum;
            UIUtils.Run_On_UI_Thread_Async( () =>
            {
                Append_Message( e.Message );
                Progress_Bar.Visibility = Visibility.Visible;
                Progress_Bar.Minimum = e.Minimum;
                Progress_Bar.Maximum = e.Maximum;
            } );
        }

        private void Downloader_ProgressBarMessageUpdate( object sender, ProgressBarMessageEventArgs e )
        {
            UIUtils.Run_On_UI_Thread_Async( () =>
            {
                Append_Message( e.Message );
            } );
        }

        private void Downloader_ProgressBarEnd( object sender, EventArgs e )
        {
            UIUtils.Run_On_UI_Thread_Async( Hide_Progress_Bar );
        }

        private void Downloader_InfoMessage( object sender, Si538xFirmwareDownloader.InfoMessageEventArgs e )
        {
            // Scan info is saved for the result page instead of being shown in the live message
            // log.
            if ( e.Is_Post_Download_Scan_Info )
            {
                post_Download_Scan_Info = post_Download_Scan_Info + e.Message + Environment.NewLine;
                return;
            }

            UIUtils.Run_On_UI_Thread_Async( () =>
            {
                Append_Message( e.Message );
            } );
        }

        private async void Button_Run_Click( object sender, RoutedEventArgs e )
        {
            // Uses an animated transition to the progress page; the window is already shown here,
            // so no event pumping is needed.
            Show_Page( DownloadPage.Progress, true, false );
            await Run_Download_Async();
        }

        /// <summary>
        /// Adds a newline only between messages, so the log never starts with a blank line, then
        /// scrolls to the end.
        /// </summary>
        private void Append_Message( string message )
        {
            if ( !string.IsNullOrEmpty( Text_Messages.Text ) )
            {
                message = Environment.NewLine + message;
            }

            Text_Messages.Text = Text_Messages.Text + message;
            UIUtils.Scroll_To_End( Text_Messages, Button_Close );
        }

        private void Button_Select_File_Click( object sender, RoutedEventArgs e )
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "";
            dialog.Filter = "";
            // A null dialog result counts as cancel, which leaves the current selection untouched.
            if ( dialog.ShowDialog2( null ).GetValueOrDefault( false ) )
            {
                selected_Pathname = TextBox_File.Text = dialog.FileName;
                Update_Run_Button();
            }
        }

        private void Button_Close_Click( object sender, RoutedEventArgs e )
        {
            Close();
        }

        private void Button_OK_Click( object sender, RoutedEventArgs e )
        {
            Close();
        }

        /// <summary>
        /// Copies the result markup; the button is shown only after a failure.
        /// </summary>
        private void Button_Copy_Msg_Click( object sender, RoutedEventArgs e )
        {
            UIUtils.Copy_Text_To_Clipboard( Document_Result.Markup );
        }

        private async void Si538xFirmwareDownloadWindow_Loaded( object sender, RoutedEventArgs e )
        {
            // The check keeps this handler from acting on a window built with manual options.
            if ( Opts_Auto != null )
            {
                Show_Page( DownloadPage.Progress, false, true );
                await Run_Download_Async();
            }
        }

        /// <summary>
        /// Detaches the element from Grid_Main, since a WPF element can have only one parent, so
        /// that Page_Transition can host it later.
        /// </summary>
        private void Register_Page( DownloadPage page, FrameworkElement element )
        {
            element.Visibility = Visibility.Visible;
            Grid_Main.Children.Remove( element );
            pages[page] = element;
        }

        private void Show_Page( DownloadPage page, bool animate, bool do_Events )
        {
            // Chooses GrowAndFade when animate is set and a plain Fade otherwise.
            PageTransitionType transition = animate ? PageTransitionType.GrowAndFade : PageTransitionType.Fade;
            Page_Transition.ShowPage( pages[page], false, transition, null );
            // Callers pass true from the constructor, where the UI would otherwise not render
            // before the call returns.
            if ( do_Events )
            {
                UIUtils.Do_Events();
            }
        }

        /// <summary>
        /// Runs Do_Download off the UI thread. The code after each await resumes on the calling UI
        /// context, so it can update controls directly.
        /// </summary>
        private async Task Run_Download_Async()
        {
            is_Busy = true;
            try
            {
                await TaskUtils.Run( Do_Download );
                Result.State = DownloadState.Completed;
                Show_Result( DynamicFlowDocument.ContentMode.Text, true, "" + Environment.NewLine + post_Download_Scan_Info );
                // The callback gets the same Result instance on both success and failure.
                opts.Download_Complete_Callback?.Invoke( Result );
            }
            catch ( Exception ex )
            {
                Result.State = DownloadState.Error;
                Result.Exception = ex;
                Show_Result( DynamicFlowDocument.ContentMode.Text, false, "" + MiscUtils.Exception_To_String( ex ) );
                opts.Download_Complete_Callback?.Invoke( Result );
            }

            // Reached after either branch; it lets the window close again and makes the message
            // log focusable for selecting text.
            is_Busy = false;
            Button_Close.IsEnabled = true;
            Text_Messages.Focusable = true;
        }

        /// <summary>
        /// Pairs the picture and system sound with the outcome, and offers the copy button only on
        /// failure.
        /// </summary>
        private void Show_Result( DynamicFlowDocument.ContentMode mode, bool success, string markup )
        {
            Image_Result.Picture = success ? DialogPictureID.Complete : DialogPictureID.Critical;
            Document_Result.Mode = mode;
            Document_Result.Markup = markup;
            Grid_Result_Page.Visibility = Visibility.Visible;
            Button_Copy_Msg.SetVisible( !success );
            Show_Page( DownloadPage.Result, true, false );
            if ( success )
            {
                SystemSounds.Exclamation.Play();
                return;
            }

            SystemSounds.Hand.Play();
        }

        private void Update_Run_Button()
        {
            Button_Run.IsEnabled = !string.IsNullOrEmpty( selected_Pathname );
        }

        private void Hide_Progress_Bar()
        {
            Progress_Bar.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Runs on a task thread, so it reads only options and selected_Pathname, never controls.
        /// Manual mode downloads from the chosen file using the preferred type; automatic mode
        /// passes in-memory data.
        /// </summary>
        private void Do_Download()
        {
            Si538xFirmwareDownloader.Options options;
            if ( Opts_Manual != null )
            {
                options = new Si538xFirmwareDownloader.Options()
                {
                    File_Type = Opts_Manual.Prefs.Firmware_Type,
                    FP_Prefs = Opts_Manual.FP_Prefs,
                    Pathname = selected_Pathname,
                    USB = Opts_Manual.API.USB
                };
            }
            else
            {
                options = new Si538xFirmwareDownloader.Options()
                {
                    File_Type = Opts_Auto.Boot_Record_Data != null ? FirmwareExportType.Firmware_And_Boot_Record : FirmwareExportType.Firmware,
                    FP_Prefs = Opts_Auto.FP_Prefs,
                    Firmware_Data = Opts_Auto.Firmware_Data,
                    Boot_Record_Data = Opts_Auto.Boot_Record_Data,
                    Has_Fixed_Bootloader_I2C_Address = Opts_Auto.Has_Fixed_Bootloader_I2C_Address,
                    USB = Opts_Auto.API.USB
                };
            }

            downloader.Download( options );
        }

        /// <summary>
        /// Outcome handed to the completion callback and left on the public Result field.
        /// </summary>
        public class DownloadResult
        {
            public string Filename;
            public Exception Exception;
            public DownloadState State;
        }

        /// <summary>
        /// Settings shared by both modes; API.USB and FP_Prefs are passed to the downloader.
        /// </summary>
        public abstract class BaseOpts
        {
            public IDUTEVBDeviceAPI API;
            public Action<DownloadResult> Download_Complete_Callback;
            public FieldProgrammerInterfacePrefs FP_Prefs;
            public Si538xFirmwareSpecification Expected_Version;
        }

        public class ManualDownloadOpts : BaseOpts
        {
            public Si538xFirmwareDownloadPrefs Prefs;
        }

        public class AutomaticDownloadOpts : BaseOpts
        {
            public FirmwareData Firmware_Data;
            public byte[] Boot_Record_Data;
            /// <summary>
            /// Defaults to true unless the caller clears it.
            /// </summary>
            public bool Has_Fixed_Bootloader_I2C_Address = true;
        }

        public enum DownloadState
        {
            /// <summary>
            /// Default value, so a new DownloadResult starts as Cancelled even before
            /// Initialize_Common sets it explicitly.
            /// </summary>
            Cancelled = 0,
            Completed = 1,
            Error = 2,
        }

        private enum DownloadPage
        {
            Select_File = 0,
            Progress = 1,
            Result = 2,
        }
    }
}
