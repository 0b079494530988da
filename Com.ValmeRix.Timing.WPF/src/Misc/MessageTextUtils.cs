using System;
using System.Net;
using System.Text;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>The message window's name for the framework's line-by-line text builder.</summary>
    public class GLStringBuilder : Com.ValmeRix.Timing.Device.Misc.LineStringBuilder { }

    /// <summary>Text of an exception for the message window.</summary>
    public static class BravorioUtils
    {
        /// <summary>The messages of the exception and its inner exceptions, one a line.</summary>
        public static string Exception_Messages(Exception ex)
        {
            var sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
                sb.AppendLine(e.Message);
            return sb.ToString().TrimEnd();
        }

        /// <summary>The stack traces of the exception and its inner exceptions, innermost last.</summary>
        public static string Exception_Stack_Trace(Exception ex)
        {
            var sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
                sb.AppendLine(e.GetType().FullName + ": " + e.Message).AppendLine(e.StackTrace);
            return sb.ToString().TrimEnd();
        }
    }

    public static class ExceptionFormatExtensions
    {
        /// <summary>The exception and its inner exceptions: type, message and stack trace of each.</summary>
        public static string Format_Chain(this Exception ex)
        {
            return BravorioUtils.Exception_Stack_Trace(ex);
        }

        /// <summary>The Si5332 debugging panel's name for Format_Chain.</summary>
        public static string XtoString(this Exception ex) => Format_Chain(ex);

        /// <summary>The Si538x DCO report's name: the messages of the exception and its inner exceptions.</summary>
        public static string Get_Error_Message(this Exception ex) => BravorioUtils.Exception_Messages(ex);
    }

    public static class GUtils
    {
        public static string Encode_Html(string s)
        {
            return WebUtility.HtmlEncode(s);
        }
    }
}
