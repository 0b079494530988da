using System;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>An exception that wraps another one with a note on what was being done.</summary>
    [Serializable]
    public class AnnotatedException : FormattedException
    {
        public AnnotatedException(Exception innerException, string format, params object[] args) : base(innerException, format, args) { }
        public AnnotatedException(string format, params object[] args) : base(format, args) { }
    }

    /// <summary>A fault in the program itself (a case the code is missing), not in its input.</summary>
    [Serializable]
    public class BugException : FormattedException
    {
        public BugException(string format, params object[] args) : base(format, args) { }
    }

    /// <summary>Reports a fault in the program itself.</summary>
    public static class Bug
    {
        /// <summary>Throws a BugException with the message.</summary>
        public static void Fail(string format, params object[] args)
        {
            throw new BugException(format, args);
        }
    }

    /// <summary>A state that the program's own logic should never reach.</summary>
    [Serializable]
    public class InternalErrorException : FormattedException
    {
        public InternalErrorException(string format, params object[] args) : base(format, args) { }
    }

    /// <summary>An argument out of range, with its message and the value that was refused.</summary>
    [Serializable]
    public class ArgumentOOR1R1Exception : ArgumentOutOfRangeException
    {
        public ArgumentOOR1R1Exception(string message, object actual_value) : base(null, actual_value, message) { }
    }

    /// <summary>An export that cannot be done (a missing folder, a part that does not support it).</summary>
    [Serializable]
    public class ExportException : FormattedException
    {
        public ExportException(string format, params object[] args) : base(format, args) { }
    }
}
