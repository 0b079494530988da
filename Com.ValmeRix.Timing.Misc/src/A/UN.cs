using System.IO;

namespace A
{
	/// <summary>
	/// The resource reader under the name LN calls: ResourceDecoder turns the embedded resource
	/// into the string table.
	/// </summary>
	internal static class UN
	{
		internal static byte[] V(long token, Stream stream)
		{
			return ResourceDecoder.Decode(token, stream);
		}
	}
}
