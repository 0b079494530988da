/*
 * Builds and validates the list of input clock configurations for an Si535x design. Default
 * creates an input when the base list asks for one. Check adds input-specific rules on top of the
 * base list's checks. Write hands the programming target to each input in list order.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Core.Utility;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using static Com.ValmeRix.Timing.Device.Data.DesignCheckCategory;
using static Com.ValmeRix.Timing.Device.Data.PlanCalc;
using static Com.ValmeRix.Timing.Device.Misc.PartID;
using static Com.ValmeRix.Timing.Device.Misc.TimingDeviceGlobals;
using static Com.ValmeRix.Timing.Device.Si535x.Misc.InputClockType;
using NativeInterop;
namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
	/// <summary>
	/// Represents the collection of configurations for the clock inputs for a Design based on the Si535x Family.
	/// </summary>
	[Serializable]
	[DesignMarker]
	public class Si535xClockInputConfigList : DesignClockInputConfigList<Si535xClockInputConfig, Si535xDesign>
	{
		/// <summary>
		/// Base default constructor needed for serialization.  
		/// </summary>
		public Si535xClockInputConfigList() { }

		/// <summary>
		/// Consructor
		/// </summary>
		public Si535xClockInputConfigList( Si535xDesign design ) : base( design ) { }

		/// <summary>
		/// Create defaults.
		/// </summary>
		protected override Si535xClockInputConfig Default( int index, string name )
		{
			// Inputs start as a selectable CLKIN; only the input named as the system-clock default
			// is changed below.
			InputClockType type = InputClockType.CLKIN;
			ClockConfigMode mode = ClockConfigMode.Selectable;
			// The system-clock input becomes a crystal. It is fixed on every part except Si5344A
			// and Si5347A, where it stays selectable.
			if( name == Device_Code_Name_Map.Default_Input_Name_System_Clock ) { type = Crystal; if( Design.Part_ID != Si5344A && Design.Part_ID != Si5347A ) mode = ClockConfigMode.Fixed; }
			return new Si535xClockInputConfig( Design, type ) { Mode = mode };
		}

		/// <summary>
		/// Check
		/// </summary>
		public override DesignCheckResult Check( bool ignore_incomplete_data_entry )
		{
			DesignCheckResult r = base.Check( ignore_incomplete_data_entry );
			// With no enabled inputs, the result is an error if any outputs are used and a warning
			// otherwise. Both are skipped when incomplete data entry is being ignored.
			if( Num_Enabled == 0 && !ignore_incomplete_data_entry ) {
				if( Design.Meta.Num_Outputs_Used > 0 ) {
					r.Add_Error( Frequency_Plan, No_Inputs_Has_Outputs_Error );
				}
				else {
					DesignCheckCategory c = Design.Part.Supports_In_System_Programming ? Warning : Warning;
					r.Add( c, Frequency_Plan, No_Inputs_Warning );
				}
			}

			// When no part grade is fixed, the fixed-mode inputs are gathered and the spread
			// spectrum and NoneFeature sources are removed. Remove does nothing for a source that
			// is not in the list. If anything is left, only the first remaining input is named in
			// the warning. For example, fixed inputs A and B with A as the spread source leave B,
			// which is reported.
			if( Design.Part_Grade_Fixed == null && !ignore_incomplete_data_entry ) {
				var c_enabled = Items.Where( e => e.Mode == ClockConfigMode.Fixed ).ToList();
				bool is_spread_source = c_enabled.Remove( Design.Config.Spread_Spectrum_Source );
				bool is_none_clk_fed = c_enabled.Remove( Design.Config.None_Feature_Source );
				if( c_enabled.Count > 0 ) {
					r.Add_Warning( Design_Data, Design.Meta.Input_Name( c_enabled[0] ) + " Can only be configured for this Target device if it's being used as the Spread Source or NoneFeature Source." );
				}
			}
			return r;
		}

		/// <summary>
		/// Write
		/// </summary>
		public void Write( Si535xEasyDUT edut )
		{
			Items.ForEach( i => i.Write( edut ) );
		}
	}
}
