/*
 * Reads a resource stream with a short header, optionally DES-decrypts and then
 * deflate-decompresses the rest, and returns the resulting bytes. Decode takes a shared lock and
 * calls DecodeCore, which reads the header byte first, then each stage in turn: decryption feeds
 * its output to inflation when both are flagged. Both stages reuse static MemoryStreams, so calls
 * must not overlap, and each call resets the buffers before use.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using System.IO;
namespace Com.ValmeRix.Timing.Device.Common1.Resources
{
    internal class ResourceDecoder
    {
    	
    	/// <summary>
    	/// Guards DecryptBuffer and InflateBuffer, which every decode reuses.
    	/// </summary>
    	private static readonly Object SyncRoot;
    	private static readonly Int32 DecryptCapacity;
    	private static readonly Int32 InflateCapacity;
    	private static readonly MemoryStream DecryptBuffer;
    	private static readonly MemoryStream InflateBuffer;
    	static ResourceDecoder()
    	{
    		DecryptBuffer = null;
    		InflateBuffer = null;
    		DecryptCapacity = Int32.MaxValue;
    		InflateCapacity = Int32.MinValue;
    		DecryptBuffer = new MemoryStream(0);
    		InflateBuffer = new MemoryStream(0);
    		SyncRoot = new Object();
    	}
    	
    	private static String GetSimpleName(System.Reflection.Assembly assembly)
    	{
    		String fullName = assembly.FullName;
    		var i = fullName.IndexOf(',');
    		if(i >= 0)
    			fullName = fullName.Substring(0,i);
    		return fullName;
    	}
    	
    	/// <summary>
    	/// Returns null when the full name has no token, when the token reads "null", or when
    	/// parsing throws.
    	/// </summary>
    	private static Byte[] GetPublicKeyToken(System.Reflection.Assembly assembly)
    	{
    		try
    		{
    			String fullName = assembly.FullName;
    			var i = fullName.IndexOf("PublicKeyToken=");
    			if(i < 0)
    				i = fullName.IndexOf("publickeytoken=");
    			if(i < 0)
    				return null;
    			// Skips past the 15 characters of "PublicKeyToken=" to the first hex digit.
    			i += 15;
    			
    			if(fullName[i] == 'n' || fullName[i] == 'N')
    				return null;
    			String keyToken = fullName.Substring(i, 16);
    			// The 16 hex digits are parsed as one Int64; on a little-endian machine GetBytes
    			// reverses them, so the Reverse below restores string order, e.g.
    			// "0123456789abcdef" gives 01 23 45 67 89 AB CD EF.
    			var value = Int64.Parse(keyToken, NumberStyles.HexNumber);
    			var token = BitConverter.GetBytes(value);
    			Array.Reverse(token);
    			return token;
    		}
    		catch
    		{
    		}
    		return null;
    	}
    	
    	/// <summary>
    	/// The lock is held for the whole decode because the static buffers are overwritten on each
    	/// call.
    	/// </summary>
    	internal static Byte[] Decode(Stream source)
    	{
    		Byte[] retVal;
    		lock(SyncRoot)
    			retVal = DecodeCore(97, source);
    		return retVal;
    	}	
    	
    	internal static Byte[] DecodeWithFallback(Int64 flags, Stream source)
    	{
    		try
    		{
    			return Decode(source);
    		}
    		catch(System.Security.HostProtectionException)
    		{
    			return DecodeCore(97, source);
    		}
    	}
    	
    	/// <summary>
    	/// Bytes two to four are discarded; only the fourth byte's complement is used as flags,
    	/// e.g. 0xF5 becomes 0xFF0A, setting both 0x2 (decrypt) and 0x8 (inflate). At end of stream
    	/// ReadByte's -1 casts to 0xFFFF, whose complement sets neither flag.
    	/// </summary>
    	internal static Byte[] DecodeCore(Int64 flags, Stream source)
    	{
    		Stream input = source;
    		MemoryStream result = null;
    		for(var i = 1; i < 4; i++)
    			source.ReadByte();
    		UInt16 header = (UInt16)source.ReadByte();
    		header = (UInt16)~header;
    		
    		if((header & 0x2) !=0)
    		{
    			var des = new global::System.Security.Cryptography.DESCryptoServiceProvider();
    			Byte[] IV = new Byte[0x8];
    			source.Read(IV, 0x0, 0x8);
    			des.IV = IV;
    			Byte[] key = new Byte[0x8];
    			source.Read(key, 0x0, 0x8);
    			// A key of eight zero bytes is replaced by the executing assembly's public key
    			// token.
    			Boolean useProgramKey = true;
    			foreach(var b in key)
    			{
    				if(b != 0x0)
    				{
    					useProgramKey = false;
    					break;
    				}
    			}
    			if(useProgramKey)
    				key = GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
    			des.Key = key;
    			if(DecryptBuffer == null)
    				if(DecryptCapacity == Int32.MaxValue)
    					DecryptBuffer.Capacity = (Int32)source.Length;
    				else
    					DecryptBuffer.Capacity = DecryptCapacity;
    			DecryptBuffer.Position = 0x0;
    			DecryptBuffer.SetLength(0x0);
    			Int32 num;
    			
    			{
    				global::System.Security.Cryptography.ICryptoTransform decryptor = des.CreateDecryptor();
    				{
    					var inputBlockSize = decryptor.InputBlockSize;
    					var outputBlock = new Byte[decryptor.OutputBlockSize];
    					{
    						var inputBlock = new Byte[decryptor.InputBlockSize];
    						{
    							var position = (Int32)source.Position;
    							{
    								Int32 written;
    								// The strict less-than leaves the last block, even a full one,
    								// for TransformFinalBlock, which removes the padding; e.g. 24
    								// remaining bytes give two TransformBlock calls and one final
    								// block of 8.
    								for(; position + inputBlockSize < source.Length; position += inputBlockSize)
    								{
    									var _ = source.Read(inputBlock, 0x0, inputBlockSize);
    									written = decryptor.TransformBlock(inputBlock, 0x0,  inputBlockSize, outputBlock, 0x0);
    									DecryptBuffer.Write(outputBlock, 0x0, written);
    								}
    								num = source.Read(inputBlock, 0x0, (Int32)(source.Length - position));
    								var finalBlock = decryptor.TransformFinalBlock(inputBlock, 0x0, (Int32)(source.Length - position));
    								DecryptBuffer.Write(finalBlock, 0x0, finalBlock.Length);
    								input = DecryptBuffer;
    								input.Position = 0x0;
    								result = DecryptBuffer;
    							}
    						}
    					}
    				}
    			}
    		}
    		

    		if((header & 0x8) != 0)
    		{
    			if(InflateBuffer == null)
    				if(InflateCapacity == Int32.MinValue)
    					InflateBuffer.Capacity = (Int32)input.Length * 2;
    				else
    					InflateBuffer.Capacity = InflateCapacity;
    			InflateBuffer.Position = 0x0;
    			InflateBuffer.SetLength(0x0);
    			// Inflation reads the decrypted buffer when decryption ran, otherwise the source
    			// from its current position.
    			var inflater = new global::System.IO.Compression.DeflateStream(input, global::System.IO.Compression.CompressionMode.Decompress);
    			var bufferSize = 1000;
    			var buffer = new Byte[bufferSize];
    			Int32 read;
    			do
    			{
    				read = inflater.Read(buffer, 0x0, bufferSize);
    				if(read > 0)
    					InflateBuffer.Write(buffer, 0x0, read);
    			}
    			while(read > 0);
    			result = InflateBuffer;
    		}	
    		
    		// ToArray copies the contents, so the caller's array is unaffected when the next call
    		// resets the shared buffer.
    		if(result != null)
    			return result.ToArray();
    		// With neither flag set, the bytes after the header are returned unchanged.
    		Byte[] plain = new Byte[source.Length - source.Position];
    		source.Read(plain, 0x0, plain.Length);
    		return plain;
    	}
    }
}
