/*
 * Supplies the firmware images for an Si55xx design and builds custom flash images from them. The
 * program firmware comes either from a custom file or from an embedded resource chosen by a
 * firmware specification. The bootloader and DSR images are loaded from resources and cached until
 * the design's device revision changes. Gen_Custom_Firmware joins the program image with a
 * generated config script, and Save_Custom_Firmware writes the result in the chosen export form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;
using HexImage = A.FirmwareImage;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
	public partial class Si55xxFirmwareDesignHelper
	{
		public readonly Si55xxDesign Design;

		/// <summary>
		/// Cached bootloader and DSR images; OnPropertyChanged clears both, so the next read
		/// reloads them for the new device revision.
		/// </summary>
		private HexImage m_bl;
		private HexImage m_dsr;

		protected string Bootloader_Resource_Filename;
		protected string DSR_Resource_Filename;
		protected bool Include_Config_Load_Writes_In_Flash_Config_Script;

		public Si55xxFirmwareDesignHelper( Si55xxDesign design )
		{
			Design = design;
			design.PropertyChanged += OnPropertyChanged;
		}

		public static Si5500Field[] Settings_To_Skip = new Si5500Field[0];
		public virtual bool Skip_Firmware => true;
		public bool Show_Export_Flash_Contents_Options => true;

		public HexImage Firmware()
		{
			var cfg_fw = Design.Config.FW;
			// Custom mode loads the user's file; any other mode uses the embedded release named in
			// the config.
			switch (cfg_fw.Firmware_Select_Mode)
			{
				case Si55xxFirmwareConfig.FirmwareSelectMode.Custom:
					return new HexImage( cfg_fw.Firmware_Custom );
				default:
					return Firmware_Embedded( cfg_fw.Firmware_Embedded_Release );
			}
		}
		public HexImage Firmware_Embedded( Si55xxFirmwareSpecification fw_spec ) => Firmware_From_Resource( Firmware_Resource_Filename( fw_spec ) );

		public HexImage Bootloader => m_bl ?? ( m_bl = Firmware_From_Resource( Bootloader_Resource_Filename ) );

		public HexImage DSR => m_dsr ?? ( m_dsr = Firmware_From_Resource( DSR_Resource_Filename ) );

		public virtual bool Embedded_Firmware_Only => false;

		public void Write_MCU_Baseline( Si55xxEasyDUT edut )
		{
			// Only the first register of each setting decides its NVM type; config settings that
			// are writable, not self-clearing and not hidden are set to zero on the device.
			foreach (var s in Design.Reg_Map.Settings)
			{
				var r = s.Registers[0];
				switch (r.NVM_Type)
				{
					case NVMType.Config:
						if ((s.Is_Read_Only == false) && (s.Is_Self_Clearing == false) && (s.Is_Hidden == false))
							edut.Set( s.Name, 0 );
						break;
				}
			}
		}

		public HexImage Gen_Custom_Firmware( FlashContents contents )
		{
			HexImage result;
			// Program and Both start from the selected firmware, and Config starts from an empty
			// image; the config script is then added for Config and Both, so Config alone yields
			// an image holding only the script.
			if ((contents == FlashContents.Both) || (contents == FlashContents.Program))
				result = Firmware();
			else result = new HexImage();
			if ((contents == FlashContents.Both) || (contents == FlashContents.Config))
			{
				var config_script = Gen_Flash_Config_Script();
				Add_Config_Script_To_Flash( result, config_script );
			}
			return result;
		}

		public void Save_Custom_Firmware_Boot_Record( FlashContents contents, HexImage.Format format, string filename ) => throw new NotSupportedException();
		public void Save_Custom_Firmware_Stand_Alone( FlashContents contents, HexImage.Format format, string outfile ) => Gen_Custom_Firmware( contents ).Save( format, outfile );

		public void Save_Custom_Firmware( FlashContents contents, FirmwareExportType type, HexImage.Format format, string outfile )
		{
			// The boot-record path throws NotSupportedException, so only StandAloneFirmware writes
			// a file; any other type raises ArgumentException.
			switch (type)
			{
				case FirmwareExportType.StandAloneFirmware:
					Save_Custom_Firmware_Stand_Alone( contents, format, outfile );
					break;
				case FirmwareExportType.BootRecord:
					Save_Custom_Firmware_Boot_Record( contents, format, outfile );
					break;
				default:
					throw new ArgumentException( string.Format( "Invalid FlashFirmwareType {0}", type ) );
			}
		}

		public virtual Si55xxFirmwareSpecification Firmware_Spec() => new Si55xxFirmwareSpecification( Design.FW.Firmware() );

		public IEnumerable<Si55xxFirmwareRelease> Supported_Embedded_Firmware_Releases() => Design.Part.Firmware_Releases.Where( ze => Is_FW_Supported( ze ) );

		public Si55xxFirmwareRelease Recommended_Embedded_Firmware_Release()
		{
			var supported = Design.FW.Supported_Embedded_Firmware_Releases();

			//Get Production FW first.  If no Production FW, fall back to development
			//If no fw either, return null

			var result = supported.Where( ze => ze.Type == Si55xxFirmwareType.Production );
			if (!result.Any())
				result = supported.Where( ze => ze.Type == Si55xxFirmwareType.Development );
			if (!result.Any())
				result = supported;

			// Within whichever set is chosen, the highest Version wins; the last fallback accepts
			// supported releases of any type, and FirstOrDefault returns null when none are
			// supported.
			return result.OrderByDescending( ze => ze.Version ).FirstOrDefault();
		}

		private void OnPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if (e.PropertyName == SingleDeviceDesign.Device_Revision_Key)
				m_bl = m_dsr = null;
		}

		private HexImage Firmware_From_Resource( string resource_name )
		{
			// The resource is copied to a temp file because the image is built from a path; the
			// image is created before the finally block deletes the file, and the delete runs even
			// if loading throws.
			var temp_file = Path.GetTempFileName();
			try
			{
				Utils.WriteResourceToFile( resource_name, temp_file );
				return new HexImage( temp_file );
			}
			finally
			{
				FileOperations.DeleteWithRobustProtocolIfPathExists( temp_file, true );
			}
		}
		/// <summary>
		/// The resource name joins the Resources and Firmware path parts, the part ID as written
		/// and in lower case, and the release's filename string.
		/// </summary>
		protected virtual string Firmware_Resource_Filename( Si55xxFirmwareSpecification fw_release ) => "." + "Resources".CombinePath( "Firmware" ) + Design.Part_ID.ToString() + ".FWHex" + Design.Part_ID.ToString().ToLower() + fw_release.Filename_String + ".txt";
		/// <summary>
		/// A release counts as supported only if it lists the device revision the design writes
		/// for.
		/// </summary>
		private bool Is_FW_Supported( Si55xxFirmwareRelease fw_release ) => fw_release.Device_Revisions.Contains( Design.Device_Revision_For_Write );
	}
}
