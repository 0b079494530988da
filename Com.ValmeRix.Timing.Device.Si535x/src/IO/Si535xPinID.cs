/*
 * Identifies each device pin; members take implicit values from zero in declaration order.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si535x.IO
{
	[Serializable]
	public enum Si535xPinID
	{
		XA,
		XB,
		VC,
		CLK0,
		CLK1,
		CLK2,
		CLK3,
		CLK4,
		CLK5,
		CLK6,
		CLK7,
		P0,
		P1,
		P2,
		P3,
		VDD,
		VDDOA,
		VDDOB,
		VDDOC,
		VDDOD
	}
}
