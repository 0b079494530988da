using System;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Read user chosen file result progenitor
    /// </summary>
    public abstract class OpenFileResult
    {
        /// <summary>
        /// Result of the open file dialog
        /// </summary>
        public OpenFileResultID Result ;

        /// <summary>
        /// Filename, if it was chosen by the user
        /// </summary>
        public string Filename ;

        /// <summary>
        /// Possible exception encountered
        /// </summary>
        public Exception Exception ;
    }
}
