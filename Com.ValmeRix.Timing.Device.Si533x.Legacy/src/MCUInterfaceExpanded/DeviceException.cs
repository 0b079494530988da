using System;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.MCUInterfaceExpanded
{
    /// <summary>
    /// LoggableException extends the Exception based object to
    /// allow logging internally.
    /// </summary>
    public class LoggableException : Exception
    {
        /// <summary>
		/// The Default constructor.
		/// </summary>
		public LoggableException()
		{
		}


		/// <summary>
		/// Constructor for a LoggableException with a String message.
		/// </summary>
		/// <param name="message">String to hold a message for the Exception.</param>
		public LoggableException(String message)
			: base( message )
		{
		}

		/// <summary>
		/// Logs the exception using the StatusLogFile.
		/// </summary>
		public void Log()
		{
			// The whole exception is written, so the log entry holds the type and message; a stack
			// trace is only present if the exception has been thrown.
			StatusLogFile.WriteLine( this );
		}
    }
    /// <summary>
    /// Custom Exception to indicate communication errors
    /// </summary>
    public class CommunicationException : LoggableException
    {
        /// <summary>
        /// Stays 0 unless a status code is given to the constructor; the message-only constructor
        /// leaves it at 0.
        /// </summary>
        private int _status;

        /// <summary>
        /// The Default constructor
        /// </summary>
        public CommunicationException()
        {
            _status = 0;
        }
        /// <summary>
        /// The Default constructor with initialization of its status code
        /// </summary>
        public CommunicationException( int status )
        {
            _status = status;
        }

        /// <summary>
        /// Constructor for a CommunicationException with a String message.
        /// </summary>
        /// <param name="message">String to hold a message for the Exception.</param>
        public CommunicationException( String message ) : base( message ) { }
        /// <summary>
        /// Constructor for a CommunicationException with a status code and a String message.
        /// </summary>
        /// <param name="status">The communication status code.</param>
        /// <param name="message">String to hold a message for the Exception.</param>
        public CommunicationException( int status, String message )
            : base( message )
        {
            _status = status;
        }

        /// <summary>
        /// get the current communication status
        /// </summary>
        public int Status
        {
            get {
                return _status;
            }
        }
    }
    ///<summary>
    ///Exception raised by the device under test operations.
    ///</summary>
    public class DUTException : LoggableException
    {
        /// <summary>
        /// The Default constructor.
        /// </summary>
        public DUTException()
        {
        }


        /// <summary>
        /// Constructor for a DUTException with a String message.
        /// </summary>
        /// <param name="message">String to hold a message for the Exception.</param>
        public DUTException( String message )
            : base( message )
        {
        }
    }

}
