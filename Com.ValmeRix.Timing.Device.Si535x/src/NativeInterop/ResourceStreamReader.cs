/*
 * Turns an embedded resource stream into a byte array. After a short header, an options byte
 * decides whether the rest is DES-decrypted and then Deflate-inflated. Each stage writes into a
 * static MemoryStream that every call reuses. ReadSynchronized serialises calls on sync_root
 * because those buffers are shared. ReadResource decodes without the lock when locking raises
 * HostProtectionException. When neither stage runs, the remaining bytes of the stream are returned
 * as read.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;

namespace NativeInterop
{
   //Decrypt reads from stream

   internal class ResourceStreamReader
   {
      #region Data
      /// <summary>
      /// Guards the two static buffers, which each decode rewrites from position 0.
      /// </summary>
      static readonly object sync_root;

      readonly static int             decrypt_capacity;
      readonly static int             inflate_capacity;

      readonly static MemoryStream    decrypt_buffer;
      readonly static MemoryStream    inflate_buffer;
      #endregion


      #region Construction
      static ResourceStreamReader()
      {
         decrypt_capacity = int.MaxValue;
         inflate_capacity = int.MinValue;

         decrypt_buffer = new MemoryStream(0);
         inflate_buffer = new MemoryStream(0);
         
         sync_root = new object();
      }
      #endregion


      /// <summary>
      /// Returns the eight-byte public key token parsed from the assembly's full name. It returns
      /// null when the name carries no token, when the token reads as null, or when parsing throws.
      /// Example: token text 0123456789abcdef becomes bytes 01 23 45 67 89 ab cd ef on a
      /// little-endian host, because the BitConverter output is reversed.
      /// </summary>
      static byte[] GetPublicKeyToken(Assembly assy)
      {
         try
         {
            var fullname = assy.FullName;

            //Extract public key token from assembly name (or full name)
            var index = fullname.IndexOf("PublicKeyToken=");

            if (index < 0)
            {
               index = fullname.IndexOf("publickeytoken=");
            }

            if (index < 0)
            {
               return null;
            }

            // 15 is the length of the PublicKeyToken= prefix, so index now points at the first hex
            // digit of the token.
            index += 15;

            //Assemblies without a strong name specify "null" for public key token; cannot use as key then.
            if ((fullname[index] == char.ToLower('N')) || (fullname[index] == char.ToUpper('N')))
            {
               return null;
            }

            var turd = fullname.Substring(index, 16);

            //Convert (16-character) hexadecimal string to (8-byte) binary array

            var pkt = long.Parse(turd, NumberStyles.HexNumber);

            var retval = BitConverter.GetBytes(pkt);

            Array.Reverse(retval);

            return retval;
         }
         catch
         {
            //Throw away / ignore exception, we are trying to improve encryption but can still work without
         }

         return null;
      }


      internal static byte[] ReadSynchronized(Stream stream)
      {
         lock (sync_root)
         {
            return DecodeResourceStream(97, stream);
         }
      }


      internal static byte[] ReadResource(long key, Stream stream)
      {
         try
         {
            return ReadSynchronized(stream);
         }
         catch (HostProtectionException)
         {
            return DecodeResourceStream(97, stream);
         }
      }

      
      /// <summary>
      /// Expects three bytes that are skipped, then an options byte. That byte is bit-inverted
      /// before use, so the value 2 in the inverted byte selects DES and the value 8 selects
      /// Deflate.
      /// </summary>
      internal static byte[] DecodeResourceStream(long key, Stream stream)
      {
         var resource = stream;
         MemoryStream ms = null;

         for (var i = 1; i < 4; i++)
         {
            _ = stream.ReadByte();
         }

         var options = (ushort)stream.ReadByte();

         options = (ushort)~options;

         if ((options & 2) != 0)
         {
            // The DES header is an eight-byte IV followed by an eight-byte key. When every key
            // byte is zero, the key comes from GetPublicKeyToken on the executing assembly.
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            var IV = new byte[8];

            _= stream.Read(IV, 0, 8);

            des.IV = IV;

            var _key = new byte[8];
            
            stream.Read(_key, 0, 8);

            var nul = true;

            foreach (byte b in _key)
            {
               if (b != 0)
               {
                  nul = false;
                  break;
               }
            }

            if (nul)           //Use assembly name as crypto key
            {
               _key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
            }

            des.Key = _key;

            //Arrange destination stream to reasonable size (less than default allocation, if > default then  < 4G)

            if (decrypt_buffer == null)
            {
               if (decrypt_capacity == int.MaxValue)
               {
                  decrypt_buffer.Capacity = (int)stream.Length;
               }
               else
               {
                  decrypt_buffer.Capacity = decrypt_capacity;
               }
            }

            decrypt_buffer.Position = 0;

            {
               var decryptor = des.CreateDecryptor();

               var input_buffer_size = decryptor.InputBlockSize;


               var output_buffer = new byte[decryptor.OutputBlockSize];
               var input_buffer = new byte[decryptor.InputBlockSize];

               int count = (int)stream.Position;
               int total;

               // Full blocks are decrypted while more than one block remains, and the last piece
               // goes through TransformFinalBlock, which removes the padding. Example: with a
               // 20-byte header and 40 more bytes, four blocks pass through the loop and the last
               // 8 bytes end up in the final block.
               while ((count + input_buffer_size) < stream.Length)
               {
                  stream.Read(input_buffer, 0, input_buffer_size);

                  total = decryptor.TransformBlock(input_buffer, 0, input_buffer_size, output_buffer, 0);

                  decrypt_buffer.Write(output_buffer, 0, total);

                  count += input_buffer_size;
               }


               stream.Read(input_buffer, 0, (int)(stream.Length - count));

               {
                  var final_block = decryptor.TransformFinalBlock(input_buffer, 0, (int)(stream.Length - count));

                  decrypt_buffer.Write(final_block, 0, final_block.Length);
                  // Inflation then reads the decrypted buffer, rewound to its start.
                  resource = decrypt_buffer;

                  resource.Position = 0;

                  ms = decrypt_buffer;
               }
            }
         }

         {
            // Inflation reads from resource in 1000-byte chunks until Read returns 0. resource is
            // the decrypted buffer, or else the original stream at its current position.
            if ((options & 8) != 0)
            {
               if (inflate_buffer == null)
               {
                  if (inflate_capacity == int.MinValue)
                  {
                     inflate_buffer.Capacity = (int)(resource.Length * 2);
                  }
                  else
                  {
                     inflate_buffer.Capacity = inflate_capacity;
                  }
               }

               inflate_buffer.Position = 0;
                  
               var ds = new DeflateStream(resource, CompressionMode.Decompress);

               const int NAH = 1000;
               var pah = new byte[NAH];
               int count;
               
               do
               {
                  count = ds.Read(pah, 0, NAH);

                  if (count > 0)
                  {
                     inflate_buffer.Write(pah, 0, count);
                  }
               } while (count > 0);

               ms = inflate_buffer;
            }

            // ms is set only by a stage that ran. The inflated buffer wins over the decrypted one
            // because it is assigned last.
            if (ms != null)
            {
               return ms.ToArray();
            }

            //Return original

            var retval = new byte[stream.Length - stream.Position];

            stream.Read(retval, 0, retval.Length);
            
            return retval;
         }
      }
   }
}
