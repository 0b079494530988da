namespace Com.ValmeRix.Timing.Device.Si535x.WPF.Controls
{
	/// <summary>
	/// Names of the design settings that the output feature editor (ClockOutputEditControl)
	/// watches: a change of one of them can change which output features are offered. (The
	/// register fields of the same name are the global enum Si535xField.)
	/// </summary>
	internal static class Si535xField
	{
		public const string Intrinsic_Nominal_Frequency_Key = "Intrinsic_Nominal_Frequency";
		public const string In_0_Signal_Format_Key = "In_0_Signal_Format";
		public const string In_1_Signal_Format_Key = "In_1_Signal_Format";
		public const string In_2_Signal_Format_Key = "In_2_Signal_Format";
		public const string In_3_Signal_Format_Key = "In_3_Signal_Format";
	}
}
