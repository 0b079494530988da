using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
	/// <summary>
	/// The output group's mode selector of one output: the Si5332 output config mode control
	/// (A.Si5332ClockOutputConfigModeControl) bound to that output.
	/// </summary>
	internal class Output_Mode_Select_Control : A.Si5332ClockOutputConfigModeControl
	{
		public void Bind_To_Output( Si5332ClockOutputConfig output )
		{
			Bind( output );
		}
	}
}
