using System;

namespace Com.ValmeRix.Timing.WPF
{
	/// <summary>
	/// The feature locks (TimingAPI, A.ZRL) under the name the Si55xx EVB views give them: the same checks and
	/// the same change event (ZRL.WZ). Every check stays in force: nothing here unlocks.
	/// </summary>
	public abstract class LockedFeatures : TimingAPI
	{
		/// <summary>Data of the locked features' enable change (ZRL.VBL).</summary>
		public class EnableChangedEventArgs : VBL
		{
		}

		/// <summary>Raised when the unlocked features change (ZRL.WZ).</summary>
		public static event EventHandler<EnableChangedEventArgs> LockedFeatureEnableChanged;

		static LockedFeatures()
		{
			WZ += (sender, e) => LockedFeatureEnableChanged?.Invoke(sender, new EnableChangedEventArgs());
		}
	}
}
