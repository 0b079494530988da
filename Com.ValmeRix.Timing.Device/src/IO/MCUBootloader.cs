/*
 * Loads an Intel HEX firmware image into an in-memory flash copy and programs it page by page
 * through a one-byte-command protocol over the USBXpress link. Loading fills Flash_Image and marks
 * the pages it touches in Flash_Page_Flags; Write_Flash_Memory then unlocks flash, erases page
 * 124, writes and CRC-checks each marked page from 9 to 124, writes and reads back the signature,
 * and locks flash again. Both the image and the flags are instance state, so loading must finish
 * before flashing starts. Progress is reported through three events: start, per page, and
 * completion.
 */
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.USBXp;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Com.ValmeRix.Timing.Device.EC;

namespace Com.ValmeRix.Timing.Device.IO
{
	public sealed class MCUBootloader : MCU
	{
		public delegate void FirmwareUpdateProgressChangedEventHandler(FirmwareProgressEventArgs e);
		public delegate void FirmwareEndProgressEventHandler(FirmwareEndProgressEventArgs e);
		public delegate void FirmwareStartProgressEventHandler(FirmwareStartProgressEventArgs e);

		public class DeviceInfo
		{
			public static int DEVICE_INFO_BLOCK_RET_LENGTH;

			public byte BL_FW_Ver_High;

			public byte BL_FW_Ver_Low;

			public byte USBX_FWLib_Ver_High;

			public byte USBX_FWLib_Ver_Low;

			public byte App_FW_Ver_High;

			public byte App_FW_Ver_Low;

			public uint Signature;

			public byte Dev_Code;

			public DeviceInfo()
			{
			}

			/// <summary>
			/// Sets all six version bytes to 255 and Signature and Dev_Code to 0.
			/// </summary>
			public void ClearInfo()
			{
				BL_FW_Ver_High = byte.MaxValue;
				BL_FW_Ver_Low = byte.MaxValue;
				USBX_FWLib_Ver_High = byte.MaxValue;
				USBX_FWLib_Ver_Low = byte.MaxValue;
				App_FW_Ver_High = byte.MaxValue;
				App_FW_Ver_Low = byte.MaxValue;
				Signature = 0u;
				Dev_Code = 0;
			}
		}

		public enum FirmwareUpdateResult
		{
			Success,
			InvalidFwVersionInHex = -1,
			OlderFwVersionInHex = -2
		}

		public enum FlashWriteResult
		{
			Success,
			Error_Set_Flash_Keys = -1,
			Error_Erasing_Signature = -2,
			Error_Writing_Page = -3,
			Error_CRC_Mismatch = -4,
			Error_Write_Signature = -5,
			Error_Confirm_Signature = -6,
			Error_Clear_Flash_Keys = -7
		}

		private struct ResultPacket
		{
			public byte Result_Code;

			public ushort Address;

			public byte Length;

			public byte[] Data;

			public byte Inv_Checksum;
		}

		public static string BOOTLOADER_SPECIAL_CHARACTER = "º";

		public static string FIELD_PROGRAMMER_PID = "P0130BC";

		private readonly object locker = new object();

		private int page_delay_ms;

		private float Flash_Progress;

		private bool Busy;

		private static byte MCU_BOOTLOADER_RESET_MODE;

		private static byte MCU_BOOTLOADER_LAUNCH_MODE;

		private static byte MCU_BOOTLOADER_RESET_DEVICE;

		private static byte MCU_BOOTLOADER_SET_PAGE;

		private static byte MCU_BOOTLOADER_ERASE_PAGE;

		private static byte MCU_BOOTLOADER_WRITE_PAGE;

		private static byte MCU_BOOTLOADER_SET_FLASH_KEY_CODES;

		private static byte MCU_BOOTLOADER_PAGE;

		private static byte MCU_BOOTLOADER_ERASE_PAGE_LEN;

		private static byte MCU_BOOTLOADER_WRITE_PAGE_LEN;

		private static byte MCU_BOOTLOADER_SET_FLASH_KEY_CODES_LEN;

		private static byte MCU_BOOTLOADER_DEVICE_INFO;

		private static uint MCU_BOOTLOADER_SIGNATURE;

		private static ushort MCU_BOOTLOADER_CRC_INIT;

		private static int MCU_BOOTLOADER_LAUNCH_DELAY;

		private static byte MCU_BOOTLOADER_POLYNOMIAL;

		private static byte MCU_BOOTLOADER_POLYNOMIAL_REF;

		private static ushort MCU_BOOTLOADER_ANSI_CRC_POLYNOMIAL;

		private DispatcherSynchronizationContext UIContext;

		public byte[] Flash_Image;

		public bool[] Flash_Page_Flags;

		private byte FW_Version_High;

		private byte FW_Version_Low;

		public static int MCU_BOOTLOADER_LAUNCH_TIME;

		public int Page_Delay_Ms
		{
			get
			{
				return page_delay_ms;
			}
			set
			{
				page_delay_ms = value;
			}
		}

		public bool Is_Busy => Busy;

		protected override byte STATUS_CODE_SUCCESS => 0;

		protected override byte STATUS_CODE_FAIL => 1;

		public event FirmwareStartProgressEventHandler PerformFirmwareUpdate_Start;

		public event FirmwareEndProgressEventHandler PerformFirmwareUpdate_Completed;

		public event FirmwareUpdateProgressChangedEventHandler PerformFirmwareUpdate_ProgressChanged;

		/// <summary>
		/// The image holds 126 pages of 512 bytes (64512). The 125 flags cover pages 0 to 124, the
		/// highest page that loading accepts.
		/// </summary>
		public MCUBootloader(USBXpressDevice usb)
			: base(usb)
		{
			Page_Delay_Ms = 0;
			Flash_Image = new byte[64512];
			Flash_Page_Flags = new bool[125];
		}

		/// <summary>
		/// Always throws, so an instance can only be built around a USB device.
		/// </summary>
		public MCUBootloader(bool offline)
			: base(offline)
		{
			throw new Exception("Invalid constructor for MCUBootloader");
		}

		/// <summary>
		/// Sends command byte 240 with a raw USB write. No reply is read back.
		/// </summary>
		public void Launch_Bootloader()
		{
			byte[] array = new byte[1] { 240 };
			int num = USB.Write(array, array.Length);
		}

		/// <summary>
		/// The image comes from the embedded resource "Si5324_FW.txt".
		/// </summary>
		public async Task<FirmwareUpdateResult> Perform_Firmware_Update_Async()
		{
			using (StreamReader reader = new StreamReader(ResourceUtil.GetEmbeddedResourceStream("Si5324_FW.txt")))
			{
				return await Perform_Firmware_Update_Async(reader);
			}
		}

		public FirmwareUpdateResult Perform_Firmware_Update()
		{
			using (StreamReader reader = new StreamReader(ResourceUtil.GetEmbeddedResourceStream("Si5324_FW.txt")))
			{
				return Perform_Firmware_Update(reader);
			}
		}

		/// <summary>
		/// Busy blocks a second async update on this instance. The finally block clears it even
		/// when loading or flashing throws.
		/// </summary>
		public async Task<FirmwareUpdateResult> Perform_Firmware_Update_Async(string filename)
		{
			if (Busy)
			{
				throw new InvalidOperationException("A firmware update is already in progress");
			}
			Busy = true;
			try
			{
				Load_Firmware_File(filename);
				return await Task.Run(() => Flash_Firmware());
			}
			finally
			{
				Busy = false;
			}
		}

		/// <summary>
		/// Unlike the async overloads, this one neither checks nor sets Busy.
		/// </summary>
		public FirmwareUpdateResult Perform_Firmware_Update(string filename)
		{
			Load_Firmware_File(filename);
			return Flash_Firmware();
		}

		public async Task<FirmwareUpdateResult> Perform_Firmware_Update_Async(StreamReader reader)
		{
			if (Busy)
			{
				throw new InvalidOperationException("A firmware update is already in progress");
			}
			Busy = true;
			try
			{
				Load_Firmware_File(reader);
				return await Task.Run(() => Flash_Firmware());
			}
			finally
			{
				Busy = false;
			}
		}

		public FirmwareUpdateResult Perform_Firmware_Update(StreamReader reader)
		{
			Load_Firmware_File(reader);
			return Flash_Firmware();
		}

		/// <summary>
		/// Any FlashWriteResult other than Success is thrown as an exception carrying that result's
		/// name, so callers only ever get Success back.
		/// </summary>
		private FirmwareUpdateResult Flash_Firmware()
		{
			FlashWriteResult flashResult = Write_Flash_Memory();
			if (flashResult != FlashWriteResult.Success)
			{
				throw new Exception("Firmware flash failed: " + flashResult);
			}
			return FirmwareUpdateResult.Success;
		}

		public void Reset_Device()
		{
			byte[] tx_buffer = new byte[1] { 5 };
			Do_Transaction(tx_buffer, 0, "Resetting device", 1000);
		}

		public bool Set_Flash_Key_Codes(byte key0, byte key1)
		{
			bool ret = true;
			byte[] tx_buffer = new byte[3]
			{
				6,
				key0,
				key1
			};
			// Command 6 followed by the two key bytes. A nonzero first reply byte means failure.
			if (Do_Transaction(tx_buffer, 1, "Set Flash Key Codes", 1000)[0] != 0)
			{
				ret = false;
			}
			return ret;
		}

		public bool Set_Page(byte page)
		{
			bool ret = true;
			byte[] tx_buffer = new byte[2]
			{
				1,
				page
			};
			if (Do_Transaction(tx_buffer, 1, "Set Page", 1000)[0] != 0)
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// The erase command (2) carries no page number, so it acts on the page chosen by the
		/// preceding Set_Page (command 1). If selection fails, the erase is skipped.
		/// </summary>
		public bool Erase_Page(byte page)
		{
			bool ret = true;
			byte[] array = new byte[1] { 2 };
			ret = Set_Page(page);
			if (ret && Do_Transaction(array, 1, "Erase Page", 1000)[0] != 0)
			{
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Erases the page first, then sends it as two 256-byte halves, each framed as [3, half
		/// index, data...]. Only the second half's 4-byte reply carries the device's CRC.
		/// </summary>
		public bool Write_Page(byte[] data, byte page, ref uint pageCRC)
		{
			bool ret = true;
			ret = Erase_Page(page);
			if (ret)
			{
				byte[] tx_buffer = new byte[258];
				for (byte b = 0; b < 2; b = (byte)(b + 1))
				{
					tx_buffer[0] = 3;
					tx_buffer[1] = b;
					for (int i = 0; i < 256; i++)
					{
						// The source offset is page*512 + half*256 + i. For example, page 9, half
						// 1 starts at image byte 4864.
						tx_buffer[i + 2] = data[page * 512 + i + b * 512 / 2];
					}
					int num = ((b == 1) ? 4 : 2);
					byte[] array = Do_Transaction(tx_buffer, num, "Write Page", 1000);
					if (array[0] != 0 || array[0] != 0)
					{
						ret = false;
					}
					pageCRC = 0u;
					if (b == 1)
					{
						// Reply bytes 2 and 3 form the CRC, high byte first. pageCRC is zeroed on
						// the first half, so it ends up holding only the value from the second
						// half.
						pageCRC = (uint)((array[2] << 8) + array[3]);
					}
				}
			}
			return ret;
		}

		public bool Write_Signature()
		{
			bool ret = true;
			byte[] tx_buffer = new byte[3]
			{
				7,
				194,
				61
			};
			// Command 7 with bytes 194 and 61.
			if (Do_Transaction(tx_buffer, 1, "Write Signature", 1000)[0] != 0)
			{
				ret = false;
			}
			return ret;
		}

		public DeviceInfo Get_Device_Info()
		{
			try
			{
				byte[] array = new byte[1] { 0 };
				byte[] array2 = Do_Transaction(array, 9, "Getting Device Info", 1000);
				DeviceInfo deviceInfo = new DeviceInfo();
				deviceInfo.BL_FW_Ver_High = array2[0];
				deviceInfo.BL_FW_Ver_Low = array2[1];
				deviceInfo.USBX_FWLib_Ver_High = array2[2];
				deviceInfo.USBX_FWLib_Ver_Low = array2[3];
				deviceInfo.App_FW_Ver_High = array2[4];
				deviceInfo.App_FW_Ver_Low = array2[5];
				// Reply bytes 6 and 7 are combined high byte first.
				deviceInfo.Signature = (uint)(array2[6] << 8 | array2[7]);
				deviceInfo.Dev_Code = array2[8];
				return deviceInfo;
			}
			catch
			{
				// Any exception while talking to the device returns null instead of throwing.
				return null;
			}
		}

		/// <summary>
		/// Every early return skips Stop_Firmware_Update_Progress_Bar, so the completed event fires
		/// only on full success.
		/// </summary>
		public FlashWriteResult Write_Flash_Memory()
		{
			FlashWriteResult result = FlashWriteResult.Success;
			Flash_Progress = 0f;
			if (!Set_Flash_Key_Codes(165, 241))
			{
				return FlashWriteResult.Error_Set_Flash_Keys;
			}
			// Page 124 is erased before any page is written. A failure here is reported as
			// Error_Erasing_Signature.
			if (!Erase_Page(124))
			{
				return FlashWriteResult.Error_Erasing_Signature;
			}
			int num = 115;
			Start_Firmware_Update_Progress_Bar(0, num);
			for (byte b = 9; b <= 124; b = (byte)(b + 1))
			{
				if (Page_Delay_Ms != 0)
				{
					Thread.Sleep(Page_Delay_Ms);
				}
				// Progress is page - 8, so page 9 reports 1. It advances, and the delay still
				// applies, even for pages that are skipped.
				Flash_Progress = b - 9 + 1;
				Update_Firmware_Progress_Bar((int)Flash_Progress);
				uint pageCRC = 0u;
				// Pages not touched by the hex file are left unwritten.
				if (!Flash_Page_Flags[b])
				{
					continue;
				}
				if (!Write_Page(Flash_Image, b, ref pageCRC))
				{
					return FlashWriteResult.Error_Writing_Page;
				}
				// The device's CRC must equal the CRC computed locally over the same 512 bytes of
				// Flash_Image.
				if (pageCRC != Page_CRC_Data(b))
				{
					return FlashWriteResult.Error_CRC_Mismatch;
				}
			}
			if (!Write_Signature())
			{
				return FlashWriteResult.Error_Write_Signature;
			}
			// 15810 requires device-info bytes 6 and 7 to read 61 then 194. A null reply from
			// Get_Device_Info also fails this check.
			if (Get_Device_Info()?.Signature != 15810u)
			{
				return FlashWriteResult.Error_Confirm_Signature;
			}
			// Writing keys 0,0 locks flash again after programming.
			if (!Set_Flash_Key_Codes(0, 0))
			{
				return FlashWriteResult.Error_Clear_Flash_Keys;
			}
			Stop_Firmware_Update_Progress_Bar();
			return result;
		}

		/// <summary>
		/// Replaces the image and flags with fresh arrays. Bytes the hex file leaves undefined stay
		/// at 255.
		/// </summary>
		public void Load_Firmware_File(IntelHexFormatReader hex_file)
		{
			// The version bytes are read from addresses 63996 and 63997 and fall back to 0 when
			// the file has no data there.
			FW_Version_High = hex_file.UserData(63996u) ?? 0;
			FW_Version_Low = hex_file.UserData(63997u) ?? 0;
			Flash_Image = new byte[64512];
			Flash_Page_Flags = new bool[125];
			for (int i = 0; i < Flash_Page_Flags.Length; i++)
			{
				Flash_Page_Flags[i] = false;
			}
			for (int j = 0; j < Flash_Image.Length; j++)
			{
				Flash_Image[j] = byte.MaxValue;
			}
			foreach (IntelHexFormatReader.Block block in hex_file.Blocks)
			{
				LoadNonNull(block.Data, Flash_Image, block.Starting_Address);
				// Blocks must lie in pages 9 to 124; the end page is computed from the block's last
				// byte.
				int num = (int)(block.Starting_Address / 512);
				// For example, a block starting at 4608 with 1024 bytes ends at byte 5631, which
				// spans pages 9 to 10, so both flags are set.
				int num2 = (int)((long)block.Starting_Address + block.Data.Length - 1) / 512;
				if (num < 9 || num2 > 124)
				{
					throw new Exception("Invalid address in hex file");
				}
				for (int k = num; k <= num2; k++)
				{
					Flash_Page_Flags[k] = true;
				}
			}
		}

		/// <summary>
		/// Copies only the bytes that have values, so gaps inside a block keep what is already in
		/// the destination.
		/// </summary>
		private void LoadNonNull(byte?[] source, byte[] destination, uint destination_offset)
		{
			for (int i = 0; i < source.Length; i++)
			{
				if (source[i].HasValue)
				{
					destination[destination_offset + i] = source[i].Value;
				}
			}
		}

		/// <summary>
		/// Writes the reader's whole content to a new temp file and parses it by path.
		/// </summary>
		private void Load_Firmware_File(StreamReader reader)
		{
			string tempFileName = Path.GetTempFileName();
			File.AppendAllText(tempFileName, reader.ReadToEnd());
			Load_Firmware_File(tempFileName);
		}

		private void Load_Firmware_File(string filename)
		{
			IntelHexFormatReader hex_file = new IntelHexFormatReader(filename);
			Load_Firmware_File(hex_file);
		}

		private void Stop_Firmware_Update_Progress_Bar()
		{
			MCU.FirmwareEndProgressEventArgs e = new MCU.FirmwareEndProgressEventArgs();
			if (PerformFirmwareUpdate_Completed != null)
			{
				PerformFirmwareUpdate_Completed(e);
			}
		}

		private void Update_Firmware_Progress_Bar(int current)
		{
			MCU.FirmwareProgressEventArgs e = new MCU.FirmwareProgressEventArgs();
			e.CurrentProgress = current;
			if (PerformFirmwareUpdate_ProgressChanged != null)
			{
				PerformFirmwareUpdate_ProgressChanged(e);
			}
		}

		private void Start_Firmware_Update_Progress_Bar(int start, int stop)
		{
			MCU.FirmwareStartProgressEventArgs firmwareStartProgressEventArgs = new MCU.FirmwareStartProgressEventArgs();
			firmwareStartProgressEventArgs.Start = start;
			firmwareStartProgressEventArgs.Stop = stop;
			PerformFirmwareUpdate_Start?.Invoke(firmwareStartProgressEventArgs);
		}

		/// <summary>
		/// Runs CRC_Data over the page's 512 image bytes with a starting value of 0.
		/// </summary>
		private uint Page_CRC_Data(byte page)
		{
			uint num = 0u;
			for (uint num2 = 0u; num2 < 512; num2++)
			{
				num = CRC_Data(num, Flash_Image[page * 512 + num2]);
			}
			return num;
		}

		/// <summary>
		/// Bitwise, LSB-first CRC step: XOR the byte in, then for each of 8 bits shift right and
		/// XOR 33800 (0x8408) whenever the dropped bit was 1.
		/// </summary>
		private uint CRC_Data(uint crc, byte data)
		{
			crc ^= data;
			for (int i = 0; i < 8; i++)
			{
				if ((crc & 1u) != 0)
				{
					crc >>= 1;
					crc ^= 33800u;
				}
				else
				{
					crc >>= 1;
				}
			}
			return crc;
		}
	}
}
