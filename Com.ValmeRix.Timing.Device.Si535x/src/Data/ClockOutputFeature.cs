using NativeInterop;
using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
	/// <summary>
	/// This is a flags set with one bit per feature, so features combine, e.g. Invert | PLLA =
	/// 0x09.
	/// </summary>
	[Serializable,Flags,DesignMarker]
	public enum ClockOutputFeature
	{
		None			=	0x00,
		Invert			=	0x01,
		SpreadSpectrum	=	0x02,
		VCXO			=	0x04,
		PLLA			=	0x08,
		PLLB			=	0x10,
		// Members that callers name (the same value where only the spelling differs).
		Enabled			=	0x20,
		Spread_Spectrum_Input	=	0x40,
		Bypass			=	0x80,
		FOD				=	0x100,
		OUTPUT_DIVIDER	=	0x200,
		OUTNBias		=	0x400,
		ENABLED			=	Enabled
	}

	/// <summary>
	/// Sets or clears output features (the output bias control's call).
	/// </summary>
	public static class ClockOutputFeatureExtensions
	{
		public static ClockOutputFeature Set(this ClockOutputFeature features, ClockOutputFeature flag, bool on)
		{
			return on ? features | flag : features & ~flag;
		}
	}
}
