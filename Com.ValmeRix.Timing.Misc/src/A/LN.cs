using System;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace A {
    internal class LN {
        internal static readonly byte[] E;
        static LN () {
            if (LN.E == null) {
                string resourceName = "Q29tLlNpTGFicy5UaW1pbmcuTWlzYyQ=";
                var bytes = Convert.FromBase64String (resourceName);
                resourceName = Encoding.UTF8.GetString (bytes, 0, bytes.Length);
                var manifestResourceStream = Assembly.GetExecutingAssembly ().GetManifestResourceStream (resourceName);
                // The decoded name selects an embedded resource whose stream UN.V turns into the
                // string table.
                E = UN.V (97L, manifestResourceStream);
            }
        }
        /// <summary>
        /// E is a byte offset into the table, where a length prefix of one, two or four bytes comes
        /// first. A clear high bit holds 0 to 127, bits 10 hold 14 bits and bits 11 hold 30 bits.
        /// The length counts UTF-16 bytes, so 0x81 0x02 gives 258 bytes, 129 characters.
        /// </summary>
        internal static string H(int E) {
            int len;
            if ((LN.E[E] & 128) == 0) {
                // single byte length
                len = LN.E[E];
                E++;
            } else if ((LN.E[E] & 64) == 0) {
                // two byte length
                len = (LN.E[E] & ~(0x80)) << 8;
                len |= LN.E[E+1];
                E += 2;
            } else {
                // four byte length
                len = (LN.E[E] & ~(0xC0)) << 24;
                len |= LN.E[E+1] << 16;
                len |= LN.E[E+2] << 8;
                len |= LN.E[E+3];
                E += 4;
            }
            if (len < 1) return string.Empty;
            string s = Encoding.Unicode.GetString (LN.E, E, len);
            // Interning makes repeated lookups of one offset share a single string instance.
            return string.Intern (s);
        }

        /// <summary>
        /// The same lookup under the name that other files call it by.
        /// </summary>
        internal static string ZZ(int E) {
            return H (E);
        }
    }

    /// <summary>
    /// The base library's string table under the name its files use; LN reads it.
    /// </summary>
    internal class IIL : LN {
    }
}
