/*
 * Turns an embedded resource stream into bytes by reading a small header and then, as its flag
 * bits require, DES-decrypting the rest, inflating it, or both. DecodeCore works in two static
 * MemoryStream buffers shared by all calls, so DecodeSynchronized wraps it in a lock. Decode
 * prefers that locked path and calls DecodeCore directly only when taking it raises
 * HostProtectionException.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;

namespace A {
    internal class ResourceDecoder {
        /// <summary>
        /// DecodeSynchronized holds this lock for the whole of DecodeCore, which guards both shared
        /// buffers.
        /// </summary>
        private static readonly object locker;

        private static readonly MemoryStream decryptedStream;

        private static readonly MemoryStream inflatedStream;

        static ResourceDecoder() {
            ResourceDecoder.decryptedStream = new MemoryStream(0);
            ResourceDecoder.inflatedStream = new MemoryStream(0);
            ResourceDecoder.locker = new object();
        }

        /// <summary>
        /// Parses the 16 hex digits after "PublicKeyToken=" into a long and reverses its
        /// BitConverter bytes, so on a little-endian machine "0123456789abcdef" gives 01 23 45 67
        /// 89 AB CD EF. A token whose first letter is n, a missing entry or any exception gives
        /// null.
        /// </summary>
        private static byte[] ExtractPublicKeyToken(Assembly asm) {
            byte[] token;
            try {
                string fullName = asm.FullName;
                int index = fullName.IndexOf("PublicKeyToken=");
                if (index < 0) {
                    index = fullName.IndexOf("publickeytoken=");
                }
                if (index >= 0) {
                    index += 15;
                    if (fullName[index] != 'n' && fullName[index] != 'N') {
                        string hex = fullName.Substring(index, 16);
                        long value = long.Parse(hex, NumberStyles.HexNumber);
                        byte[] bytes = BitConverter.GetBytes(value);
                        Array.Reverse(bytes);
                        token = bytes;
                    } else {
                        token = null;
                    }
                } else {
                    token = null;
                }
            } catch {
                token = null;
            }
            return token;
        }

        internal static byte[] DecodeSynchronized(Stream srcStream) {
            byte[] data;
            lock (ResourceDecoder.locker) {
                data = ResourceDecoder.DecodeCore(97, srcStream);
            }
            return data;
        }

        internal static byte[] Decode(long token, Stream srcStream) {
            byte[] data;
            try {
                data = ResourceDecoder.DecodeSynchronized(srcStream);
            } catch (HostProtectionException) {
                data = ResourceDecoder.DecodeCore(97, srcStream);
            }
            return data;
        }

        internal static byte[] DecodeCore(long token, Stream srcStream) {
            Stream source = srcStream;
            MemoryStream result = null;
            // Three header bytes are skipped. The fourth is inverted and read as flags: bit 2 asks
            // for decryption and bit 8 for inflation. A stored 0xF5 becomes 0xFF0A and sets both.
            // ReadByte's -1 at end of stream inverts to 0, so nothing is applied.
            for (int i = 1; i < 4; i++) {
                srcStream.ReadByte();
            }
            ushort flags = (ushort)srcStream.ReadByte();
            flags = (ushort)~flags;
            if ((flags & 2) != 0) {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] iv = new byte[8];
                // The IV and then the key, eight bytes each, follow the flag byte.
                srcStream.Read(iv, 0, 8);
                des.IV = iv;
                byte[] key = new byte[8];
                srcStream.Read(key, 0, 8);
                bool keyEmpty = true;
                foreach (byte b in key) {
                    if (b != 0) {
                        keyEmpty = false;
                        break;
                    }
                }
                // A stored key of all zero bytes is replaced by the assembly's token; if that is
                // null, the Key assignment below fails.
                if (keyEmpty) {
                    key = ResourceDecoder.ExtractPublicKeyToken(Assembly.GetExecutingAssembly());
                }
                des.Key = key;
                ResourceDecoder.decryptedStream.Position = 0;
                using (ICryptoTransform transform = des.CreateDecryptor()) {
                    int inputBlockSize = transform.InputBlockSize;
                    byte[] output = new byte[transform.OutputBlockSize];
                    byte[] input = new byte[inputBlockSize];
                    int position = (int)srcStream.Position;
                    // Every block except the last goes through TransformBlock. The remaining
                    // bytes, at most one block, go to TransformFinalBlock, which removes the
                    // padding.
                    while (position + inputBlockSize < srcStream.Length) {
                        srcStream.Read(input, 0, inputBlockSize);
                        int count = transform.TransformBlock(input, 0, inputBlockSize, output, 0);
                        ResourceDecoder.decryptedStream.Write(output, 0, count);
                        position += inputBlockSize;
                    }
                    srcStream.Read(input, 0, (int)(srcStream.Length - position));
                    byte[] last = transform.TransformFinalBlock(input, 0, (int)(srcStream.Length - position));
                    ResourceDecoder.decryptedStream.Write(last, 0, last.Length);
                    // Inflation below then reads the decrypted buffer, rewound to its start,
                    // instead of the source stream.
                    source = ResourceDecoder.decryptedStream;
                    source.Position = 0;
                    result = ResourceDecoder.decryptedStream;
                }
            }
            if ((flags & 8) != 0) {
                ResourceDecoder.inflatedStream.Position = 0;
                DeflateStream deflateStream = new DeflateStream(source, CompressionMode.Decompress);
                // Reads in 1000-byte chunks and stops after the first read that returns fewer
                // bytes than that.
                int bufferSize = 1000;
                byte[] buffer = new byte[bufferSize];
                int read;
                do {
                    read = deflateStream.Read(buffer, 0, bufferSize);
                    if (read > 0) {
                        ResourceDecoder.inflatedStream.Write(buffer, 0, read);
                    }
                } while (read >= bufferSize);
                result = ResourceDecoder.inflatedStream;
            }
            // With no flag set, the bytes after the header are returned as read. Otherwise the
            // buffer written last is copied out with ToArray.
            if (result != null) {
                return result.ToArray();
            } else {
                byte[] raw = new byte[srcStream.Length - srcStream.Position];
                srcStream.Read(raw, 0, raw.Length);
                return raw;
            }
        }
    }
}
