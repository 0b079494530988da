/*
 * Exception types that accept a format string with arguments, passed through TextFunctions.Format,
 * as well as a plain message and an optional inner exception.
 */
using System;

namespace A {
	public class FormattedArgumentException : ArgumentException {
		public FormattedArgumentException(string message) : base(message) {
		}

		public FormattedArgumentException(string format, params object[] args) : base(TextFunctions.Format(format, args)) {
		}

		public FormattedArgumentException(string message, Exception innerException) : base(message, innerException) {
		}

		/// <summary>
		/// Same as the message-and-inner overload with the parameters reversed.
		/// </summary>
		public FormattedArgumentException(Exception innerException, string message) : base(message, innerException) {
		}

		public FormattedArgumentException(Exception innerException, string format, params object[] args) : base(TextFunctions.Format(format, args), innerException) {
		}
	}
}
