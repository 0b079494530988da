using System;
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// A firmware image (Binary_File) under the name the firmware code uses: ZZ its blocks, DZ
	/// exports it. Its formats name Intel HEX also as Hex and, for the Nuvoton MCU's tools, as
	/// Nuvoton_Intel_HEX.
	/// </summary>
	public class FirmwareImage : Binary_File
	{
		public new enum Format
		{
			IntelHex = Binary_File.Format.IntelHex,
			SRecord = Binary_File.Format.SRecord,
			Binary = Binary_File.Format.Binary,
			HexDump = Binary_File.Format.HexDump,
			Cosmac = Binary_File.Format.Cosmac,
			Nuvoton_Intel_HEX,
			Hex = IntelHex,
			// Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
			COMMA_HEX = 100,
			Individual,
			Valmerix_Boot_Record,
			// The Si538x firmware export view's formats: values of their own
			BIN,
			EPROM,
			INTEL_HEX = IntelHex,
		}

		public FirmwareImage() { }

		public FirmwareImage(IEnumerable<Block> blocks) : base(blocks) { }

		public FirmwareImage(string filename) : base(filename) { }

		public List<Block> ZZ
		{
			get { return Block_List; }
		}

		public void DZ(Format format, string filename)
		{
			Export(To_Binary_File_Format(format), filename);
		}

		/// <summary>DZ under the name the Si55xx firmware helper calls (as HexImage).</summary>
		public void Save(Format format, string filename) { DZ(format, filename); }
		/// <summary>DZ under the name the Si538x firmware downloader calls.</summary>
		public void Write(Format format, string filename) { DZ(format, filename); }

		// The Si538x firmware builders' names.
		public List<Block> Blocks { get { return Block_List; } }
		public void SetByte(uint address, byte value) { Set_Byte(address, value); }
		public bool Has_Data_At_Address(uint address) { return Is_Address_Defined(address); }
		public void Fill_Data(uint starting_address, uint ending_address, byte fill_value) { Add_Data(starting_address, ending_address, fill_value); }
		public void AddRange(Binary_File other) { Add_Data(other); }
		public void Add(uint starting_address, uint ending_address, byte fill_value) { Add_Data(starting_address, ending_address, fill_value); }
		/// <summary>A 16-bit word at address, high byte first (as the MCU's firmware reads its words).</summary>
		public void Add16(uint address, ushort value) { Set_Byte(address, (byte)(value >> 8)); Set_Byte(address + 1, (byte)value); }
		/// <summary>The bytes at start_address on; throws where the image holds no data.</summary>
		public byte[] Get_Bytes(uint start_address, int expected_length) { return Get_BytesReadN(start_address, expected_length, null); }
		public new FirmwareImage Clone() { return new FirmwareImage(base.Clone().Block_List); }
		/// <summary>The document's MD5 hash (Get_MD5Hash), as the Si538x firmware selector hashes a script.</summary>
		public byte[] UZ() { return Get_MD5Hash(); }
		public enum RecordFilter { ALL }
		public enum RecordOrder { ASCENDING }
		/// <summary>The image's bytes as address and value records, in ascending address order.</summary>
		public IEnumerable<Com.ValmeRix.Timing.Misc.RegisterData> Records(RecordFilter filter, RecordOrder order)
		{
			foreach (var record in Get_Addresses_Data(Empty_Fill.Disregard, Block_Order.AddressAscending)) yield return record;
		}

		/// <summary>The image as text in the format given.</summary>
		public string To_String(Format format) { return To_String_As(To_Binary_File_Format(format)); }

		internal static Binary_File.Format To_Binary_File_Format(Format format)
		{
			return format == Format.Nuvoton_Intel_HEX ? Binary_File.Format.IntelHex : (Binary_File.Format)format;
		}
	}

	/// <summary>HexFileConverter.ConvertFile under the short name its callers use.</summary>
	public static class GFL
	{
		public static void ZZ(FirmwareImage.Format inputFormat, string inputFile, FirmwareImage.Format outputFormat, string outputFile)
		{
			HexFileConverter.ConvertFile(inputFormat, inputFile, outputFormat, outputFile);
		}

		/// <summary>ZZ under the name the Si538x firmware downloader calls (as BinUtils).</summary>
		public static void SaveFile(FirmwareImage.Format inputFormat, string inputFile, FirmwareImage.Format outputFormat, string outputFile) { ZZ(inputFormat, inputFile, outputFormat, outputFile); }
	}
}
