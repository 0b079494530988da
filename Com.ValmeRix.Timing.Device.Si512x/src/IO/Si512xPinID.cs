using System;

namespace Com.ValmeRix.Timing.Device.Si512x.IO
{
	/// <summary>
	/// The device pins that the CEVB reaches: the IO pins of Si512xIOPinList and the supplies.
	/// </summary>
	[Serializable]
	public enum Si512xPinID
	{
		CKIN1,
		CKOUT1,
		RESULT,
		VDD,
		VDDO
	}
}
