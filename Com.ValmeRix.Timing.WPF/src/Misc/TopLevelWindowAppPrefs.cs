/*
 * Serializable, versioned preferences for top-level windows that add nothing to WindowAppPrefs.
 */
using System;

namespace Com.ValmeRix.Timing.WPF.Misc
{
	
	[Serializable]
	[Versioned]
	public class TopLevelWindowAppPrefs : WindowAppPrefs
	{
	}
}
