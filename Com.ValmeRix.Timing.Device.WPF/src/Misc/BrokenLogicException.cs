using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>The wizard's name for a state its own logic should never reach (InternalErrorException).</summary>
    [System.Serializable]
    public class BrokenLogicException : InternalErrorException
    {
        public BrokenLogicException(string format, params object[] args) : base(format, args) { }
    }
}

namespace Com.ValmeRix.Timing.Device.WPF
{
    /// <summary>The register value editor's name for the same error (a case its own logic should never reach).</summary>
    [System.Serializable]
    public class BrokenScienceException : Com.ValmeRix.Timing.Device.WPF.Misc.BrokenLogicException
    {
        public BrokenScienceException(string format, params object[] args) : base(format, args) { }
    }
}
