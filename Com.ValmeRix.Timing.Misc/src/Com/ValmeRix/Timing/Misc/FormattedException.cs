using System;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// An exception whose message is built from a format string and arguments; the warning kind
    /// reports a problem that the caller may pass over.
    /// </summary>
    [Serializable]
    public class FormattedException : Exception
    {
        public FormattedException(string message) : base(message) { }
        public FormattedException(string format, params object[] args) : base(string.Format(format, args)) { }
        public FormattedException(Exception innerException, string message) : base(message, innerException) { }
        public FormattedException(Exception innerException, string format, params object[] args) : base(string.Format(format, args), innerException) { }
    }

    /// <summary>The Si5332 offline DUT's error for a request it cannot carry out.</summary>
    public class TimingUtilsException : FormattedException
    {
        public TimingUtilsException(string format, params object[] args) : base(format, args) { }
    }

    [Serializable]
    public class FormattedWarningException : FormattedException
    {
        public FormattedWarningException(string message) : base(message) { }
        public FormattedWarningException(string format, params object[] args) : base(format, args) { }
        public FormattedWarningException(Exception innerException, string message) : base(innerException, message) { }
        public FormattedWarningException(Exception innerException, string format, params object[] args) : base(innerException, format, args) { }
    }
}
