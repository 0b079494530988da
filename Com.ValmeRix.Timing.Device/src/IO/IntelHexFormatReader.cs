using System.Collections.Generic;
using A;

namespace Com.ValmeRix.Timing.Device.IO
{
	/// <summary>
	/// A firmware image read from an Intel HEX file, as the MCU bootloader takes it: the file's
	/// blocks (Hex_Data's Data) and the byte at any address (UserData, null where the file leaves
	/// it unset).
	/// </summary>
	public class IntelHexFormatReader : Hex_Data
	{
		public IntelHexFormatReader(string filename) : base(Format.IntelHex, filename)
		{
		}

		public List<Block> Blocks { get { return Data; } }

		public byte? UserData(uint address)
		{
			return Get(address);
		}
	}
}
