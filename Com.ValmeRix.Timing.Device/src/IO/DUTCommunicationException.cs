/*
 * An ApplicationException subtype that adds no members of its own. Its five constructors pass a
 * message, a format string with arguments, or an inner exception in either order straight to the
 * matching base constructors.
 */
using System;

namespace Com.ValmeRix.Timing.Device.IO
{
	public class DUTCommunicationException : ApplicationException
	{
		public DUTCommunicationException( string msg ) : base( msg )
		{
		}

        public DUTCommunicationException( string format, params object[] args ) : base( format, args )
        {
        }

        public DUTCommunicationException( string msg, Exception inner_exception ) : base( msg, inner_exception )
		{
		}

        public DUTCommunicationException( Exception inner_exception, string msg ) : base( inner_exception, msg )
        {
        }

        public DUTCommunicationException( Exception inner_exception, string format, params object[] args ) : base( inner_exception, format, args )
        {
        }
    }
}
