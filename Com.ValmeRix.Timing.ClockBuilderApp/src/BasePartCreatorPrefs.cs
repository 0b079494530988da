using System;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
	/// <summary>
	/// Saved settings of the base part creator: the generation and device revision of the parts to
	/// create, the version and archive folder they go into, and an optional part-name filter.
	/// The key strings are part of the saved format.
	/// </summary>
	[Serializable]
	public class BasePartCreatorPrefs : NotifyPropertyChanged
	{
		public static readonly string Gen_ID_Key = "Gen_ID";
		public Si538xGenerationID Gen_ID { get { return Get_Field<Si538xGenerationID>(Gen_ID_Key); } set { Set_Field(Gen_ID_Key, value); } }

		public static readonly string Archive_Folder_Key = "Archive_Folder";
		public string Archive_Folder { get { return Get_Field<string>(Archive_Folder_Key); } set { Set_Field(Archive_Folder_Key, value); } }

		public static readonly string Version_Key = "Version";
		public int Version { get { return Get_Field<int>(Version_Key); } set { Set_Field(Version_Key, value); } }

		public static readonly string Device_Revision_Key = "Device_Revision";
		public Si538xDeviceRevision? Device_Revision { get { return Get_Field<Si538xDeviceRevision?>(Device_Revision_Key); } set { Set_Field(Device_Revision_Key, value); } }

		public static readonly string Filter_Part_Enable_Key = "Filter_Part_Enable";
		public bool Filter_Part_Enable { get { return Get_Field<bool>(Filter_Part_Enable_Key); } set { Set_Field(Filter_Part_Enable_Key, value); } }

		public static readonly string Filter_Part_Regex_Key = "Filter_Part_Regex";
		public string Filter_Part_Regex { get { return Get_Field<string>(Filter_Part_Regex_Key); } set { Set_Field(Filter_Part_Regex_Key, value); } }
	}
}
