namespace A
{
	/// <summary>Hex_Data under the short names its callers use.</summary>
	public class ZQ : Hex_Data
	{
		public ZQ() { }
		public ZQ(Format? format, string path) : base(format, path) { }

		public void F(uint starting_address, byte[] data) { Add(starting_address, data); }
		public void YX(uint address, byte value) { Set(address, value); }
		public string W(Format format) { return To_String(format); }
		public void P(Format format, string path) { Save_To_File_CosmacOnly(format, path); }
	}
}
