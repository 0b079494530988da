/*
 * Si535x register map setting, a RegmapSetting bound to Si535x registers, with no members of its
 * own.
 */
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using NativeInterop;

namespace Com.ValmeRix.Timing.Device.Si535x.IO
{
	public class Si535xRegmapSetting : RegmapSetting<Si535xRegmapRegister>
	{
	}
}
