using System;

namespace A
{
	/// <summary>
	/// A condition the code takes for granted did not hold; the message names what was found.
	/// </summary>
	public class AssertException : Exception
	{
		public AssertException(string message, object found)
			: base(message + " " + found)
		{
		}
	}
}
