using System;
using Com.ValmeRix.Timing.Misc;

namespace BSL.Exceptions
{
    /// <summary>An exception whose message is built from a format string and arguments.</summary>
    [Serializable]
    public class Formatter_Exception : FormattedException
    {
        public Formatter_Exception(string format, params object[] args) : base(format, args) { }
    }
}
