/*
 * Turns a resource stream into a byte array. After skipping a three-byte header, it reads a flags
 * byte and inverts it; one bit selects DES decryption of the rest of the stream, and another
 * selects Deflate inflation, applied after decryption when both are set. Both stages write into
 * static MemoryStreams that are reset and reused on every call, so DecodeLocked serialises callers
 * on a shared lock object. DecodeResource repeats the decode without the lock when the locked path
 * throws HostProtectionException. When neither bit is set, the remaining input bytes are returned
 * unchanged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.IO.Compression;

namespace PrivateImplementationDetails
{
    internal class ResourceDecoder
    {
        /// <summary>
        /// Guards the two shared buffers below against concurrent decodes.
        /// </summary>
        private static readonly object SyncRoot;
        #region Private 字段
        /// <summary>
        /// The sentinel int.MaxValue means the decrypt buffer is sized from the input length;
        /// int.MinValue in InflateCapacity means twice the source length.
        /// </summary>
        private static readonly int DecryptCapacity;
        private static readonly int InflateCapacity;
        /// <summary>
        /// These buffers are reused on every call; results leave through ToArray, which copies
        /// them, so callers never see later reuse.
        /// </summary>
        private static readonly MemoryStream DecryptBuffer;
        private static readonly MemoryStream InflateBuffer;
        private static readonly byte Reserved;
        #endregion
        static ResourceDecoder()
        {
            ResourceDecoder.DecryptBuffer = null;
            ResourceDecoder.InflateBuffer = null;
            ResourceDecoder.DecryptCapacity = int.MaxValue;
            ResourceDecoder.InflateCapacity = -2147483648;
            ResourceDecoder.DecryptBuffer = new MemoryStream(0);
            ResourceDecoder.InflateBuffer = new MemoryStream(0);
            ResourceDecoder.SyncRoot = new object();
        }
        private static string GetAssemblyShortName(Assembly assembly)
        {
            string fullName = assembly.FullName;
            int index = fullName.IndexOf(',');
            if (index >= 0)
            {
                fullName = fullName.Substring(0, index);
            }
            return fullName;
        }
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string fullName = assembly.FullName;
                // The token marker is looked up in both casings.
                int index = fullName.IndexOf("PublicKeyToken=");
                if (index < 0)
                {
                    index = fullName.IndexOf("publickeytoken=");
                }
                if (index < 0)
                {
                    return null;
                }
                // Skips the 15 characters of "PublicKeyToken=" to reach the value.
                index += 15;
                // A value starting with 'n' means the assembly has no token, so there is nothing
                // to return.
                if (fullName[index] == 'n' || fullName[index] == 'N')
                {
                    return null;
                }
                // The 16 hex digits are parsed as one 64-bit number. Reversing its bytes on a
                // little-endian machine restores text order, so "0123456789abcdef" gives 01 23 45
                // 67 89 ab cd ef.
                string s = fullName.Substring(index, 16);
                long value = long.Parse(s, NumberStyles.HexNumber);
                byte[] bytes = BitConverter.GetBytes(value);
                Array.Reverse(bytes);
                return bytes;
            }
            catch
            {
            }
            // A parse failure, such as fewer than 16 characters after the marker, also ends here
            // with null.
            return null;
        }
        internal static byte[] DecodeLocked(Stream input)
        {
            byte[] result;
            lock (ResourceDecoder.SyncRoot)
            {
                result = ResourceDecoder.DecodeStream(97L, input);
            }
            return result;
        }
        internal static byte[] DecodeResource(long version, Stream input)
        {
            try
            {
                return ResourceDecoder.DecodeLocked(input);
            }
            catch (System.Security.HostProtectionException)
            {
            }
            return ResourceDecoder.DecodeStream(97L, input);
        }
        internal static byte[] DecodeStream(long version, Stream input)
        {
            Stream source = input;
            MemoryStream output = null;
            // The loop runs for i = 1, 2 and 3, skipping three header bytes.
            for (int i = 1; i < 4; i++)
            {
                input.ReadByte();
            }
            ushort flags = (ushort)input.ReadByte();
            // The stored byte is the bitwise complement of the flags. Bit 2 selects decryption and
            // bit 8 selects inflation.
            flags = (ushort)(~flags);
            if ((flags & 2) > 0)
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] iv = new byte[8];
                // An 8-byte IV and then an 8-byte key follow the flags byte.
                input.Read(iv, 0, 8);
                des.IV = iv;
                byte[] key = new byte[8];
                input.Read(key, 0, 8);
                bool keyIsEmpty = true;
                for (int j = 0; j < key.Length; j++)
                {
                    if (key[j] != 0)
                    {
                        keyIsEmpty = false;
                        break;
                    }
                }
                // When the stored key bytes are all zero, the executing assembly's public key
                // token is used as the key instead, so that assembly must carry a token.
                if (keyIsEmpty)
                {
                    key = ResourceDecoder.GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }
                des.Key = key;
                if (ResourceDecoder.DecryptBuffer == null)
                {
                    if (ResourceDecoder.DecryptCapacity == 2147483647)
                    {
                        ResourceDecoder.DecryptBuffer.Capacity = (int)input.Length;
                    }
                    else
                    {
                        ResourceDecoder.DecryptBuffer.Capacity = ResourceDecoder.DecryptCapacity;
                    }
                }
                // The shared buffer is emptied first, so nothing from an earlier call remains in
                // it.
                ResourceDecoder.DecryptBuffer.Position = 0L;
                ResourceDecoder.DecryptBuffer.SetLength(0L);
                ICryptoTransform decryptor = des.CreateDecryptor();
                int inputBlockSize = decryptor.InputBlockSize;
                int outputBlockSize = decryptor.OutputBlockSize;
                byte[] outputBlock = new byte[decryptor.OutputBlockSize];
                byte[] inputBlock = new byte[decryptor.InputBlockSize];
                int position = (int)input.Position;
                // Full blocks are transformed only while more bytes lie beyond them, so the last
                // block is kept for TransformFinalBlock. With 8-byte blocks and 24 bytes left, two
                // blocks go through TransformBlock and the last 8 bytes through the final call.
                while ((long)(position + inputBlockSize) < input.Length)
                {
                    input.Read(inputBlock, 0, inputBlockSize);
                    int count = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                    ResourceDecoder.DecryptBuffer.Write(outputBlock, 0, count);
                    position += inputBlockSize;
                }
                input.Read(inputBlock, 0, (int)(input.Length - (long)position));
                // TransformFinalBlock handles the last partial or full block, and the cipher's
                // padding is removed from its output.
                byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(input.Length - (long)position));
                ResourceDecoder.DecryptBuffer.Write(finalBlock, 0, finalBlock.Length);
                // The decrypted bytes become the input for inflation and are also the result if no
                // inflation follows.
                source = ResourceDecoder.DecryptBuffer;
                source.Position = 0L;
                output = ResourceDecoder.DecryptBuffer;
            }
            if ((flags & 8) > 0)
            {
                if (ResourceDecoder.InflateBuffer == null)
                {
                    if (ResourceDecoder.InflateCapacity == -2147483648)
                    {
                        ResourceDecoder.InflateBuffer.Capacity = (int)source.Length * 2;
                    }
                    else
                    {
                        ResourceDecoder.InflateBuffer.Capacity = ResourceDecoder.InflateCapacity;
                    }
                }
                ResourceDecoder.InflateBuffer.Position = 0L;
                ResourceDecoder.InflateBuffer.SetLength(0L);
                // Inflates from the decrypted buffer, or from the raw input just past the header
                // when no decryption took place.
                DeflateStream deflateStream = new DeflateStream(source, CompressionMode.Decompress);
                int bufferSize = 1000;
                byte[] buffer = new byte[bufferSize];
                int read;
                do
                {
                    // Data is read in 1000-byte chunks, and the loop ends on the first read that
                    // returns fewer than 1000 bytes.
                    read = deflateStream.Read(buffer, 0, bufferSize);
                    if (read > 0)
                    {
                        ResourceDecoder.InflateBuffer.Write(buffer, 0, read);
                    }
                }
                while (read >= bufferSize);
                output = ResourceDecoder.InflateBuffer;
            }
            if (output != null)
            {
                return output.ToArray();
            }
            // With neither flag set, everything after the four header bytes is returned as read.
            byte[] rest = new byte[checked(input.Length - input.Position)];
            input.Read(rest, 0, rest.Length);
            return rest;
        }
    }
}
