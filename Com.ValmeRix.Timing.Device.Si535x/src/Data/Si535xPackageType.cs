using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
	/// <summary>
	/// Values are implicit from 0, so QFN_20 is the default.
	/// </summary>
	[Serializable]
	public enum Si535xPackageType
	{
		QFN_20,
		QFN_16,
		MSOP_10,
		// Members that callers name, with values of their own.
		QFN_24,
		DNE,
		QFN_32,
		QFN_44,
		QFN,
		Package40QFN,
		Package50QFN,
		Package64QFP,
		Package7mm,
		Package9mm,
		Package10mm,
		_20_QFN,
		_28_QFN,
		// The output pin map view's package kinds, values of their own.
		Rev_G,
		Standard
	}
}
