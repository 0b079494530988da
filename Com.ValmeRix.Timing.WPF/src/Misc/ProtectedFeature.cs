namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>
	/// The protected features that TimingAPI.Is_Protected_Feature_Enabled is asked about (the Si538x
	/// identifier registers' view). Each is a factory feature.
	/// </summary>
	public enum ProtectedFeature
	{
		Identifier_Registers,
	}
}
