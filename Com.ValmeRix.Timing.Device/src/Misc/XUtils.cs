using System;
using System.Text;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// Small helpers of the device files' readers: enum parsing by name (any letter case) and the
    /// text of an exception with its inner exceptions.
    /// </summary>
    public static class XUtils
    {
        public static T Parse_Enum<T>(string text) where T : struct
        {
            return (T)Enum.Parse(typeof(T), text.Trim(), true);
        }

        public static string Exception_Text(Exception ex)
        {
            var sb = new StringBuilder();
            for (var e = ex; e != null; e = e.InnerException)
            {
                if (sb.Length > 0) sb.Append(" -> ");
                sb.Append(e.Message);
            }
            return sb.ToString();
        }
    }
}
