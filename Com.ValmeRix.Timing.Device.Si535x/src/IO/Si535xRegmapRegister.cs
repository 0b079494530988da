/*
 * Si535x register type that adds nothing to RegmapRegister and serves as the concrete type
 * argument.
 */
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using NativeInterop;

namespace Com.ValmeRix.Timing.Device.Si535x.IO
{
	public class Si535xRegmapRegister : RegmapRegister
	{
	}
}
