namespace Com.ValmeRix.Timing.Misc
{
	/// <summary>
	/// format.Format(bytes): the bytes in the given hex layout, as BasicTypeEx.ToHexString writes them
	/// (the form the Si5332 MCU export calls).
	/// </summary>
	public static class HexFormatExtensions
	{
		public static string Format(this HexFormat format, params byte[] bytes)
		{
			return A.BasicTypeEx.ToHexString(format, bytes);
		}
	}
}
