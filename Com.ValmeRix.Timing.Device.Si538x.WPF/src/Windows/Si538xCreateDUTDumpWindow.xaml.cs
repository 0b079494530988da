/*
 * Reads a dump from a connected device, shows its progress, and can offer to save the result to a
 * file. One constructor first shows a panel where the non-volatile read mode is picked and then
 * builds the read options when Create is clicked; the other takes ready options and starts the
 * read once the window has loaded. doCreateDump subscribes to the static TimingLogger progress
 * events, builds the dump on a worker thread under a cancellation token, unsubscribes, optionally
 * prompts for a file, and then closes the window itself. The clean flag marks whether a read is
 * running, and Window_Closing uses it to turn a close request into a cancel.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.HID;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.UI;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WpfPageTransitions;
using XTask = System.Threading.Tasks.Task;
using EventLog = Com.ValmeRix.Timing.Misc.Log;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
    /// <summary>
    /// Interaction logic for Si538xCreateDUTDumpWindow.xaml
    /// </summary>
    public partial class Si538xCreateDUTDumpWindow : Window
    {
        /// <summary>
        /// Stays null when the read was canceled or failed.
        /// </summary>
        private Si538xDUTDump dump;
        private string filename;
        private IDUTEVBDeviceAPI api = null;
        private Si538xCreateDUTDumpPrefs prefs = null;
        private Si538xDUTDump.OnlineCreateOptions opts = null;
        private bool promptToSave;

        /// <summary>
        /// A new source is made for each read; the cancel-read button signals it.
        /// </summary>
        CancellationTokenSource cancelSource;

        enum PanelType { CHOOSE_READ_MODE, READ_IN_PROGRESS };

        Dictionary<PanelType, FrameworkElement> panelMap = new Dictionary<PanelType, FrameworkElement>();

        /// <summary>
        /// True while no read is running; Window_Closing only allows the close when it is true.
        /// </summary>
        private bool clean = true;

        /// <summary>
        /// Set by TimingLogger_ProgressBarStart and used to scale each progress value into a step.
        /// </summary>
        double maximum;

        /// <summary>
        /// Starts at -1 so the first update with a non-negative value always gives a different step
        /// and is shown.
        /// </summary>
        double lastStep = -1;

        public Si538xCreateDUTDumpWindow( IDUTEVBDeviceAPI api, Si538xCreateDUTDumpPrefs prefs, bool prompt_to_save )
        {
            InitializeComponent();

            if ( api == null || prefs == null )
                throw new ArgumentNullException();

            this.api = api;
            this.prefs = prefs;
            promptToSave = prompt_to_save;

            // All three buttons are bound to the same prefs key, each with its own mode;
            // Button_Create_Click later reads prefs.NVM_Mode.
            rbdbtn_NVM_Mode_Bam.Bind( prefs, Si538xCreateDUTDumpPrefs.NVM_Mode_Key, Si538xDUTDump.NonVolatileReadMode.BANK );
            rbdbtn_NVM_Mode_Linear.Bind( prefs, Si538xCreateDUTDumpPrefs.NVM_Mode_Key, Si538xDUTDump.NonVolatileReadMode.FIXED );
            rbdbtn_NVM_Mode_Test_Area.Bind( prefs, Si538xCreateDUTDumpPrefs.NVM_Mode_Key, Si538xDUTDump.NonVolatileReadMode.TEST_AREA );

            init();

            showPanel( PanelType.CHOOSE_READ_MODE, false, true );
        }

        /// <summary>
        /// Direct mode: the read options are given, so the read panel is shown at once and the
        /// read starts once the window has loaded.
        /// </summary>
        public Si538xCreateDUTDumpWindow( Si538xDUTDump.OnlineCreateOptions opts, bool prompt_to_save )
        {
            InitializeComponent();

            if ( opts == null )
                throw new ArgumentNullException();

            this.opts = opts;
            promptToSave = prompt_to_save;

            init();

            showPanel( PanelType.READ_IN_PROGRESS, false, true );

            // The read starts only after the window is shown; clean is cleared first so a close
            // request during the read becomes a cancel.
            Loaded += async ( s, e ) =>
            {
                clean = false;
                await doCreateDump();
            };
        }

        public Si538xDUTDump Dump
        {
            get { return dump; }
            private set { dump = value; }
        }

        public string Filename
        {
            get { return filename; }
            private set { filename = value; }
        }

        private void init()
        {
            Closing += Window_Closing;
            Icon = SiApp.Engine.Icon;

            // Each panel is taken out of grid_Content and kept in panelMap, so showPanel can hand
            // it to pageTransition.
            addPanel( PanelType.CHOOSE_READ_MODE, panel_Choose_Read_Mode );
            addPanel( PanelType.READ_IN_PROGRESS, panel_Read_In_Progress );
        }

        private void Window_Closing( object sender, CancelEventArgs e )
        {
            // While a read runs, the close is refused and turned into a click on the cancel-read
            // button; doCreateDump closes the window once the read ends.
            if ( !clean )
            {
                e.Cancel = true;
                button_Cancel_Read.PerformClick();
            }
        }

        private void TimingLogger_ProgressBarStart( object sender, TimingLogger.ProgressBarStartEventArgs e )
        {
            // The progress events are static and shared, so events for other USB connections are
            // ignored; opts is always set before these handlers are subscribed.
            if ( !ReferenceEquals( e.USB, opts.API.USB ) )
                return;

            maximum = e.Maximum;

            UIUtils.Run_On_UI_Thread_Sync(
                    () =>
                     {
                         progressBarEdit.Minimum = e.Minimum;
                         progressBarEdit.Maximum = e.Maximum;
                     }
            );
        }

        private void TimingLogger_ProgressBarMessageUpdate( object sender, TimingLogger.ProgressBarMessageUpdateEventArgs e )
        {
            if ( !ReferenceEquals( e.USB, opts.API.USB ) )
                return;

            UIUtils.Run_On_UI_Thread_Sync(
                      () => textblock_label.Text = Regex.Replace( e.Message, "_(?<x>.)", o => o.Result( "${x}" ).ToUpper() )
            );
        }

        private void TimingLogger_ProgressBarValueUpdate( object sender, TimingLogger.ProgressBarValueUpdateEventArgs e )
        {
            if ( !ReferenceEquals( e.USB, opts.API.USB ) )
                return;

            // Only update the display in steps of 0.5% of the maximum
            int step = (int)Math.Floor( 200d * e.Value / maximum );
            if ( step != lastStep )
            {
                lastStep = step;
                // The call is synchronous, so the worker thread waits until the UI has taken the
                // value.
                UIUtils.Run_On_UI_Thread_Sync(
                    () => progressBarEdit.Value = e.Value
                );
            }
        }

        private async void Button_Create_Click( object sender, RoutedEventArgs e )
        {
            // Volatile and ZalvoLix registers are always included; only the non-volatile mode
            // comes from the prefs.
            opts = new Si538xDUTDump.OnlineCreateOptions()
            {
                API = api,
                Include_ZalvoLix_Registers = true,
                Volatile_Mode = Si538xDUTDump.VolatileReadMode.Include,
                Non_Volatile_Mode = prefs.NVM_Mode
            };

            showPanel( PanelType.READ_IN_PROGRESS, true, false );

            clean = false;
            await doCreateDump();
        }

        private void Button_Cancel_Create_Click( object sender, RoutedEventArgs e )
        {
            // No read is running yet, so clean is set and Window_Closing lets the window close.
            clean = true;
            Close();
        }

        private void Button_Cancel_Read_Click( object sender, RoutedEventArgs e )
        {
            textblock_label.Text = "[ -- Aborting... -- ]";
            // Disabled so the cancel is sent once; cancelSource is still null if no read has
            // started.
            button_Cancel_Read.IsEnabled = false;
            if ( cancelSource != null )
                cancelSource.Cancel();
        }

        private void addPanel( PanelType panel, FrameworkElement element )
        {
            element.Visibility = Visibility.Visible;
            grid_Content.Children.Remove( element );
            panelMap[panel] = element;
        }

        private void showPanel( PanelType panel, bool animate, bool update_display )
        {
            PageTransitionType transition = ( animate ) ? PageTransitionType.FadeIn : PageTransitionType.None;

            pageTransition.ShowPage( panelMap[panel], false, transition );

            // Pumps the UI so the new panel is drawn before later work takes the thread.
            if ( update_display )
                UIUtils.Do_Events();
        }

        private async Task doCreateDump()
        {
            try
            {
                TimingLogger.ProgressBarStart += TimingLogger_ProgressBarStart;
                TimingLogger.ProgressBarMessageUpdate += TimingLogger_ProgressBarMessageUpdate;
                TimingLogger.ProgressBarValueUpdate += TimingLogger_ProgressBarValueUpdate;

                cancelSource = new CancellationTokenSource();

                textblock_label.Text = "";

                // The dump is built on the thread pool; Dump is set only if the constructor
                // returns, and a canceled token ends it with OperationCanceledException.
                await XTask.Run( () => Dump = new Si538xDUTDump( opts, cancelSource.Token ) );
            }
            catch ( OperationCanceledException )
            {
                EventLog.Trace( "Read canceled." );
            }
            catch ( Exception ex )
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog( "Unable to create dump.", ex );
            }

            // Done after both success and failure, since the static events would otherwise keep
            // calling this window's handlers after it closes.
            TimingLogger.ProgressBarStart -= TimingLogger_ProgressBarStart;
            TimingLogger.ProgressBarMessageUpdate -= TimingLogger_ProgressBarMessageUpdate;
            TimingLogger.ProgressBarValueUpdate -= TimingLogger_ProgressBarValueUpdate;

            if ( Dump != null )
            {
                if ( promptToSave )
                {
                    Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
                    dialog.Filter = $"Dump files|*.{Si538xGlobals.DUT_Dump_File_Extenstion}|All files (*.*)|*.*";
                    dialog.AddExtension = true;
                    dialog.DefaultExt = Si538xGlobals.DUT_Dump_File_Extenstion;
                    // The suggested name is built from the dump's Part_ID.
                    dialog.FileName = $"{Dump.Part_ID.ToString()}.dump";

                    bool? result = dialog.ShowDialog2( this.Owner );
                    // ShowDialog2 gives null or false when the dialog is dismissed; Filename is
                    // set only after a successful save, so it stays null when nothing was written.
                    if ( result.HasValue && result.Value == true )
                        try
                        {
                            Dump.Save( dialog.FileName, true );
                            Filename = dialog.FileName;
                        }
                        catch ( Exception ex )
                        {
                            EventLog.Error( ex, "Unable to save DUT Dump file." );
                            MessageWindow.Do_Show_Ex_Messages_Dialog( $"Unable to save DUT Dump file '{dialog.FileName}'.", ex );
                        }
                }
            }

            // clean is set before Close so Window_Closing does not cancel this close.
            clean = true;
            Close();
        }
    }
}
