namespace A
{
	using System;
	using Com.ValmeRix.Timing.WPF.Misc;

	/// <summary>
	/// The windowed apps' engine (base of SiAppEngineWithPrefsAndOpts) as their wizards and tool windows read it:
	/// the program's version, the model named in the tool windows' titles and the support address.
	/// The field programmer windows name it Common1Engine.
	/// </summary>
	public class WindowedAppEngine : DeviceAppEngine
	{
		/// <summary>The model the tool windows name in their titles: the program's product name.</summary>
		public virtual String Model_Number { get { return Product_Name; } }
	}
}
