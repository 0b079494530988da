using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	/// <summary>
	/// Values are implicit, so None = 0 is the default.
	/// </summary>
	[Serializable]
	public enum SpreadSpectrumMode
	{
		None,
		Center,
		Down,
		// The name the register writes test for: the same value as None.
		Disabled = None,
		// The names the spread-spectrum combo offers (its captions: down spread, center spread).
		SPREAD_SPECTRUM_DIWIDE = Down,
		SPREAD_SPECTRUM_CENTERSPREAD = Center,
		// The spread-spectrum panel's names.
		OFF = None,
		CentreSpread = Center,
		DownSpread = Down
	}
}
