namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface
{
    using System;

    /// <summary>
    /// Provides the base implementation of an exception class that can be logged to the status log file.
    /// </summary>
    public class LoggableException : Exception
    {
        #region Public Instance Constructors
        public LoggableException ()
        {
        }

        public LoggableException (String message)
            : base (message)
        {
        }
        #endregion

        #region Public Instance Methods
        public void Log ()
        {
            // This goes to the same status log as LogStatus. The exception is not thrown here, so
            // callers log and then throw it themselves.
            StatusLogFile.WriteLine ((Exception) this);
        }
        #endregion
    }
}
