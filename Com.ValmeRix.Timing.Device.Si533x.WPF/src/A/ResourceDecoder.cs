/*
 * Rebuilds a stored resource's bytes. After three skipped bytes, one header byte is inverted into
 * flags that turn on DES decryption and then Deflate decompression, each stage feeding the next
 * through shared static buffers. Decode holds a lock around this work; when neither flag is set,
 * the rest of the input is returned unchanged.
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
		private static readonly object Sync_Lock = new object();
		/// <summary>
		/// These buffers are reused and cleared on each call, so the result is copied out with
		/// ToArray.
		/// </summary>
		private static readonly MemoryStream Decrypted_Buffer = new MemoryStream(0);
		private static readonly MemoryStream Inflated_Buffer = new MemoryStream(0);

		/// <summary>
		/// Parses the 16 hex digits after PublicKeyToken= into eight bytes. It reverses
		/// BitConverter's little-endian output so the bytes follow the text order, and returns null
		/// if there is no token, the token is null, or parsing fails.
		/// </summary>
		private static byte[] Get_Public_Key_Token(Assembly assembly) {
			try {
				string fullName = assembly.FullName;
				int index = fullName.IndexOf("PublicKeyToken=");
				if (index < 0) {
					index = fullName.IndexOf("publickeytoken=");
				}
				if (index < 0) {
					return null;
				}
				index += 15;
				if (fullName[index] == 'n' || fullName[index] == 'N') {
					return null;
				}
				string tokenText = fullName.Substring(index, 16);
				long token = long.Parse(tokenText, NumberStyles.HexNumber);
				byte[] tokenBytes = BitConverter.GetBytes(token);
				Array.Reverse(tokenBytes);
				return tokenBytes;
			} catch {
			}
			return null;
		}

		internal static byte[] Decode(Stream input) {
			lock (Sync_Lock) {
				return Decode_Unlocked(97L, input);
			}
		}

		internal static byte[] Decode_Safe(long tag, Stream input) {
			try {
				return Decode(input);
			} catch (HostProtectionException) {
				return Decode_Unlocked(97L, input);
			}
		}

		internal static byte[] Decode_Unlocked(long tag, Stream input) {
			Stream source = input;
			MemoryStream result = null;
			for (int i = 1; i < 4; i++) {
				input.ReadByte();
			}
			ushort flags = (ushort)input.ReadByte();
			// Bit 2 of the inverted byte turns on decryption and bit 8 turns on inflation; for
			// example, a stored 0xF5 inverts to 0xFF0A, which sets both bits.
			flags = (ushort)~flags;
			if ((flags & 2) != 0) {
				DESCryptoServiceProvider des = new DESCryptoServiceProvider();
				byte[] iv = new byte[8];
				input.Read(iv, 0, 8);
				des.IV = iv;
				byte[] key = new byte[8];
				input.Read(key, 0, 8);
				bool keyIsEmpty = true;
				foreach (byte value in key) {
					if (value != 0) {
						keyIsEmpty = false;
						break;
					}
				}
				if (keyIsEmpty) {
					key = Get_Public_Key_Token(Assembly.GetExecutingAssembly());
				}
				des.Key = key;
				Decrypted_Buffer.Position = 0L;
				Decrypted_Buffer.SetLength(0L);
				ICryptoTransform transform = des.CreateDecryptor();
				int inputBlockSize = transform.InputBlockSize;
				byte[] outputBlock = new byte[transform.OutputBlockSize];
				byte[] inputBlock = new byte[inputBlockSize];
				int position = (int)input.Position;
				// Only blocks with more data after them are transformed here, so
				// TransformFinalBlock receives the last one to eight bytes and strips the padding.
				for (; position + inputBlockSize < input.Length; position += inputBlockSize) {
					input.Read(inputBlock, 0, inputBlockSize);
					int written = transform.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
					Decrypted_Buffer.Write(outputBlock, 0, written);
				}
				input.Read(inputBlock, 0, (int)(input.Length - position));
				byte[] finalBlock = transform.TransformFinalBlock(inputBlock, 0, (int)(input.Length - position));
				Decrypted_Buffer.Write(finalBlock, 0, finalBlock.Length);
				source = Decrypted_Buffer;
				source.Position = 0L;
				result = Decrypted_Buffer;
			}
			if ((flags & 8) != 0) {
				Inflated_Buffer.Position = 0L;
				Inflated_Buffer.SetLength(0L);
				// Reads the decrypted buffer when bit 2 was set; otherwise it reads the input from
				// its current position.
				DeflateStream inflater = new DeflateStream(source, CompressionMode.Decompress);
				int bufferSize = 1000;
				byte[] buffer = new byte[bufferSize];
				int read;
				do {
					read = inflater.Read(buffer, 0, bufferSize);
					if (read > 0) {
						Inflated_Buffer.Write(buffer, 0, read);
					}
				} while (read > 0);
				result = Inflated_Buffer;
			}
			if (result != null) {
				return result.ToArray();
			}
			byte[] raw = new byte[input.Length - input.Position];
			input.Read(raw, 0, raw.Length);
			return raw;
		}
	}
}
