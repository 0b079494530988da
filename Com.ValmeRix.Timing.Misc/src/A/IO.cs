using System;

namespace A
{
    /// <summary>
    /// The exception that is thrown when an reading / writing from / to disk is not possible. 
    /// </summary>
    public class IO : Exception
    {
        /// <summary>
        /// Creates an A.IO exception
        /// </summary>
        public IO(string message) : base(message, null) { }
    
        /// <summary>
        /// Creates an A.IO exception
        /// </summary>
        public IO(string format, params object[] args) : base(A.TextFunctions.Format(format, args)) { }
    
        /// <summary>
        /// Creates an A.IO exception
        /// </summary>
        public IO(string message, Exception innerException) : base(message, innerException) { }
    
        /// <summary>
        /// Creates an A.IO exception
        /// </summary>
        public IO(Exception innerException, string message) : base(message, innerException) { }
    
        /// <summary>
        /// Creates an A.IO exception
        /// </summary>
        public IO(Exception innerException, string format, params object[] args) : base(TextFunctions.Format(format, args), innerException) { }
    }
}
