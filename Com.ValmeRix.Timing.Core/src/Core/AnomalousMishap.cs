using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Core
{
    /// <summary>A state the program's own logic should never reach (the Si538x plan's tone score lookup).</summary>
    [Serializable]
    internal class AnomalousMishap : InternalErrorException
    {
        public AnomalousMishap(string format, params object[] args) : base(format, args) { }
    }

    /// <summary>Reports a caught exception: the library has no window of its own, so it goes to the log.</summary>
    internal static class ExceptionHelper
    {
        public static void Show(Exception ex, string message)
        {
            Log.Error(ex, "{0}", message);
        }
    }
}
