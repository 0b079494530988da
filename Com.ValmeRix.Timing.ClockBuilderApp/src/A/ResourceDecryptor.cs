using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;

namespace A;

/// <summary>
/// Unpacks an embedded resource stream whose short header says whether the payload is
/// DES-encrypted, deflate-compressed, both, or neither.
/// </summary>
internal class ResourceDecryptor
{
	private static readonly object SyncRoot;

	private static readonly int DecryptBufferCapacity;

	private static readonly int InflateBufferCapacity;

	private static readonly MemoryStream DecryptBuffer;

	private static readonly MemoryStream InflateBuffer;

	static ResourceDecryptor()
	{
		DecryptBuffer = null;
		InflateBuffer = null;
		DecryptBufferCapacity = int.MaxValue;
		InflateBufferCapacity = int.MinValue;
		DecryptBuffer = new MemoryStream(0);
		InflateBuffer = new MemoryStream(0);
		SyncRoot = new object();
	}

	/// <summary>
	/// Returns the 8-byte public key token parsed from the assembly's full name, or null if the
	/// name has no token, the token is "null", or parsing fails.
	/// </summary>
	private static byte[] GetPublicKeyToken(Assembly assembly)
	{
		try
		{
			string fullName = assembly.FullName;
			int num = fullName.IndexOf("PublicKeyToken=");
			if (num < 0)
			{
				num = fullName.IndexOf("publickeytoken=");
			}
			if (num < 0)
			{
				return null;
			}
			// Moves past the 15 characters of "PublicKeyToken=".
			num += 15;
			if (fullName[num] == 'n' || fullName[num] == 'N')
			{
				return null;
			}
			// 16 hex digits make 8 bytes. The reverse puts the bytes in the order they appear in
			// the text on a little-endian machine.
			string value = fullName.Substring(num, 16);
			long token = long.Parse(value, System.Globalization.NumberStyles.HexNumber);
			byte[] bytes = BitConverter.GetBytes(token);
			Array.Reverse(bytes);
			return bytes;
		}
		catch
		{
		}
		return null;
	}

	/// <summary>
	/// Both shared buffers are reused across calls, so a lock keeps two readers from overwriting
	/// each other's output.
	/// </summary>
	internal static byte[] ReadResource(Stream input)
	{
		lock (SyncRoot)
		{
			return ReadResourceCore(97L, input);
		}
	}

	internal static byte[] ReadResource(long reserved, Stream input)
	{
		try
		{
			return ReadResource(input);
		}
		catch (System.Security.HostProtectionException)
		{
			// If the lock is refused by host protection, this runs without it, so concurrent
			// callers can share the buffers.
			return ReadResourceCore(97L, input);
		}
	}

	internal static byte[] ReadResourceCore(long reserved, Stream input)
	{
		Stream stream = input;
		MemoryStream memoryStream = null;
		// Skips the first three header bytes; only the fourth byte carries flags.
		for (int i = 1; i < 4; i++)
		{
			input.ReadByte();
		}
		ushort flags = (ushort)input.ReadByte();
		// The flag byte is stored inverted: bit 2 means decrypt, bit 8 means inflate.
		flags = (ushort)(~flags);
		if ((flags & 2) != 0)
		{
			DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
			byte[] iv = new byte[8];
			// The IV and key follow the flag byte, 8 bytes each, in that order.
			input.Read(iv, 0, 8);
			dESCryptoServiceProvider.IV = iv;
			byte[] key = new byte[8];
			input.Read(key, 0, 8);
			bool keyIsEmpty = true;
			foreach (byte b in key)
			{
				if (b != 0)
				{
					keyIsEmpty = false;
					break;
				}
			}
			// If the stored key bytes are all zero, the assembly's public key token is used
			// instead. A null token makes setting Key throw.
			if (keyIsEmpty)
			{
				key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
			}
			dESCryptoServiceProvider.Key = key;
			if (DecryptBuffer == null)
			{
				if (DecryptBufferCapacity == int.MaxValue)
				{
					DecryptBuffer.Capacity = (int)input.Length;
				}
				else
				{
					DecryptBuffer.Capacity = DecryptBufferCapacity;
				}
			}
			DecryptBuffer.Position = 0L;
			DecryptBuffer.SetLength(0L);
			ICryptoTransform cryptoTransform = dESCryptoServiceProvider.CreateDecryptor();
			int inputBlockSize = cryptoTransform.InputBlockSize;
			byte[] outputBlock = new byte[cryptoTransform.OutputBlockSize];
			byte[] inputBlock = new byte[cryptoTransform.InputBlockSize];
			int position;
			// Stops while a block is still left so the last block goes through
			// TransformFinalBlock, which strips the padding. For example, with length 100 and data
			// starting at 20, nine blocks loop and the last 8 bytes are final.
			for (position = (int)input.Position; position + inputBlockSize < input.Length; position += inputBlockSize)
			{
				input.Read(inputBlock, 0, inputBlockSize);
				int count = cryptoTransform.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
				DecryptBuffer.Write(outputBlock, 0, count);
			}
			input.Read(inputBlock, 0, (int)(input.Length - position));
			byte[] finalBlock = cryptoTransform.TransformFinalBlock(inputBlock, 0, (int)(input.Length - position));
			DecryptBuffer.Write(finalBlock, 0, finalBlock.Length);
			stream = DecryptBuffer;
			stream.Position = 0L;
			memoryStream = DecryptBuffer;
		}
		// When both flags are set, this inflates the decrypted buffer, not the raw input.
		if ((flags & 8) != 0)
		{
			if (InflateBuffer == null)
			{
				if (InflateBufferCapacity == int.MinValue)
				{
					InflateBuffer.Capacity = (int)stream.Length * 2;
				}
				else
				{
					InflateBuffer.Capacity = InflateBufferCapacity;
				}
			}
			InflateBuffer.Position = 0L;
			InflateBuffer.SetLength(0L);
			DeflateStream deflateStream = new DeflateStream(stream, CompressionMode.Decompress);
			int bufferSize = 1000;
			byte[] buffer = new byte[bufferSize];
			int read;
			do
			{
				read = deflateStream.Read(buffer, 0, bufferSize);
				if (read > 0)
				{
					InflateBuffer.Write(buffer, 0, read);
				}
			}
			while (read >= bufferSize);
			memoryStream = InflateBuffer;
		}
		if (memoryStream != null)
		{
			// ToArray returns a copy, so the shared buffer can be reused on the next call.
			return memoryStream.ToArray();
		}
		// With neither flag set, the rest of the stream after the header is returned unchanged.
		byte[] result = new byte[input.Length - input.Position];
		input.Read(result, 0, result.Length);
		return result;
	}
}
