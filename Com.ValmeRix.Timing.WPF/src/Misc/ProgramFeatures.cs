namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>
	/// The program features that ProgramFeatures.Is_Enabled is asked about (the Si538x project write's
	/// firmware-mismatch opt-out). Each is a factory feature.
	/// </summary>
	public enum ProgramFeatureID
	{
		Firmware_Mismatch_Opt_Out,
	}

	/// <summary>Whether a program feature is on: each is a factory feature, unlocked as the protected features are (TimingAPI).</summary>
	public static class ProgramFeatures
	{
		public static bool Is_Enabled(ProgramFeatureID feature)
		{
			return TimingAPI.Is_Unlocked(A.WXK.Unlocked);
		}
	}
}
