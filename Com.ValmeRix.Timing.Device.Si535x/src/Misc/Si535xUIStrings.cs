/*
 * Holds user-interface text for Si535x output modes and part descriptions, plus a mapping from
 * each pin-controlled function to a display name. The string fields have no initializer here, so
 * they read as null until assigned elsewhere.
 */
using NativeInterop;
using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	public static class Si535xUIStrings
	{
		public static String Output_Mode_Label_Unused;
		public static String Output_Mode_Label_Enabled;
		public static String Output_MOde_Label_Pin_Controlled;

		public static String Output_Mode_Explain_Unused;
		public static String Output_Mode_Explain_Enabled;
		public static String Output_Mode_Explain_Pin_Controlled;

		/// <summary>
		/// Checks the eight named functions one by one and returns the first match.
		/// PinControlledFunction.None, which Si535xGlobals.Pin_Functions lists first, and any other
		/// value fall through to "Unknown".
		/// </summary>
		public static String Get_Pin_Function_Name (PinControlledFunction item)
		{
			if (item == PinControlledFunction.Output_Enable_0)                      return "Output enable 0 (active high)";
			if (item == PinControlledFunction.Output_Enable_1)                      return "Output enable 1 (active high)";
			if (item == PinControlledFunction.Output_Enable_2)                      return "Output enable 2 (active high)";
			if (item == PinControlledFunction.Enable_Spread_Spectrum)               return "Enable spread spectrum modulation (active high)";
			if (item == PinControlledFunction.Frequency_Select_0)                   return "Frequency increment step select bit 0";
			if (item == PinControlledFunction.Frequency_Select_1)                   return "Frequency increment step select bit 1";
			if (item == PinControlledFunction.LOL)                                  return "Loss of lock";
			if (item == PinControlledFunction.PDN)                                  return "Power down chip";

			return "Unknown";
		}

		public static String Part_Description_Si5350A;
		public static String Part_Description_Si5350B;
		public static String Part_Description_Si5350C;

		public static String Part_Description_Si5351A;
		public static String Part_Description_Si5351B;
		public static String Part_Description_Si5351C;
	}
}
