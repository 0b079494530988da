/*
 * Declares the DCO views' share of the partial static class Strings, a flat set of text fields
 * that views read by name. Each field is static readonly rather than const. That means it is set
 * once when Strings is first used, it is shared by every reader, and it is fetched at run time
 * instead of being copied into callers, so a new value reaches callers without rebuilding them.
 * Because the class is partial, these fields join those declared in its other parts under the same
 * class name. A field name declared twice across those parts stops the build.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF {
	/// <summary>
	/// The family's caption table, as the DCO views name it. Its texts are not carried with the code,
	/// so each stands blank (a link or a placeholder id with no text matches nothing).
	/// </summary>
	internal static partial class Strings {
		internal static readonly string A_FM1_FM2_Field_MD = "";
		internal static readonly string A_FM_Field_MD = "";
		internal static readonly string Array_With_Preceiding_A = "";
		internal static readonly string Bih_Shanyrak = "";
		internal static readonly string Cant_Analyze_Bad_Plan = "";
		internal static readonly string DCO_Decrement_MD = "";
		internal static readonly string DCO_Decrement_Multiple_Inputs_MD = "";
		internal static readonly string DCO_Enable_MD = "";
		internal static readonly string DCO_Enable_Multiple_Inputs_MD = "";
		internal static readonly string DCO_Increment_MD = "";
		internal static readonly string DCO_Increment_Multiple_Inputs_MD = "";
		internal static readonly string DCO_Save_Restore_MD = "";
		internal static readonly string DCO_Save_Restore_Multiple_Inputs_MD = "";
		internal static readonly string DCO_divider_Array_We = "";
		internal static readonly string DSPLLB_DCO_MB_Mode_Associated_PLLs = "";
		internal static readonly string DSPLLB_DCO_MB_Mode_Associated_PLLs_Suffix = "";
		internal static readonly string Feedback_Button_Tooltip_For_DCODiv = "";
		internal static readonly string Feedback_Button_Tooltip_For_DCODiv_Suffix = "";
		internal static readonly string Get_DCO_MISSING = "";
		internal static readonly string Link_DCO_Decrement = "";
		internal static readonly string Link_DCO_Enable = "";
		internal static readonly string Link_DCO_Increment = "";
		internal static readonly string Link_FM = "";
		internal static readonly string Link_Other_Notes = "";
		internal static readonly string Link_Save_Restore = "";
		internal static readonly string No_PLL_or_DCO_available_n = "";
		internal static readonly string Not_Available = "";
		internal static readonly string Other_Devices_Except_Si5388_DCODiv = "";
		internal static readonly string PPS_General_Purpose_DCO_Label = "";
		internal static readonly string Sticky_Clock_input_MD = "";
		internal static readonly string Sticky_MD = "";
		internal static readonly string Sticky_PLL_MD = "";
		internal static readonly string When_There_Are_Multiple_PLLs_DCODiv = "";
		internal static readonly string _1_PPS_General_Purpose_DCO_Enable_Instructions_Popup = "";
	}
}
