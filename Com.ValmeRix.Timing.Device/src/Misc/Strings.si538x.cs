namespace Com.ValmeRix.Timing.Device.Misc
{
	/// <summary>
	/// The Si538x planner's messages in the device library's string resources, which the first
	/// commit does not hold: every entry reads as empty.
	/// </summary>
	internal static partial class Strings
	{
		internal static string Frequency_Plan_Pretty_String_Line { get { return string.Empty; } }
		internal static string Freq_Planner_PLL_User_Name { get { return string.Empty; } }
		internal static string Freq_Planner_Calling_Solver_For_PLL { get { return string.Empty; } }
		internal static string Freq_Planner_Calling_Solver_For_PLLAC { get { return string.Empty; } }
		internal static string Freq_Planner_Err_PLLAC_and_B_Fpfd_Invalid { get { return string.Empty; } }
		internal static string Freq_Planner_Error_No_Inputs_Assigned_To_PLLB { get { return string.Empty; } }
		internal static string Freq_Planner_Error_All_Outputs_Assigned_To_PLLA { get { return string.Empty; } }
	}
}
