/*
 * Wraps a stream so that data written through Data_Stream is optionally deflated and then
 * DES-encrypted with a key and IV derived from a password, and data read back is decrypted and
 * then inflated. Setup builds the chain once per instance: the base stream, a CryptoStream on it,
 * and a DeflateStream on top when compress is set. The reader and writer must use the same
 * password and compress flag, and Close or Dispose must run to flush the final encrypted block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace A {
    public class EncryptedStream : IDisposable
	{

        public enum Stream_Mode
        {
            Write = 0,
            Read = 1
        }
		// Mode encode/write or decode/read

		private Stream_Mode mode;

		private Stream base_stream;

		private System.IO.Compression.DeflateStream deflate_stream = null;

		private CryptoStream crypto_stream;
		
		/// <summary>
		/// When writing, FileMode.Create truncates an existing file; when reading, the file must
		/// already exist.
		/// </summary>
		public EncryptedStream ( Stream_Mode mode, string password, string path, bool compress) {
			
			Stream stream;
				if (mode == Stream_Mode.Write) {
					stream = new FileStream (path, FileMode.Create, FileAccess.Write);
				} else {
					stream = new FileStream (path, FileMode.Open, FileAccess.Read);
				}
				this.Setup (mode, password, stream, compress);
			}

		

		public EncryptedStream (Stream_Mode mode, string password, System.IO.Stream stream, bool compress) {
			this.Setup (mode, password, stream, compress);
		}

		/// <summary>
		/// The outermost layer of the chain, which is the only stream callers should read or write.
		/// </summary>
		public System.IO.Stream Data_Stream {
			get {
				if (this.Is_Compressed)
					return this.deflate_stream;
				return this.crypto_stream;
			}
		}

		public Stream_Mode Mode {
			get {
				return this.mode;
			}
			private set {
				this.mode = value;
			}
		}

		public bool Is_Compressed {
			get {
				return this.deflate_stream != null;
			}
		}

		public static EncryptedStream Open_Write (string password, string path, bool compress) {
            return new EncryptedStream(Stream_Mode.Write, password, path, compress);
        }

		public static EncryptedStream Open_Write (string password, System.IO.Stream stream, bool compress) {
            return new EncryptedStream(Stream_Mode.Write, password, stream, compress);
        }


        public static EncryptedStream Open_Read (string password, string path, bool compress) {
			return new EncryptedStream(Stream_Mode.Read, password, path, compress);
		}

		

		public static EncryptedStream Open_Read (string password, System.IO.Stream stream, bool compress) {
			return new EncryptedStream (Stream_Mode.Read, password, stream, compress);
		}
	
		public void Close() {
			// Writing closes the outermost layer first, so the deflate tail reaches the crypto
			// stream and the final padded block reaches the base stream before it is closed.
			if (this.Mode == Stream_Mode.Write) {
				if (this.Is_Compressed) {
					this.deflate_stream.Close ();
				} 

				this.crypto_stream.Close (); // The base stream is closed with this one.
				this.base_stream.Close ();
				return;
			}
			// Reading closes the base stream first. A later ObjectDisposedException from the
			// crypto stream is ignored, and any other error is rethrown unless ZG.LX returns the
			// value compared below.
			this.base_stream.Close ();
			try {
				this.crypto_stream.Close ();
			} catch (System.ObjectDisposedException) { // no need to close an explicitly closed stream
			} catch(Exception ex) {
				if ((int)ZG.LX (ex, "Padding is invalid") != -2146893819)
					throw;
			}

			if (this.Is_Compressed) {
				this.deflate_stream.Close ();
			}
		}

		/// <summary>
		/// When writing, this delegates to Close so the final block is flushed; when reading, it
		/// disposes the layers in the same order as Close but lets every exception propagate.
		/// </summary>
		public void Dispose () {
			if (this.Mode == Stream_Mode.Write) {
				this.Close ();
				return;
			}
			this.base_stream.Dispose ();
			this.crypto_stream.Dispose ();
			if (this.Is_Compressed) {
				this.deflate_stream.Dispose ();
			}
		}

		private static Rfc2898DeriveBytes Derive_Bytes (SymmetricAlgorithm algorithm, string password) {
			var salt = System.Text.Encoding.ASCII.GetBytes ("SALT_ME_IMEEMMEENEFEFEFEFEFEFEMEEMEEMEE");
			return new Rfc2898DeriveBytes (EncryptedStream.Fit_Key (algorithm, password), salt);
		}
		private static DESCryptoServiceProvider Create_Algorithm (string password) {
			DESCryptoServiceProvider algorithm = new DESCryptoServiceProvider ();

			Rfc2898DeriveBytes derived = EncryptedStream.Derive_Bytes (algorithm, password);
			// The key and IV come from one derived-byte sequence, key first, so both depend only
			// on the password and the fixed salt; for DES each takes 8 bytes.
			algorithm.Key = derived.GetBytes (algorithm.KeySize / 8);
			algorithm.IV = derived.GetBytes (algorithm.BlockSize / 8);
			return algorithm;
		}
		private static ICryptoTransform Create_Encryptor (string password) {
			return EncryptedStream.Create_Algorithm (password).CreateEncryptor ();
		}

		private static ICryptoTransform Create_Decryptor (string password) {
			return EncryptedStream.Create_Algorithm (password).CreateDecryptor ();
		}

		/// <summary>
		/// For DES the only legal size is 64 bits, so the password is cut to 8 characters or padded
		/// with * to 8 (abc becomes abc*****). Lengths are counted in characters, not bytes.
		/// </summary>
		private static string Fit_Key (SymmetricAlgorithm algorithm, string password) {
			if (algorithm.LegalKeySizes.Length != 0)
            {
				var key_bits = password.Length * 8;
				var min_bits = algorithm.LegalKeySizes[0].MinSize;
				var max_bits = algorithm.LegalKeySizes[0].MaxSize;
				var skip_bits = algorithm.LegalKeySizes[0].SkipSize;

                if (key_bits > max_bits)
                {		
					password = password.Substring(0, max_bits / 8);
				}
                else if (key_bits < max_bits) {
					int padded_bits = ((key_bits <= min_bits) ? min_bits : (key_bits - key_bits % skip_bits + skip_bits));
					if (key_bits < padded_bits)
						password = password.PadRight (padded_bits / 8, '*');
				}
			}
			return password;
		}

		// Prepare this for either input or output for any means of backing file.
		// Sets up compression mode and crypto mode if needed.
		private void Setup (Stream_Mode mode, string password, System.IO.Stream stream, bool compress) {
			this.Mode = mode;
			if (mode == Stream_Mode.Write) {
				var encryptor = Create_Encryptor (password);

				this.base_stream = stream;
				this.crypto_stream = new CryptoStream (this.base_stream, encryptor, CryptoStreamMode.Write);

				// The compressor writes into the crypto stream, so data is deflated before it is
				// encrypted; with leaveOpen false, closing it also closes the crypto stream.
				if (compress)
					this.deflate_stream = new System.IO.Compression.DeflateStream (this.crypto_stream, System.IO.Compression.CompressionMode.Compress, false); // Stack the compression stream on the crypto stream
			} else {
				var decryptor = Create_Decryptor (password);
				this.base_stream = stream;
				this.crypto_stream = new CryptoStream (this.base_stream, decryptor, CryptoStreamMode.Read);
				if (compress)
					this.deflate_stream = new System.IO.Compression.DeflateStream (this.crypto_stream, System.IO.Compression.CompressionMode.Decompress, false);
			}
		}

	}
}
