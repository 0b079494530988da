/*
 * Exception signalling the device was detached, carrying a fixed message.
 */
namespace Com.ValmeRix.Timing.Device.IO
{
	using System;

	public class DeviceDetachedException : Exception
	{
		public DeviceDetachedException() : base(@"Device detached, quitting...") { }
	}
}
