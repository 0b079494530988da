using System;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Ends a command-line program with its message: thrown in place of Die so that a caller can
    /// handle the error.
    /// </summary>
    [Serializable]
    public class Die_Exception : Exception
    {
        public Die_Exception(string message) : base(message) { }
        public Die_Exception(string format, params object[] args) : base(string.Format(format, args)) { }
    }
}
