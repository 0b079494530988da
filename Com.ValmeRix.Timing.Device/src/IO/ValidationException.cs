using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// A device write whose read-back differs from what was written (the Si535x design's full
    /// read-back check); the message is built from a format string and arguments.
    /// </summary>
    [Serializable]
    public class ValidationException : FormattedException
    {
        public ValidationException(string format, params object[] args) : base(format, args) { }
    }
}
