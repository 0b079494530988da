using System;
using System.ComponentModel;
using NativeInterop;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	/// <summary>
	/// This is a flags set, so functions can be combined; None (0) means no pin function.
	/// </summary>
	[Serializable,Flags]
	public enum PinControlledFunction
	{
		None = 0,
		[Description("Output Enable 0")]
		Output_Enable_0 = 0x01,
		[Description("Output Enable 1")]
		Output_Enable_1 = 0x02,
		[Description("Output Enable 2")]
		Output_Enable_2 = 0x04,
		[Description("Enable Spread Spectrum")]
		Enable_Spread_Spectrum = 0x0800,
		[Description("Frequency Select 0")]
		Frequency_Select_0 = 0x1000,
		[Description("Frequency Select 1")]
		Frequency_Select_1 = 0x2000,
		/// <summary>
		/// Description text supplies the display name for each member.
		/// </summary>
		[Description("LOL")]
		LOL = 0x010000,
		[Description("Power Down")]
		PDN = 0x020000,
		// Members that callers name, with values of their own.
		PIN_CONTROL_0 = 0x040000,
		PIN_CONTROL_1 = 0x080000,
		OE = 0x100000,
		OEn = 0x200000,
		SEL = 0x400000,
		Input_GPO_Readable = 0x800000,
		Input_PDN = 0x1000000,
		// The Si535x clock output control's frequency-switch functions, values of their own.
		Frequency_Switch = 0x2000000,
		Frequency_Switch_Input_Divider = 0x4000000
	}
}
