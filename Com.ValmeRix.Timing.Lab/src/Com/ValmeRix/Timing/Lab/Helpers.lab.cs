using System;
using System.Diagnostics;

namespace Com.ValmeRix.Timing.Lab
{
    /// <summary>
    /// Text helpers of the Lab log.
    /// </summary>
    public static class TextUtils
    {
        /// <summary>
        /// The formatted text; a malformed format or mismatched arguments give the format followed
        /// by the arguments instead of an exception.
        /// </summary>
        public static string SafeFormat(string format, params object[] args)
        {
            if (args == null || args.Length == 0) return format;
            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                return format + " " + string.Join(", ", args);
            }
        }
    }

    /// <summary>
    /// Time helpers of the Lab log.
    /// </summary>
    public static class TimeUtils
    {
        /// <summary>Seconds since this process started.</summary>
        public static double GetTimeInfo()
        {
            return (DateTime.Now - Process.GetCurrentProcess().StartTime).TotalSeconds;
        }
    }
}
