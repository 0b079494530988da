namespace Com.ValmeRix.Timing.Device.Si538x.WPF {
	/// <summary>
	/// The family's caption table, as the wizard pages name it. Its texts are not carried with the code,
	/// so each stands blank, as in Strings.DCO.cs.
	/// </summary>
	internal static partial class Strings {
		internal static readonly string Pll_Assignment_Error_Prefix = "";
		internal static readonly string Pll_Assignment_Error_Suffix = "";
		internal static readonly string Pll_Assignment_Error_Title = "";
		internal static readonly string Pll_Name_Separator = "";
		internal static readonly string Si5388_Watched_Property = "";
	}
}
