using System;
using System.IO;
using System.Reflection;

namespace A {
    internal class StringTable {
        internal readonly static byte[] Data;

        /// <summary>
        /// Loads and decodes the resource once; the resource name is stored base64 and decoded as
        /// UTF-8 before lookup.
        /// </summary>
        static StringTable() {
            if (Data == null) {
                String resSigStr = "RnJlZS5NaXNjJA==";
                byte[] resSigB64 = System.Convert.FromBase64String(resSigStr);
                resSigStr = System.Text.Encoding.UTF8.GetString(resSigB64, 0, resSigB64.Length);

                Stream resAsm = Assembly.GetExecutingAssembly().GetManifestResourceStream(resSigStr);
                Data = ResourceDecoder.Decode(97, resAsm);
            }
        }

        /// <summary>
        /// offset points at a length prefix: top bit clear gives a 1-byte length (0..127), 10 a
        /// 2-byte length of 14 bits, and 11 a 4-byte length of 30 bits. E.g. 0x81 0x04 is 260
        /// bytes, 130 UTF-16 characters.
        /// </summary>
        internal static String Get(int offset) {
            int strLen;

            if ((Data[offset] & 0x80) == 0) {
                strLen = Data[offset];
                offset++;
            } else if ((Data[offset] & 0x40) == 0) {
                strLen = (Data[offset] & ~0x80) << 8;
                strLen |= Data[offset + 1];
                offset += 2;
            } else {
                strLen = (Data[offset] & ~0xC0) << 24;
                strLen |= Data[offset + 1] << 16;
                strLen |= Data[offset + 2] << 8;
                strLen |= Data[offset + 3];
                offset += 4;
            }

            if (strLen <= 0)
                return String.Empty;
            String str = System.Text.Encoding.Unicode.GetString(Data, offset, strLen);
            // Interned, so repeated lookups of one offset return the same instance.
            return string.Intern(str);
        }

        /// <summary>
        /// The same lookup under the name that other files call it by.
        /// </summary>
        internal static String ZZ(int offset) {
            return Get(offset);
        }

        internal static String GetString(int offset) {
            return Get(offset);
        }
    }

    /// <summary>
    /// The string table under the name the Free library's files use; StringTable reads it.
    /// </summary>
    internal class UPL : StringTable {
    }
}

/// <summary>
/// The same name for the Free library's files outside namespace A (Free.Misc);
/// StringTable reads it.
/// </summary>
internal class UPL : A.StringTable {
}
