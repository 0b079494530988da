using System;
using System.IO;

static class DataStreamHelper
{
    /// <summary>
    /// Skips the first num_bytes_to_skip bytes of the stream and returns the rest of it.
    /// </summary>
    internal static byte[] Read_Num_Bytes(long num_bytes_to_skip, Stream stream)
    {
        using (var rest = new MemoryStream())
        {
            stream.Seek(num_bytes_to_skip, SeekOrigin.Begin);
            stream.CopyTo(rest);
            return rest.ToArray();
        }
    }
}
