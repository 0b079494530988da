using System;
using System.Text;

namespace Com.ValmeRix.Timing.Core.Misc
{
    public static class Utils
    {
        /// <summary>
        /// The messages of an exception and of each inner exception, one a line.
        /// </summary>
        public static string Get_Inner_Exceptions_Messages(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (sb.Length > 0)
                    sb.AppendLine();
                sb.Append(e.Message);
            }
            return sb.ToString();
        }
    }
}
