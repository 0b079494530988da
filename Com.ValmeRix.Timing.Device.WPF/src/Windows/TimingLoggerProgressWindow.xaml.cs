/*
 * Shows the progress of TimingLogger work by mirroring its four static progress events into a
 * progress bar and the second header label. Handlers are attached on Loaded and detached on
 * Unloaded, so the window reacts only while it is loaded. Every handler queues its update
 * asynchronously on the UI thread, which leaves the raising thread unblocked. Start sets the
 * range, MessageUpdate sets only the text, and Update and End set both the value and the text.
 */
using System.Windows;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.Device.Logging;

using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Windows
{
  public partial class TimingLoggerProgressWindow : Window
  {
    #region Properties
    /// <summary>
    /// Only callers set Header1; incoming progress messages also overwrite Header2's label.
    /// </summary>
    public string Header1 { get { return (string)header1.Content; } set { header1.Content = value; } }
    public string Header2 { get { return (string)header2.Content; } set { header2.Content = value; } }
    #endregion

    #region Construtor(s) / Destructor
    public TimingLoggerProgressWindow()
    {
      InitializeComponent();

      Loaded += Window_Loaded;
      Unloaded += Window_Unloaded;

      Icon = SiApp.Engine.Icon;

      // Both labels start empty until a caller or a progress event fills them.
      Header1 = Header2 = "";
    }
    #endregion

    #region Helper Methods
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      TimingLogger.ProgressBarStart += TimingLogger_ProgressBarStart;
      TimingLogger.ProgressBarMessageUpdate += TimingLogger_ProgressBarMessageUpdate;
      TimingLogger.ProgressBarUpdate += TimingLogger_ProgressBarUpdate;
      TimingLogger.ProgressBarEnd += TimingLogger_ProgressBarEnd;
    }
    private void Window_Unloaded(object sender, RoutedEventArgs e)
    {
      TimingLogger.ProgressBarStart -= TimingLogger_ProgressBarStart;
      TimingLogger.ProgressBarMessageUpdate -= TimingLogger_ProgressBarMessageUpdate;
      TimingLogger.ProgressBarUpdate -= TimingLogger_ProgressBarUpdate;
      TimingLogger.ProgressBarEnd -= TimingLogger_ProgressBarEnd;
    }
    #endregion


    #region Events
    private void TimingLogger_ProgressBarStart(object sender, TimingLogger.ProgressBarStartEventArgs e)
    {
      UIUtils.Run_On_UI_Thread_Async(delegate
      {
        progressBar.Minimum = e.Minimum;
        progressBar.Maximum = e.Maximum;
        // Resetting to Minimum matters when a run is restarted: after one run ends at 100, a new
        // start with range 0–50 begins at 0 instead of being clamped to 50.
        progressBar.Value = e.Minimum;
      });
    }
    private void TimingLogger_ProgressBarMessageUpdate(object sender, TimingLogger.ProgressBarMessageUpdateEventArgs e)
    {
      UIUtils.Run_On_UI_Thread_Async(delegate
      {
        header2.Content = e.Message;
      });
    }
    private void TimingLogger_ProgressBarUpdate(object sender, TimingLogger.ProgressBarUpdateEventArgs e)
    {
      UIUtils.Run_On_UI_Thread_Async(delegate
      {
        progressBar.Value = e.Value;
        header2.Content = e.Message;
      });
    }
    private void TimingLogger_ProgressBarEnd(object sender, TimingLogger.ProgressBarEndEventArgs e)
    {
      UIUtils.Run_On_UI_Thread_Async(delegate
      {
        progressBar.Value = e.Value;
        header2.Content = e.Message;
      });
    }
    #endregion
  }
}
