using System;
using Com.ValmeRix.Timing.Logging;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
    /// <summary>The app's pages' helpers: a web address opened in the browser (UIUtils.Launch_URL).</summary>
    public static class AppUtils
    {
        public static void OpenUrl(string url)
        {
            UIUtils.Launch_URL(url);
        }
    }

    /// <summary>The app's pages' log line, written to the app's log (SimpleFileLog).</summary>
    public static class TimingAppUtils
    {
        public static void Log(string message)
        {
            SimpleFileLog.Write(LogLevel.Info, message);
        }
    }

    /// <summary>An exception told to the user, after the page's message (MessageWindow).</summary>
    public static class ExceptionAlertExtensions
    {
        public static void DoAlert(this Exception ex, string message)
        {
            MessageWindow.Do_Show_Ex_Messages_Dialog(message, ex, "", "Error");
        }
    }
}
