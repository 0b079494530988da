using System.IO;

/// <summary>The resource reader of the string table (the shared reader, under this program's name).</summary>
internal static class WX
{
	internal static byte[] V(long key, Stream stream)
	{
		return A.ResourceDecryptor.ReadResource(key, stream);
	}
}
