/*
 * Converts strings or raw bytes to and from GZip-compressed byte arrays in memory. The string
 * overloads default to UTF-8, and the encoding used to decompress must match the one used to
 * compress.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	using System.Text;

	/// <summary>
	/// A compression class for GZip compressed data.
	/// </summary>
	public static class GZipHelper
	{
		public static byte[] Compress(string text)
		{
			return Compress(text, Encoding.UTF8);
		}

		public static byte[] Compress(string text, Encoding encoding)
		{
			byte[] bytes = encoding.GetBytes(text);
			return CompressBytes(bytes);
		}

		public static byte[] CompressBytes(byte[] data)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				// The GZipStream is disposed before ms.ToArray, which flushes the remaining
				// compressed data and the GZip footer. Reading the array inside this block would
				// return incomplete output.
				using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress))
				{
					using (MemoryStream input = new MemoryStream(data))
					{
						input.WriteTo(zip);
					}
				}
				return ms.ToArray();
			}
		}

		public static string Decompress(byte[] data)
		{
			return Decompress(data, Encoding.UTF8);
		}

		public static string Decompress(byte[] data, Encoding encoding)
		{
			byte[] decompressedBytes = DecompressBytes(data);
			return encoding.GetString(decompressedBytes);
		}

		public static byte[] DecompressBytes(byte[] data)
		{
			using (MemoryStream bytesToDecompress = new MemoryStream(data))
			{
				using (GZipStream gzipStream = new GZipStream(bytesToDecompress, CompressionMode.Decompress))
				{
					MemoryStream decompressedBytes = new MemoryStream();
					try
					{
						// The decompressed stream is read into the buffer before it is disposed in
						// the finally block.
						FileTools.XX(gzipStream, decompressedBytes, true, true);
						return decompressedBytes.ToArray();
					}
					finally
					{
						decompressedBytes?.Dispose();
					}
				}
			}
		}
	}
}
