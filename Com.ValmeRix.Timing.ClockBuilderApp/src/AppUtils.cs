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

    /// <summary>
    /// A window's title from its label (the EVB window's board label): the label, then the
    /// application's name, as message windows name the application in theirs.
    /// </summary>
    public static class WindowTitleExtensions
    {
        public static string To_Window_Title(this string label)
        {
            return label + " - " + SiApp.Engine.Title_Text;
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

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
    /// <summary>The design status bar's localized texts (plan error dialog, widget errors): not stated in the code, so blank.</summary>
    internal static class LocRM
    {
        internal static string GetString(string key) { return ""; }
    }

    /// <summary>The design status bar's localized texts of its checks: not stated in the code, so blank.</summary>
    internal static class LocDP
    {
        internal static string GetString(string key) { return ""; }
    }

    /// <summary>The design status bar's log (the app's log, SimpleFileLog).</summary>
    internal static class Logs
    {
        internal static class Log
        {
            internal static void Error(string message) { SimpleFileLog.Write(LogLevel.Error, message); }
        }
    }
}
