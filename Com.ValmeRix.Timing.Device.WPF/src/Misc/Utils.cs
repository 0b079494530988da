using System;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.WPF
{
    /// <summary>The regulator row's runner of board reads.</summary>
    internal static class Utils
    {
        /// <summary>
        /// Runs the work on a pool thread; an exception is logged with the description and returned
        /// (null when the work succeeds), not shown.
        /// </summary>
        public static async Task<Exception> TaskWithException(string description, Action action)
        {
            try
            {
                await Task.Run(action);
                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "{0}", description);
                return ex;
            }
        }
    }
}
