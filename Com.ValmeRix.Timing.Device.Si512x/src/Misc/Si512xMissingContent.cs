namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
	/// <summary>
	/// The design checks' messages for missing or conflicting entries. The resources aren't
	/// shipped: this is their blank placeholder, every entry empty.
	/// </summary>
	public static class Si512xMissingContent
	{
		public static string This_Configuration_Contains_No_Input_Config_Records { get { return string.Empty; } }
		public static string VDDO_is_Greater_Than_VDD { get { return string.Empty; } }
	}

	/// <summary>
	/// The Si512x design's error messages. The resources aren't shipped: this is their blank
	/// placeholder, every entry empty.
	/// </summary>
	public static class R
	{
		public static string Si512x_Invalid_Part_ID { get { return string.Empty; } }

		/// <summary>The spread-spectrum modulation types' names.</summary>
		public static class Strings
		{
			public static string Down_Spread { get { return string.Empty; } }
			public static string Center_Spread { get { return string.Empty; } }
			public static string Power_spectrum_Modulation { get { return string.Empty; } }
			public static string Triangular_Type { get { return string.Empty; } }
		}
	}
}

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
	/// <summary>
	/// The Si512x plan's error messages. The resources aren't shipped: this is their blank
	/// placeholder, every entry empty.
	/// </summary>
	public static class ErrorString
	{
		public static string CannotWriteANullFreqPlan { get { return string.Empty; } }
		public static string CannotSerializeANullFreqPlan { get { return string.Empty; } }
		public static string CannotSerializeMissingInput { get { return string.Empty; } }
	}

	/// <summary>
	/// Names the Si512x design shares.
	/// </summary>
	public static class StringsCommon
	{
		/// <summary>The crystal input: the one the plan's crystal recommendation writes ("Q-MAIN").</summary>
		public static string Crystal_Input_Name { get { return "Q-MAIN"; } }
	}
}
