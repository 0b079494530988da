using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Core
{
    /// <summary>An exception whose message is built from a format string and arguments.</summary>
    [Serializable]
    public class EzException : FormattedException
    {
        public EzException(string format, params object[] args) : base(format, args) { }
    }
}
