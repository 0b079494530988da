/*
 * Dialog that runs the device tester on a worker task once the window loads, then swaps the
 * progress view for a result view. Progress, message and value events come from the analyzer and
 * are marshalled to the UI thread. A three-state field decides closing. While running, closing
 * asks for confirmation, signals cancellation and is blocked. While cancelling, it is blocked.
 * Once done, it is allowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Threading.Tasks;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using static Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xDUTAnalyzer;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows.Internal
{
    public partial class Si538xDUTTesterStatusWindow : Window
    {
        private enum TesterState
        {
            Running,
            Cancelling,
            Done
        }


        /// <summary>
        /// This starts as Running, the enum's zero value, so closing before the analyzer starts
        /// still asks for confirmation.
        /// </summary>
        private TesterState State;
        private Options Analyze_Options;
        /// <summary>
        /// This is null until the Loaded handler creates it; the closing handler checks for that
        /// before cancelling.
        /// </summary>
        private CancellationTokenSource? Cancel_Source;

        public Si538xDUTTesterStatusWindow(Options analyze_opts)
        {
            InitializeComponent();

            Analyze_Options = analyze_opts;

            Progress_Grid.Visibility = Visibility.Visible;
            Result_Grid.Visibility = Visibility.Collapsed;
            Icon = SiApp.Engine.Icon;
            this.Loaded += Si538xDUTTesterStatusWindow_Loaded;
            Closing += This_Closing;
        }

        /// <summary>
        /// As an async void handler, exceptions that escape it are not observed by any caller. The
        /// try/catch below turns them into a failure result.
        /// </summary>
        private async void Si538xDUTTesterStatusWindow_Loaded(object sender,RoutedEventArgs e)
        {
        AnalysisResult? result;

          // give the initial test message
            Status_Text.Text = $"Running Tester verification.{Environment.NewLine}Please wait... ";

          // Create the device analyzer
            var analyzer = new Si538xDUTAnalyzer(Analyze_Options);

            analyzer.ProgressBarStart += Analyzer_ProgressBarStart;
            analyzer.ProgressBarValueUpdate += Analyzer_ProgressBarValueUpdate;
            analyzer.ProgressBarMessageUpdate += Analyzer_ProgressBarMessageUpdate;

            Cancel_Source = new CancellationTokenSource();
            
            try
            {
              // run it as a task
                result = await Task.Run(() =>
                            {
                                return analyzer.Run(Cancel_Source);
                            }
                        );

                // A null result is taken to mean the run was cancelled through the token source.
                if (result == null)
                {
                    Show_Result(  DynamicFlowDocument.ContentMode.Text, false, "Cancelled by operator.");
                }
                else
                {
                    var url_launch_ok = UIUtils.Launch_URL(result.Report_HTML_Pathname, "Be sure to save the CSV file for log purposes.");
                    var msg = "";

                    msg += $"Results are shown below and an HTML report has{Environment.NewLine}been generated in the folder{Environment.NewLine}{Environment.NewLine}{result.Directory}{Environment.NewLine}{Environment.NewLine}";
                    msg += $"An HTML report using the default browser is also{Environment.NewLine}automatically launched.  The folder {result.Directory} is copied to{Environment.NewLine}";
                    msg += $"the Clipboard so you can paste it into File Explorer{Environment.NewLine}by using CTRL-V.{Environment.NewLine}{Environment.NewLine}";

                  // compose the results
                    if (result.Pass)
                    {
                        msg = $@"<h2 style=""color: green; text-align: center;"">PASSED </h2>
                                 <p style=""text-align: center;"">{msg}</p>";
                    }
                    else
                    {
                        msg = $@"<h2 style=""color: red; text-align: center;"">FAILED! </h2>
                                 <p style=""text-align: center;"">{msg}</p>";
                    }
                    Show_Result(DynamicFlowDocument.ContentMode.HTML, result.Pass, msg);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the run or the reporting is shown as a failed plain-text
                // result.
                Show_Result( DynamicFlowDocument.ContentMode.Text, false, ex.Full_Message());
            }
            // Show_Result has already set Done; this covers every path after the await.
            State = TesterState.Done;
        }

        private void Analyzer_ProgressBarStart(object sender, ProgressBarStartEventArgs e)
        {
            // The sync dispatch makes the analyzer thread wait until the bar is reset. As a
            // result, a later value update cannot apply before the new range.
            UIUtils.Run_On_UI_Thread_Sync(() =>
            {
                Progress_Bar.Minimum = e.Minimum;
                Progress_Bar.Maximum = e.Maximum;
                Progress_Bar.Value = e.Minimum;
                Progress_Bar.Visibility = Visibility.Visible;
            });
        }
        private void Analyzer_ProgressBarMessageUpdate(object sender, ProgressBarMessageEventArgs e)
        {
            UIUtils.Run_On_UI_Thread_Sync(() =>
            {
                Status_Text.Text = e.Message;
            });
        }
        private void Analyzer_ProgressBarValueUpdate(object sender, ProgressBarValueEventArgs e)
        {
            UIUtils.Run_On_UI_Thread_Sync(() =>
            {
                Progress_Bar.Value = e.Value;
            });
        }
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
        }
        private void Button_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Button_Copy_Msg_Click(object sender, RoutedEventArgs e)
        {
            // This copies the markup as shown. After an analyzer result it is the HTML text,
            // otherwise plain text.
            UIUtils.Copy_Text_To_Clipboard(Result_Document.Markup!);
        }       
        private void This_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            switch(State)
            {
                default:
                    return;
                
                case TesterState.Running:
                    // Only OK moves to Cancelling and fires the token. Either answer keeps the
                    // window open, which now closes only after the run finishes and State becomes
                    // Done.
                    var r = MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OKCancel, DialogPictureID.Critical,
                                      $"{Environment.NewLine}This operation will cancel the current testing process.{Environment.NewLine}Are you sure you want to do this?", "Cancel Tester Operation", "");
                    if (r == MessageWindow.ResultID.OK)
                    {
                        State = TesterState.Cancelling;
                        Status_Text.Text = $"Cancelling Operation...{Environment.NewLine}Standby";

                        // The Cancel button is disabled so cancellation cannot be requested twice.
                        Cancel_Button.IsEnabled = false;

                        if (Cancel_Source != null)
                            Cancel_Source.Cancel();
                    }
                    e.Cancel = true;
                    return;
                
                case TesterState.Cancelling:
                    e.Cancel = true;
                    return;

                case TesterState.Done:
                    return;
            }

        }

        /// <summary>
        /// This switches to the result view, marks the run Done so the window can close, and plays
        /// an exclamation sound for a pass or a hand sound for a failure.
        /// </summary>
        private void Show_Result(  DynamicFlowDocument.ContentMode mode, bool pass, string markup)
        {
            Result_Image.Picture = pass ? DialogPictureID.Complete : DialogPictureID.Critical;
            Result_Document.Mode = mode;
            Result_Document.Markup = markup;
            Progress_Grid.Visibility = Visibility.Collapsed;
            Result_Grid.Visibility = Visibility.Visible;
            State = TesterState.Done;
            if (pass)   System.Media.SystemSounds.Exclamation.Play();
            else    System.Media.SystemSounds.Hand.Play();
        }
    }
}
