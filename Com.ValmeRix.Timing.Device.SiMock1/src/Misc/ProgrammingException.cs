using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock1.Misc
{
    /// <summary>
    /// An error in the order the code was called in (SiMock1EasyDUT: a divider set before the
    /// design was planned, a die revision with no support): a formatted message.
    /// </summary>
    public class ProgrammingException : FormattedException
    {
        public ProgrammingException(string format, params object[] args) : base(format, args) { }
    }
}
