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
