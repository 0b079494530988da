/*
 * Builds a byte table once, in the static constructor, from an embedded assembly resource whose
 * name is stored base64-encoded. Get reads a length-prefixed UTF-16 string that starts at a given
 * byte offset in that table.
 */
namespace A
{
    using System;
    using System.Reflection;
    using System.Text;
    using System.IO;

    internal class StringTable
    {
        internal static readonly byte[] Data;

        static StringTable()
        {
            if (Data == null)
            {
                var encoded = "Q29tLlNpTGFicy5UaW1pbmcuRGV2aWNlLlNpNTMzMiQ=";
                var bytes = Convert.FromBase64String(encoded);
                var resourceName = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                Stream stream = Assembly.GetExecutingAssembly().
                    GetManifestResourceStream(resourceName);

                Data = OFA.RZ(97L, stream);
            }
        }

        internal static string Get(int offset)
        {
            int length = 0;

            // The top bits of the prefix set its size. 0 means a 1-byte length up to 127. 10 means
            // a 2-byte big-endian 14-bit length. 11 means a 4-byte 30-bit length. For example,
            // 0x81 0x02 gives (0x01 << 8) | 0x02 = 258.
            if ((StringTable.Data[offset] & 0x80) == 0)
            {
                length = StringTable.Data[offset];
                offset += 1;
            }
            else if ((StringTable.Data[offset] & 0x40) == 0)
            {
                length = (StringTable.Data[offset] & ~0x80) << 8;
                length |= StringTable.Data[offset + 1];
                offset += 2;
            }
            else
            {
                length = (StringTable.Data[offset] & ~0xC0) << 24;
                length |= StringTable.Data[offset + 1] << 16;
                length |= StringTable.Data[offset + 2] << 8;
                length |= StringTable.Data[offset + 3];
                offset += 4;
            }

            if (length < 1)
            {
                return string.Empty;
            }

            // The length counts bytes, not characters, so 258 bytes decode to 129 UTF-16
            // characters. Interning makes repeated calls share one instance.
            String text = Encoding.Unicode.GetString(StringTable.Data, offset, length);
            return String.Intern(text);
        }
    }
}
