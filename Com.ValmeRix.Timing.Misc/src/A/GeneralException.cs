/*
 * An exception type that has only a parameterless constructor and adds no data.
 */
using System;

namespace A {
	public class GeneralException : Exception {
		public GeneralException() {
		}
	}
}
