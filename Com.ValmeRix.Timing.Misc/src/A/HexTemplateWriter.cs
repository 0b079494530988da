/*
 * Copies a fixed template into a temporary file and loads it as Intel HEX. It sets the two bytes
 * of the value at addresses 0xA98 and 0xA99, then saves the result to path. The temporary file is
 * always handed to FileTools.J, even if saving fails.
 */
using System.IO;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	public static class HexTemplateWriter 
	{
		public static void Write(ushort value, string path)
		{
			string text = Path.GetTempFileName();
			QB.TA(LN.H(9446), text);
			try
			{
				Hex_Data hexFile = new Hex_Data(Hex_Data.Format.IntelHex, text);
				byte[] bytes = BasicTypeEx.UInt16ToBytes(value);
				ushort address = 0xA98;
				hexFile.Set(address, bytes[0]);
				hexFile.Set((ushort)(address + 1), bytes[1]);
				hexFile.Save_To_File_CosmacOnly(Hex_Data.Format.IntelHex, path);

			}
			finally
			{
				FileTools.J(text);
			}
		}
	}
}
