using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Exceptions
{
    /// <summary>The tone score's error when an output has no N divider (Si538xFreqPlanner.ToneScore).</summary>
    [Serializable]
    internal class AGLException : FormattedException
    {
        public AGLException(string format, params object[] args) : base(format, args) { }
    }
}
