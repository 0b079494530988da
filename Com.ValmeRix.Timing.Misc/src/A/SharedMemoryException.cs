/*
 * The base message is fixed, and the caller's formatted text is kept separately in Details.
 */
using System;

namespace A {
	public class SharedMemoryException : Exception {
		public readonly string Details;

		public SharedMemoryException(string format, params object[] args) : base(LN.H(35166)) {
			this.Details = TextFunctions.Format(format, args);
		}
	}
}
