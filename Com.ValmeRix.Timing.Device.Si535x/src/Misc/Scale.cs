/*
 * SI prefixes valued by their power-of-ten exponent, so Kilo = 3 means 10^3.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	[Serializable]
	public enum Scale
	{
		Tera	=	12,
		Giga	=	9,
		Mega	=	6,
		Kilo	=	3,
		None	=	0,
		Milli	=	-3,
		Micro	=	-6,
		Nano	=	-9,
		Pico	=	-12,
		Femto	=	-15
	}
}
