// Stand-in for the maker's licence (DRM) service that the EVB GUI asks before it offers licensed
// features. No licence can be had here: every feature is refused, and the licence never changes.
using System;

namespace ValmeRix.Timing.Core
{
	public enum DRMFeature
	{
		CBSettingsEditor,
	}

	public static class DRMService
	{
		public class ChangedEventArgs : EventArgs
		{
		}

		/// <summary>
		/// Raised when the licences change; never, here.
		/// </summary>
		public static event EventHandler<ChangedEventArgs> Changed
		{
			add { }
			remove { }
		}

		public static bool Authorised(DRMFeature feature)
		{
			return false;
		}
	}
}

namespace ValmeRix.Timing.Core.OS
{
	// Imported by the EVB GUI next to the licence service; nothing of it is called.
}
