/*
 * Each property below is a static read-only Si533x planner message that returns string.Empty. Any
 * text built from one of these messages, whether by concatenation or by using it as a format
 * string, therefore adds no characters and shows none of its arguments.
 */
namespace Com.ValmeRix.Timing.Device.Misc
{
	/// <summary>
	/// The Si533x planner's messages in the device library's string resources, which the first
	/// commit does not hold: every entry reads as empty.
	/// </summary>
	internal static partial class Strings
	{
		/// <summary>
		/// The getters allocate nothing; every call returns the same shared empty string, so any
		/// two of these messages always compare equal.
		/// </summary>
		internal static string FreqPlanErrorSettingOutput { get { return string.Empty; } }
		internal static string FreqPlanFvcoOutOfRange { get { return string.Empty; } }
		internal static string FreqPlanM0OutOfRange { get { return string.Empty; } }
		internal static string FreqPlanMDesiredLessThanM { get { return string.Empty; } }
		internal static string FreqPlanNODividersError { get { return string.Empty; } }
		internal static string FreqPlanNOutOfRange { get { return string.Empty; } }
		internal static string FreqPlanNoLowestJitterFrequency { get { return string.Empty; } }
		internal static string FreqPlanPIsIncorrect { get { return string.Empty; } }
		internal static string FreqPlanPNull { get { return string.Empty; } }
		internal static string FreqPlanPOutOfRange { get { return string.Empty; } }
		internal static string FreqPlanRNull { get { return string.Empty; } }
		internal static string FreqPlanROutOfRange { get { return string.Empty; } }
		internal static string FreqPlanSi533xConfigOutputRequiresMultipleFrequencies { get { return string.Empty; } }
		internal static string FreqPlanSi533xFpfdMSelected { get { return string.Empty; } }
		internal static string FreqPlanSi533xInputs { get { return string.Empty; } }
		internal static string FreqPlanSi533xPFreqArg { get { return string.Empty; } }
	}
}
