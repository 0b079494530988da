using System;

namespace Com.ValmeRix.Timing.ProgOsc.MCUInterface
{
	/// <summary>
	/// Communication error of the programmable-oscillator interface: the same exception as the
	/// legacy MCU interface's, under this namespace.
	/// </summary>
	public class CommunicationException : Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface.CommunicationException
	{
		public CommunicationException() { }
		public CommunicationException(int status) : base(status) { }
		public CommunicationException(string message) : base(message) { }
		public CommunicationException(int status, string message) : base(status, message) { }
	}
}
