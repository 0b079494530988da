using System;
using System.Diagnostics;
using System.Text;

namespace Com.ValmeRix.Timing.Core.Misc
{
    public static class Utils
    {
        /// <summary>
        /// True inside the Visual Studio designer (its own process or the XAML designer's), false in a normal run.
        /// </summary>
        public static bool Is_In_Visual_Stuido_IDE
        {
            get
            {
                string name = Process.GetCurrentProcess().ProcessName;
                return name.Equals("devenv", StringComparison.OrdinalIgnoreCase) || name.Equals("XDesProc", StringComparison.OrdinalIgnoreCase);
            }
        }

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
