/*
 * Turns a packed stream into plain bytes. It skips three header bytes and reads one flag byte,
 * which is bitwise inverted. Bit 0x0002 selects DES decryption, using an IV and key that follow in
 * the stream. Bit 0x0008 selects Deflate decompression of the result. Output goes through two
 * shared static MemoryStreams that are reset and reused on every call, and results are returned as
 * new arrays. The one-argument Certify_From_Stream holds lock_object for the whole run. If neither
 * flag is set, the rest of the stream is returned unchanged.
 */
using System;
using System.Reflection;
using System.IO;
using System.IO.Compression;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace secure.unknown
{
	internal class INTERNET_FILE
	{
		private static readonly Object lock_object;

		private static readonly int max_buffer_capacity;

		private static readonly int max_compression_multiplier;

		private static MemoryStream decryption_buffer;

		private static MemoryStream decompression_buffer;

		public INTERNET_FILE() {}

		static INTERNET_FILE()
		{
			INTERNET_FILE.decryption_buffer = null;
			INTERNET_FILE.decompression_buffer = null;
			INTERNET_FILE.max_buffer_capacity = Int32.MaxValue;
			INTERNET_FILE.max_compression_multiplier = Int32.MinValue;
			INTERNET_FILE.decryption_buffer = new MemoryStream(0);
			INTERNET_FILE.decompression_buffer = new MemoryStream(0);

			INTERNET_FILE.lock_object = new Object();
		}

		/// <summary>
		/// Returns the text of FullName before its first comma, or the whole name if there is none.
		/// </summary>
		private static String Get_DLL_Name(Assembly a)
		{
			String full_name = a.FullName;
			int comma_index = full_name.IndexOf(',');
			if (comma_index >= 0)
				full_name = full_name.Substring(0, comma_index);

			return full_name;
		}

		/// <summary>
		/// Finds the 16 hex digits after the public key token marker and parses them as one Int64.
		/// It then reverses the little-endian bytes so they come out in text order. For example,
		/// 0123456789abcdef yields bytes 01 23 45 67 89 ab cd ef. A missing marker, a null token or
		/// any parse failure returns null.
		/// </summary>
		private static byte[] Get_Public_Key(Assembly a)
		{
			try {
				String full_name = a.FullName;
				int key_target_index = full_name.IndexOf("PublicKeyToken=");
				if (key_target_index < 0)
					key_target_index = full_name.IndexOf("publickeytoken=");

				if (key_target_index < 0)
					return null;

				// 15 is the length of "publickeytoken="
				key_target_index += 15;

				// If the byte signature is 'null', there is no public key
				if (full_name[key_target_index] == 'n' || full_name[key_target_index] == 'N')
					return null;

				// Last 8 bytes of public key signature in Hex String
				String sigString = full_name.Substring(key_target_index, 16);

				// parse key from signature
				long key = Int64.Parse(sigString, System.Globalization.NumberStyles.HexNumber);

				// Convert 8 hex-encoded bytes to array
				byte[] temp = BitConverter.GetBytes(key);

				// Since x86/x64 is Little Endian, we must switch to Big Endian
				Array.Reverse(temp);

				return temp;
			}
			catch {}

			return null;
		}

		internal static byte[] Certify_From_Stream(Stream s)
		{
			lock (lock_object) {
				// The lock covers only this path. The two-argument overload, when called directly,
				// runs without it.
				return Certify_From_Stream(97, s);
			}
		}

		internal static byte[] Certify_With_Fallback(long trigger_code, Stream s)
		{
			try {
				return Certify_From_Stream(s);
			}
			catch (HostProtectionException) {
				// On HostProtectionException the stream is processed again without the lock,
				// starting from wherever the first attempt left its position.
				return Certify_From_Stream(97, s);
			}
		}

		internal static byte[] Certify_From_Stream(long trigger_code, Stream s)
		{
			Stream output_stream = s;
			MemoryStream output_memory_stream = null;

			{
				Int32 unique_int;
				for (unique_int = 1; unique_int < 4; ++unique_int) {
					// throwaway the first 3 bytes
					Int32 junk = s.ReadByte();
				}
			}

			// read the compression and encryption flags
			UInt16 temp = (UInt16)s.ReadByte();
			// Inverting makes the stored flag byte the complement of the active bits. For example,
			// 0xF5 becomes 0x...0A, which sets both bits. A ReadByte of -1 at end of stream
			// inverts to 0, so no flags are set.
			temp = (UInt16)~temp;

			if ((temp & 0x0002) != 0) {
				// Set up DES
				DESCryptoServiceProvider Crypto = new DESCryptoServiceProvider();

				// Initialization Vector is embedded in the file
				byte[] IV = new byte[8];
				int temp1 = s.Read(IV, 0, 8);
				Crypto.IV = IV;

				// Get the key
				byte[] Key = new byte[8];
				// The IV and key come straight after the flag byte, making 20 header bytes in
				// total. If all key bytes are zero, the key is taken from the executing assembly's
				// public key token instead.
				int temp2 = s.Read(Key, 0, 8);
				bool allZero = true;
				foreach (byte b in Key) {
					if (b != 0) {
						allZero = false;
						break;
					}
				}
				if (allZero)
					Key = Get_Public_Key(Assembly.GetExecutingAssembly());
				Crypto.Key = Key;

				if (decryption_buffer == null) {
					if (max_buffer_capacity == Int32.MaxValue) {
						decryption_buffer.Capacity = (Int32)s.Length;
					}
					else {
						decryption_buffer.Capacity = max_buffer_capacity;
					}
				}
				decryption_buffer.Position = 0;
				decryption_buffer.SetLength(0);

				// This could be parallelized, but probably not worth the overhead
				ICryptoTransform Transform = Crypto.CreateDecryptor();
				int InputBlockSize = Transform.InputBlockSize;
				int OutputBlockSize = Transform.OutputBlockSize;
				byte[] Output_Buffer = new byte[OutputBlockSize];
				byte[] Input_Buffer = new byte[InputBlockSize];
				int Index = (Int32)s.Position;

				// Full blocks are decrypted while more than one block's worth remains. The rest
				// always goes to TransformFinalBlock. For example, with a length of 44, Index runs
				// 20, 28 and 36, and the last 8 bytes become the final block.
				while (Index + InputBlockSize < s.Length)
				{
					s.Read(Input_Buffer, 0, InputBlockSize);
					int Num_Bytes_Decrypted = Transform.TransformBlock(Input_Buffer, 0, InputBlockSize, Output_Buffer, 0);
					decryption_buffer.Write(Output_Buffer, 0, Num_Bytes_Decrypted);
					Index += InputBlockSize;
				}

				int Bytes_Left = s.Read(Input_Buffer, 0, (Int32)(s.Length - Index));
				byte[] Last_Block = Transform.TransformFinalBlock(Input_Buffer, 0, (Int32)(s.Length - Index));
				decryption_buffer.Write(Last_Block, 0, Last_Block.Length);

				// Decompression reads from the start of the decrypted data.
				output_stream = decryption_buffer;
				output_stream.Position = 0;
				output_memory_stream = decryption_buffer;
			}

			if ((temp & 0x0008) != 0) {
				if (decompression_buffer == null) {
					if (max_compression_multiplier == Int32.MinValue) {
						decompression_buffer.Capacity = ((Int32)output_stream.Length) * 2;
					}
					else {
						decompression_buffer.Capacity = max_compression_multiplier;
					}
				}
				decompression_buffer.Position = 0;
				decompression_buffer.SetLength(0);
				// Inflate the (possibly decrypted) stream
				DeflateStream decompress = new DeflateStream(output_stream, CompressionMode.Decompress);
				// Assume all compression is done with 1000 byte buffer
				int buffer_size = 1000;
				byte[] compression_buffer = new byte[buffer_size];
				int bytes_read;
				do {
					bytes_read = decompress.Read(compression_buffer, 0, buffer_size);
					if (bytes_read > 0) {
						decompression_buffer.Write(compression_buffer, 0, bytes_read);
					}
				} while (bytes_read >= buffer_size);
				output_memory_stream = decompression_buffer;
			}

			// ToArray copies the shared buffer, so the returned bytes are not changed when a later
			// call reuses that buffer.
			if (output_memory_stream != null)
				return output_memory_stream.ToArray();
			else {
				byte[] temp_bin = new byte[s.Length - s.Position];
				int dumb_int = s.Read(temp_bin, 0, temp_bin.Length);
				return temp_bin;
			}
		}
	}
}
