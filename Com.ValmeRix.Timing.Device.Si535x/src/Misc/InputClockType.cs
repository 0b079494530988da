/*
 * Input clock source kinds, each stored in one byte as the ASCII code of a letter.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	[Serializable]
	public enum InputClockType : byte
	{
		CLKIN	=	(byte)'C',
		Crystal =	(byte)'X',
		VCXO	=	(byte)'V'
	}
}
