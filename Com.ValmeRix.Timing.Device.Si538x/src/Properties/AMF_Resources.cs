namespace Com.ValmeRix.Timing.Device.Si538x.Properties
{
	/// <summary>
	/// Captions of the Si538x editors (their string table is not in the sources; the texts read as
	/// their names).
	/// </summary>
	public static class AMF_Resources
	{
		public static class Common
		{
			public static class PhaseShifting__EnhancedMode
			{
				public static string Dynamic_AdvanceOnly => "Dynamic, advance only";
				public static string Dynamic_DelayOnly => "Dynamic, delay only";
				public static string Dynamic_BiDirectional => "Dynamic, bi-directional";
				public static string DevelopmentModeOnly => "Development mode only";
			}

			public static class Form
			{
				public static string ChooseFirmwareRelease => "Choose firmware release";
			}
		}

		public static class Si538xFirmwareRevisionComboEditControl
		{
			/// <summary>The property the firmware release combo edits: the embedded release it lists.</summary>
			public static string FWRev => nameof(Data.Si538xFirmwareMCUConfig.Firmware_Embedded_Release);
		}
	}
}
