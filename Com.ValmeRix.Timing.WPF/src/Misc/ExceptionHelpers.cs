using System;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>Reporting of exceptions that a view catches but cannot handle.</summary>
    public static class ExceptionHelpers
    {
        /// <summary>Shows the exception's messages under the header, as the message window does.</summary>
        public static void Unhandled(Exception ex, string header)
        {
            MessageWindow.Do_Show_Ex_Messages_Dialog(ex, header);
        }
    }
}
