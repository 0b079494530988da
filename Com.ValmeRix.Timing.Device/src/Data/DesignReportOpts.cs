/*
 * Holds report settings. DesignReportOverviewExtra pairs a label of at most 18 characters with
 * free text. DesignTextReportOpts carries the switches a text report reads, and works out an
 * engineering flag and a protected-access level from Report_Mode. Both derived properties are
 * computed on each read, so a change to Report_Mode takes effect at once.
 */
using A;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Data {
	public class DesignReportOverviewExtra {
		public static int Max_Label_Length;
		private string label;
		public string Text;

		public DesignReportOverviewExtra () {
		}

		/// <summary>
		/// Assigns through the Label property so the length check also applies here; the
		/// parameterless constructor leaves label null.
		/// </summary>
		public DesignReportOverviewExtra (string label, string text) {
			Label=label;
			Text=text;
		}

		public string Label {
			get { return label; }
			set {
				// An 18-character label is stored; a 19-character one throws ArgumentException and
				// the earlier label is kept.
				if (value.Length>18) {
					throw new System.ArgumentException(LN.ZZ(77884)+18.ToString()+LN.ZZ(77901));
				}
				label=value;
			}
		}
	}
	[System.Serializable]
	public class DesignTextReportOpts {
		public bool Include_Summary = true;
		public bool Include_Frequency_Plan = true;
		public bool Include_Settings;
		public bool Include_Customer_Confidential_Details = true;
		public bool Limit_Config_To_Plan_Related;
		public ReportMode Report_Mode = ReportMode.EngineeringIfAllowedElseCustomer;
		public bool Show_Filename = true;
		/// <summary>
		/// Not initialized, so it starts at Standard, the first member.
		/// </summary>
		public ReportUse Report_Use;
		public DeviceTarget Target = DeviceTarget.CustomerVolatile;

		/// <summary>
		/// True for Engineering, and for EngineeringIfAllowedElseCustomer only when
		/// ZRL.CZ(WXK.Can_Write) returns true; Customer and every later member give false.
		/// </summary>
		public bool Is_Engineering_Mode { get { return Report_Mode == ReportMode.Engineering || (Report_Mode == ReportMode.EngineeringIfAllowedElseCustomer && ZRL.CZ(WXK.Can_Write)); } }
		/// <summary>
		/// Engineering mode yields WXK.Can_Read, otherwise WXK.Can_Write.
		/// </summary>
		public WXK Allow_Protected { get { return Is_Engineering_Mode ? WXK.Can_Read : WXK.Can_Write; } }
		[System.Serializable]
		public enum ReportMode {
			Customer,
			Engineering,
			/// <summary>
			/// Checks access to read protected info.
			/// </summary>
			EngineeringIfAllowedElseCustomer,
			// Members that callers name, with values of their own.
			AllActiveSettings,
			COMPLETE_OP,
			CSharpSetup,
			Description_Only,
			DesignFile,
			DifferencesOnly,
			Human,
			Normal,
			PTE_NVM_REFERENCE,
			Plain_Text,
			User

		}
		[System.Serializable]
		public enum ReportUse {
			Standard,
			BasePart,
			OPN,
			APITest,
			// Members that callers name, with values of their own.
			Customer,
			Customer_Distribution,
			Designer,
			EVB,
			Production,
			Submit_to_Tech_Support

		}
	}
}
