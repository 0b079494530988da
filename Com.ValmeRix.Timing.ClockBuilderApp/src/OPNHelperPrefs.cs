/*
 * Holds the OPN helper preferences: server type, archive folder, drafts folder and how the drafts
 * folder is chosen. Each property reads and writes through the base class's Get_Field and
 * Set_Field under its public static key string. The constructor fills in defaults, and the class
 * is marked Serializable.
 */
using System;
using Com.ValmeRix.Timing.Device.OPN;
using System.Xml.Serialization;
using System.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
	[Serializable]
	public class OPNHelperPrefs : NotifyPropertyChanged
	{
		#region Initialization
		public OPNHelperPrefs()
		{
			Server_Type = Device.OPN.ServerType.Stage;
			Archive_Folder = @"T:\BU-E&T\Clock Buffer Programming Center";
			// The Desktop subfolder default is filled in while the mode below starts as
			// ProjectFolder; the path is only combined here, not created on disk.
			Drafts_Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), @"Timing OPN Drafts");
			Drafts_Folder_Mode = DraftsFolderMode.ProjectFolder;
		}
		#endregion
		#region Public Properties

		/// <summary>
		/// Server to use, TEST, STAGE, or PRODUCTION
		/// </summary>
		public static readonly string Server_Type_Key = "Server_Type";
		public Device.OPN.ServerType Server_Type { get { return Get_Field<Device.OPN.ServerType>(Server_Type_Key); } set { Set_Field(Server_Type_Key, value); } }

		public static readonly string Archive_Folder_Key = "Archive_Folder";
		public string Archive_Folder { get { return Get_Field<string>(Archive_Folder_Key); } set { Set_Field(Archive_Folder_Key, value); } }


		[Serializable]
		public enum DraftsFolderMode
		{
			ProjectFolder,
			SpecificFolder
		}

		public static readonly string Drafts_Folder_Mode_Key = "Drafts_Folder_Mode";
		public DraftsFolderMode Drafts_Folder_Mode { get { return Get_Field<DraftsFolderMode>(Drafts_Folder_Mode_Key); } set { Set_Field(Drafts_Folder_Mode_Key, value); } }

		public static readonly string Drafts_Folder_Key = "Drafts_Folder";
		public string Drafts_Folder { get { return Get_Field<string>(Drafts_Folder_Key); } set { Set_Field(Drafts_Folder_Key, value); } }

		#endregion
	}
}
