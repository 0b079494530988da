// Stand-in for the symmetric-encryption class library that the legacy chip-config loader names.
// The loader uses it only to open the encrypted chip-config resources, which stay hidden: this
// stand-in decrypts nothing and refuses every call.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.EncryptionClassLibrary
{
	public class Symmetric
	{
		public enum Provider
		{
			DES,
			RC2,
			Rijndael,
			TripleDES
		}

		private readonly Provider _provider;

		public Symmetric(Provider provider, bool useDefaultInitializationVector)
		{
			_provider = provider;
		}

		public Data Decrypt(Data encryptedData, Data key)
		{
			throw new CryptographicException("Encrypted " + _provider + " resources are not decoded in this build.");
		}
	}

	/// <summary>
	/// Bytes handed to and from Symmetric; ToString gives them as UTF-8 text.
	/// </summary>
	public class Data
	{
		private readonly byte[] _bytes;

		public Data(string text)
		{
			_bytes = Encoding.UTF8.GetBytes(text);
		}

		public Data(byte[] bytes)
		{
			_bytes = bytes;
		}

		public override string ToString()
		{
			return Encoding.UTF8.GetString(_bytes);
		}
	}
}
