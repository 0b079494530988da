/*
 * Encrypts strings with Rijndael and returns Base64 text, and Decrypt reverses this. Both the key
 * and the IV are derived from the password and a fixed salt. Both directions rebuild the same
 * algorithm from the password, so text only decrypts with the password it was encrypted with. Null
 * or empty input gives an empty string.
 */
namespace A {
	using System;
	using System.IO;
	using System.Security.Cryptography;
	using System.Text;

public static class StringEncryption {
	private static readonly byte [] Salt = Encoding.ASCII.GetBytes ("<salt-placeholder>"); //At least 8 bytes long
	public static string Encrypt (string plainText, string password) {
		var algorithm = CreateAlgorithm (password);
		// The empty check runs after key derivation, so a null password still throws even for
		// empty text.
		if (plainText == null || plainText == "")
			return "";
		byte [] encrypted;
		using (var encryptor = algorithm.CreateEncryptor (algorithm.Key, algorithm.IV))
			encrypted = Transform (Encoding.UTF8.GetBytes (plainText), encryptor);
		return Convert.ToBase64String (encrypted);
	}
	public static string Decrypt (string cipherText, string password) {
		try {
			var algorithm = CreateAlgorithm (password);
			if (cipherText == null || cipherText == "")
				return "";
			byte [] decrypted;
			using (var decryptor = algorithm.CreateDecryptor (algorithm.Key, algorithm.IV))
				decrypted = Transform (Convert.FromBase64String (cipherText), decryptor);
			return Encoding.UTF8.GetString (decrypted);
		} catch (Exception e) {
			EPK.BZ ("Decryption failure: {0}", IBL.XZ (e));
			throw new DecryptionException ();
		}
	}

	public class DecryptionException : Exception {

		public DecryptionException () {
		}

	}

	private static byte [] Transform (byte [] data, ICryptoTransform transform) {
		var output = new MemoryStream();
		// Disposing the CryptoStream flushes the final padded block into output before ToArray
		// reads it.
		using (Stream crypto = new CryptoStream (output, transform, CryptoStreamMode.Write))
			crypto.Write (data, 0, data.Length);
		return output.ToArray();
	}
	private static RijndaelManaged CreateAlgorithm (string password) {
		var derived = new Rfc2898DeriveBytes (password, StringEncryption.Salt);
		var algorithm = new RijndaelManaged();
		// Lengths are in bytes. With the RijndaelManaged defaults of a 256-bit key and a 128-bit
		// block, that gives 32 key bytes and 16 IV bytes.
		var keyLength = algorithm.KeySize / 8;
		var ivLength = algorithm.BlockSize / 8;
		algorithm.Key = derived.GetBytes (keyLength);
		// The IV takes the next bytes from the same derived stream after the key, so the order of
		// these two calls matters.
		algorithm.IV = derived.GetBytes (ivLength);
		return algorithm;
	}
}
}
