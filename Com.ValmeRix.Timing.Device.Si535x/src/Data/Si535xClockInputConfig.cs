using System;
using System.Xml;
using Com.ValmeRix.Timing.Core.Utility;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using static Com.ValmeRix.Timing.Device.Si535x.Misc.InputClockType;
using Com.ValmeRix.Timing.Misc;
using System.Collections.Generic;
using NativeInterop;
using RangeList = A.FrequencyRangeList;

namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
	/// <summary>
	/// Represents an input clock for a Design based on the Si535x Families.
	/// </summary>
	[Serializable]
	[DesignMarker]
	public class Si535xClockInputConfig : DesignClockInputConfig<Si535xDesign>
	{
		/// <summary>
		/// Base default constructor needed for serialization.  
		/// </summary>
		public Si535xClockInputConfig() { }

		/// <summary>
		/// The input type comes from the first character of the XML value, cast to the enum through
		/// its byte value; the delegated constructor then sets index, name and the default load
		/// capacitance.
		/// </summary>
		internal Si535xClockInputConfig( Si535xDesign design, XmlElement xml ) : this( design, Common_Get( xml, "InputClockType", x => X_To_IC( x ) ) )
		{
			Frequency = Common_Get( xml, "Frequency", x => new RationalFraction( x ) );
			// A zero frequency means none was chosen, so the input stays Selectable.
			Mode = Frequency != 0 ? ClockConfigMode.Fixed : ClockConfigMode.Selectable;

			if( Input_Clock_Type == Crystal ) {
				ushort load_cap = Common_Get( xml, "CrystalLoadCapacitance", x => UInt16.Parse( x ) );
				Si535xLoadCapacitance temp;
				// The enum name is built from the integer, so a value of 8 looks for "Load_08pF".
				// A value with no matching member keeps the 8 pF default from the other
				// constructor.
				if( Enum.TryParse( "Load_0" + load_cap + "pF", out temp) ){
					Load_Capacitance = temp;
				}
			}
		}

		internal Si535xClockInputConfig( Si535xDesign design, InputClockType type ) : base( design, InType_Index( type ), InType_Name( type ) )
		{
			Input_Clock_Type = type;
			// Non-crystal inputs have no load capacitance; crystals start at 8 pF.
			Load_Capacitance = Si535xLoadCapacitance.Not_Applicable;
			if( Input_Clock_Type == Crystal ) {
				Load_Capacitance = Si535xLoadCapacitance.Load_08pF;
			}
		}

		/// <summary>
		/// Input clock type key
		/// </summary>
		public static readonly string Input_Clock_Type_Key = "Input_Clock_Type".Un_Z_Ify();

		/// <summary>
		/// Load capacitance key
		/// </summary>
		public static readonly string Load_Capacitance_Key = "Load_Capacitance".Un_Z_Ify();

		/// <summary>
		/// Type of the input clock
		/// </summary>
		public InputClockType Input_Clock_Type { get { return SGT<InputClockType>( Input_Clock_Type_Key ); } set { STT( Input_Clock_Type_Key, value ); } }

		/// <summary>
		/// Crystal load capacitance
		/// </summary>
		public Si535xLoadCapacitance Load_Capacitance { get { return SGT<Si535xLoadCapacitance>( Load_Capacitance_Key ); } set { STT( Load_Capacitance_Key, value ); } }

		/// <summary>
		/// Editable for CLKIN, otherwise always fixed
		/// </summary>
		public override ClockEditMode Edit_Mode { get { return Input_Clock_Type == InputClockType.CLKIN ? ClockEditMode.Editable : ClockEditMode.AlwaysFixed; } }

		/// <summary>
		/// Returns the frequency ranges for the input clock type
		/// </summary>
		/// <returns></returns>
		public override RangeList Frequency_Ranges()
		{
			if( Input_Clock_Type == InputClockType.CLKIN ) return Si535xGlobals.ClockInputRanges;
			if( Input_Clock_Type == Crystal ) return Si535xGlobals.CrystalRanges;
			return base.Frequency_Ranges();
		}

		/// <summary>
		/// Returns the supported fixed frequencies for this clock
		/// </summary>
		public override IEnumerable<RationalFraction> Fixed_Frequencies { get { return new[] { RationalFraction.FromHz( 25e6 ), RationalFraction.FromHz( 27e6 ) }; } }

		/// <summary>
		/// Write stuff
		/// </summary>
		public void Write( Si535xEasyDUT edut )
		{
		}

		private static string InType_Name( InputClockType it )
		{
			// The name is the index as text: "0" for a crystal, "1" for any other type.
			return $"" + InType_Index( it );
		}

		private static int InType_Index( InputClockType it )
		{
			// Crystal always takes slot 0 and every other type takes slot 1, so two non-crystal
			// inputs would share an index.
			return it == Crystal ? 0 : 1;
		}

		private static InputClockType X_To_IC( string s )
		{
			// An empty value throws rather than mapping to a default type.
			if( string.IsNullOrEmpty( s ) ) throw new ArgumentException( "InType null or empty" );
			return (InputClockType)(byte)s[0];
		}
	}
}
