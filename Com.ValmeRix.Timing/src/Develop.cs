using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Com.ValmeRix.Timing
{
    /// <summary>The developers' checks and traces that the wizards call: an exception caught is logged as an error.</summary>
    public static class Develop
    {
        /// <summary>Logs the message and the exception (A.EPK, the program's log).</summary>
        public static void DEBUG_Exception_Occurred(Exception ex, string message)
        {
            A.EPK.DZ(ex, "{0}", message);
        }

        /// <summary>In a debug build, stops when the value is not its type's default (not yet set).</summary>
        public static void DEBUG_Assert_Default<T>(T value)
        {
            Debug.Assert(EqualityComparer<T>.Default.Equals(value, default(T)), "Value already set: " + value);
        }
    }

    /// <summary>Exceptions as the wizards' error pages show them.</summary>
    public static class ExceptionUtils
    {
        /// <summary>The messages of the exception and its inner ones, as an HTML body (encoded, a line each).</summary>
        public static string Get_Descriptive_Html(Exception ex)
        {
            return A.XKL.YZ(A.GeneralUtils.GetExceptionMessages(ex));
        }

        /// <summary>The messages of the exception and its inner ones, as plain text (an error's tooltip).</summary>
        public static string Get_Messages(Exception ex)
        {
            return A.GeneralUtils.GetExceptionMessages(ex);
        }
    }
}
