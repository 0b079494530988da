/*
 * Defines an exception root derived from ApplicationException and an ArgumentException subtype;
 * every constructor passes its message, inner exception or serialization data straight to the
 * base.
 */
using System;
using System.Runtime.Serialization;

namespace Free.Misc
{
	/// <summary>
	/// Base exception type for those, who want to use own exceptions
	/// </summary>
	public class BaseException : ApplicationException
	{
		public BaseException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Reads the message off the inner exception, so a null inner fails before the base
		/// constructor runs.
		/// </summary>
		public BaseException(Exception inner)
			: base(inner.Message, inner)
		{
		}

		public BaseException(string message, Exception inner)
			: base(message, inner)
		{
		}

		protected BaseException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Inside Free.Misc an unqualified ArgumentException names this type, which does not derive
	/// from System.ArgumentException.
	/// </summary>
	public class ArgumentException : BaseException
	{
		public ArgumentException(string message)
			: base(message)
		{
		}

		public ArgumentException(Exception inner)
			: base(inner.Message, inner)
		{
		}

		public ArgumentException(string message, Exception inner)
			: base(message, inner)
		{
		}

		protected ArgumentException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
