using System;
using Com.ValmeRix.Timing.Core.Utility;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
	/// <summary>
	/// Configuration for an output clock from a Si535x based design
	/// </summary>
	public class Si535xFSelClockOutputConfig : DesignCrosstalkativeClockOutputConfig<Si535xDesign, ClockOutputFormat, FixedPLLID>
	{
		/// <summary>
		/// Container that controls most details of how the CF clock will work.
		/// </summary>
		[XmlIgnore]
		public Si535xClockOutputConfig Master_Clock;

		/// <summary>
		/// Base default constructor needed for serialization.  
		/// </summary>
		public Si535xFSelClockOutputConfig() { }

		/// <summary>
		/// Both constructors and Post_Deserialize follow the same order: store the master,
		/// subscribe, then refresh, so Mode is correct before any master change arrives.
		/// </summary>
		internal Si535xFSelClockOutputConfig( Si535xClockOutputConfig master_clock, Si535xDesign design, int index, string name ) : base( design, index, name )
		{
			Master_Clock = master_clock;
			Master_Clock.Add_PropertyChanged_Weak_Handler( Master_Clock_On_PropertyChanged_Handler );
			Refresh_Lock();
		}

		/// <summary>
		/// Changes to any master property trigger a refresh, because pin functions or mode may have
		/// changed.
		/// </summary>
		private void Master_Clock_On_PropertyChanged_Handler( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			if( Master_Clock == null ) return;
			Refresh_Lock();
		}

		/// <summary>
		/// Call this method after deserializing
		/// </summary>
		protected internal void Post_Deserialize( Si535xClockOutputConfig master_clock, Si535xDesign design )
		{
			// Master_Clock is ignored by XML serialization, so it must be restored here before
			// Refresh_Lock can read it.
			base.Post_Deserialize( design );
			Master_Clock = master_clock;
			Master_Clock.Add_PropertyChanged_Weak_Handler( Master_Clock_On_PropertyChanged_Handler );
			Refresh_Lock();
		}

		private void Refresh_Lock()
		{
			// Mode is Fixed only when the master is Fixed and either frequency-select pin function
			// is assigned to it; every other case falls through to Selectable.
			if( Master_Clock.Pin_Controlled_Functions.Contains( PinControlledFunction.Frequency_Select_0 ) || Master_Clock.Pin_Controlled_Functions.Contains( PinControlledFunction.Frequency_Select_1 ) ) {
				if(Master_Clock.Mode == ClockConfigMode.Fixed ) {
					Mode = ClockConfigMode.Fixed;
					return;
				}
			}
			Mode = ClockConfigMode.Selectable;
		}

		/// <summary>
		/// Don't check LVCMOS as there aren't valid crosstalk values so it would be erroneous
		/// </summary>
		/// <returns></returns>
		protected override bool Is_LVCMOS_For_Crosstalk_Check()
		{
			return false;
		}
	}
}
