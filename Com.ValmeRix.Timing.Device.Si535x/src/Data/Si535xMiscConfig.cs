using System;
using Com.ValmeRix.Timing.Core.Utility;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using static Com.ValmeRix.Timing.Device.Data.DesignCheckCategory;
using static Com.ValmeRix.Timing.Device.Data.PlanCalc;
using static Com.ValmeRix.Timing.Device.Misc.TimingDeviceGlobals;
using Com.ValmeRix.Timing.Misc;
using System.Xml.Serialization;
using NativeInterop;

namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
	/// <summary>
	/// Miscellaneous configuration for a Design based on Si535x device
	/// </summary>
	[Serializable]
	[DesignMarker]
	public class Si535xMiscConfig : Si535xNotifyPropertyChanged, IDesignCheck
	{
		/// <summary>
		/// Base default constructor needed for serialization.  
		/// </summary>
		public Si535xMiscConfig() { }

		/// <summary>
		/// Constructor
		/// </summary>
		public Si535xMiscConfig( Si535xDesign design ) : base( design )
		{
			// Padding is set before InitializeDesign, so a new config starts right-zero padded
			// with an empty scratch string.
			User_Scratch_Padding = StringPadding.Null;
			InitializeDesign( design );
		}

		/// <summary>
		/// True if asserted
		/// </summary>
		public static string FSEL0_Asserted_Key = "FSEL0_Asserted";

		/// <summary>
		/// User_Scratch key
		/// </summary>
		public static readonly string User_Scratch_Key = "User_Scratch";

		/// <summary>
		/// Padding key
		/// </summary>
		public static readonly string User_Scratch_Padding_Key = "User_Scratch_Padding_Key";

		/// <summary>
		/// True if asserted
		/// </summary>
		public static string FSEL1_Asserted_Key = "FSEL1_Asserted";

		/// <summary>
		/// True if asserted
		/// </summary>
		public static string SSEN_Asserted_Key = "SSEN_Asserted";

		/// <summary>
		/// True if asserted
		/// </summary>
		[XmlIgnore]
		public bool FSEL0_Asserted { get { return SGT<bool>( FSEL0_Asserted_Key ); } set { STT( FSEL0_Asserted_Key, value ); } }

		/// <summary>
		/// True if asserted
		/// </summary>
		[XmlIgnore]
		public bool FSEL1_Asserted { get { return SGT<bool>( FSEL1_Asserted_Key ); } set { STT( FSEL1_Asserted_Key, value ); } }

		/// <summary>
		/// True if asserted
		/// </summary>
		[XmlIgnore]
		public bool SSEN_Asserted { get { return SGT<bool>( SSEN_Asserted_Key ); } set { STT( SSEN_Asserted_Key, value ); } }

		/// <summary>
		/// User scratch
		/// </summary>
		public string User_Scratch { get { return SGT<string>( User_Scratch_Key ); } set { STT( User_Scratch_Key, value ); } }

		/// <summary>
		/// User_Scratch
		/// </summary>
		public StringPadding User_Scratch_Padding { get { return SGT<StringPadding>( User_Scratch_Padding_Key ); } set { STT( User_Scratch_Padding_Key, value ); } }

		/// <summary>
		/// Write
		/// </summary>
		public void Write( Si535xEasyDUT edut )
		{
		}

		/// <summary>
		/// Check
		/// </summary>
		public virtual DesignCheckResult Check( bool ignore_incomplete_data_entry )
		{
			// An empty scratch string passes; only null or longer than 8 characters is an error.
			DesignCheckResult r = new DesignCheckResult();

			if( User_Scratch == null ) {
				r.Add_Error( Design_Data, Design_Misc_User_Scratch_Unspecified_Error );
			}
			else if( User_Scratch.Length > 8 ) {
				r.Add_Error( Design_Data, Design_Misc_User_Scratch_Size_Error );
			}
			return r;
		}

		/// <summary>
		/// Called from the constructor and also usable after deserialization to reattach the
		/// design.
		/// </summary>
		internal void InitializeDesign( Si535xDesign design )
		{
			Design = design;
			// A deserialized config with no scratch value gets an empty string, which keeps the
			// unspecified error in Check from firing.
			if( User_Scratch == null ) {
				User_Scratch = "";
			}
		}
	}
}
