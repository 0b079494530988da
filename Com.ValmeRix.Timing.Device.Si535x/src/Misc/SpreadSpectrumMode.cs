/*
 * Spread spectrum modes; None is 0, the default of an unset field.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	[Serializable]
	public enum SpreadSpectrumMode
	{
		None,
		Center,
		Down
	}
}
