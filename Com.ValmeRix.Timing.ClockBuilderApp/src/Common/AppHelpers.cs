using System;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Logging;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// The app's log (AppLog, SimpleFileLog) under the debug windows' name: Log writes a line, Error
    /// an exception's messages after the text.
    /// </summary>
    public static class App_Logger
    {
        public static void Log(string format, params object[] args)
        {
            AppLog.Write(format, args);
        }

        public static void Error(Exception ex, string format, params object[] args)
        {
            string text = args == null || args.Length == 0 ? format : string.Format(format, args);
            SimpleFileLog.Write(LogLevel.Error, text + ": " + ex.As_One_Line_String());
        }
    }

    /// <summary>
    /// The dashboard's checks of states that should not happen: Assert logs the state as an error,
    /// Catch an exception that the caller carries on after.
    /// </summary>
    public static class Debugger
    {
        public static void Assert(string format, params object[] args)
        {
            SimpleFileLog.Write(LogLevel.Error, "Assert: " + (args == null || args.Length == 0 ? format : string.Format(format, args)));
        }

        public static void Catch(Exception ex, string text)
        {
            App_Logger.Error(ex, "{0}", text);
        }
    }

    /// <summary>The app's diagnostics mode (Miscellaneous.Is_Diagnostics_Mode_Active) under the dashboard's name.</summary>
    public static class DiagnosticMode
    {
        public static bool Is_Active
        {
            get { return Com.ValmeRix.Timing.WPF.Misc.Miscellaneous.Is_Diagnostics_Mode_Active; }
        }
    }

    /// <summary>Work the dashboard hands to a pool thread, so the UI thread goes on.</summary>
    public static class ThreadUtils
    {
        public static Task Run_In_Background(Action action)
        {
            return Task.Run(action);
        }
    }

    /// <summary>
    /// The dashboard's help links: the support address the about window opens; the title of the
    /// error shown when it cannot be opened is not stated (blank: the dialog's own title).
    /// </summary>
    public static class Constants
    {
        public const string SUPPORT_HOME_URL = "http://www.clockvendor.example/support";
        public const string SBC_SUPPORT_ITEM_ID = "";
    }

    /// <summary>Texts of the app's pages and windows, as their names state them.</summary>
    internal static class Strings
    {
        /// <summary>The head's tag naming the page's character set, for the HTML pages the app shows.</summary>
        public const string HTML_METATAG_WITHCHARSET = "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">";
        public const string File_Name_Untitled_sln = "Untitled.sln";
    }

    /// <summary>
    /// The environment's reports for the internal tools: the report-rendering passwords are not
    /// stated in the code, so the report is blank.
    /// </summary>
    public static class EnvUtils
    {
        public static string Get_DB_Report_Rendering_Passwords_HTML()
        {
            return "";
        }
    }
}
