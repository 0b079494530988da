using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Misc
{
	public static class StringCollectionExtensions
	{
		/// <summary>True when there are no items, or, with ignore_blank, when every item is blank.</summary>
		public static bool IsEmpty(this IEnumerable<string> items, bool ignore_blank)
		{
			return ignore_blank ? items.All(string.IsNullOrWhiteSpace) : !items.Any();
		}
	}

	/// <summary>The features that design code asks FeatureGate about.</summary>
	public enum FeatureID
	{
		Internal_Settings,
	}

	/// <summary>
	/// Whether a feature is open. The feature locker (A.FeatureLocker) lists no flag for these
	/// features, so no build unlocks them: every gate stays closed.
	/// </summary>
	public static class FeatureGate
	{
		public static bool Is_Enabled(FeatureID feature)
		{
			return false;
		}
	}
}
