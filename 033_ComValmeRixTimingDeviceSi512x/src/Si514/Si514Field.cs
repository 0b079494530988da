using System;

namespace Com.ValmeRix.Timing.Device.Si514
{
	/// <summary>
	/// The Si514 settings, under the names the oscillator code (Si514Settings.Si514SettingType)
	/// gives them: the loop settings LP1 and LP2, the feedback divider M, HS_DIV, LS_DIV, the loop
	/// load and the calibration (FCAL).
	/// </summary>
	[Serializable]
	public enum Si514Field
	{
		R1_18bits,
		R3_18bits,
		X32_40bits,
		XA21_3bits,
		XA24_5bits,
		X55_1bit,
		X57_1bit
	}
}

namespace Com.ValmeRix.Timing.Device.Si514.Misc
{
	[Serializable]
	public enum Si514RegmapRevision
	{
		A
	}

	[Serializable]
	public enum Si514DieRevision
	{
		A
	}
}
