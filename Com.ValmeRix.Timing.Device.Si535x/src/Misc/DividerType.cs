/*
 * Divider kinds, each stored in one byte as the ASCII code of its letter.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	[Serializable]
	public enum DividerType : byte
	{
		Input				=	(byte)'P',
		Feedback			=	(byte)'M',
		OutputFractional	=	(byte)'N',
		OutputInteger		=	(byte)'R'
	}
}
