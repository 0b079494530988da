using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Where the views report an exception they recover from: it goes to the log with its context.
    /// </summary>
    public static class UnhandledExceptionService
    {
        public static void Report(Exception ex, string context)
        {
            Log.Error(ex, context);
        }
    }

    /// <summary>
    /// The application's diagnostics mode (stack traces in fatal-error dialogs). Nothing in the code
    /// turns it on: it is off unless the application sets it.
    /// </summary>
    public static class Miscellaneous
    {
        public static bool Is_Diagnostics_Mode_Active { get; set; }
    }

    /// <summary>The API bootstrap's type test.</summary>
    public static class TypeUtils
    {
        public static bool Is_Of_Type(Type type, Type of_type)
        {
            return of_type.IsAssignableFrom(type);
        }
    }
}
