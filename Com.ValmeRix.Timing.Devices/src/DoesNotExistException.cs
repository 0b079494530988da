using System;

namespace Com.ValmeRix.Timing.Devices
{
	/// <summary>
	/// A board part asked for (a supply regulator, a pin) that the board does not have.
	/// </summary>
	public class DoesNotExistException : Exception
	{
		public DoesNotExistException(string format, params object[] args)
			: base(string.Format(format, args))
		{
		}
	}
}
