/*
 * Declares a callback that reports project status as a format string followed by its arguments.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    public delegate void WriteProjectStatusDelegate(string msg_fmt, params object[] msg_args);
}
