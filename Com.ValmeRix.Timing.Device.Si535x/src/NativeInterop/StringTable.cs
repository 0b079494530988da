/*
 * On first use, loads one decoded byte array from an embedded resource named by a Base64 string,
 * and then serves strings out of it by offset. GetString reads a length prefix at the given
 * offset, decodes that many bytes as UTF-16 and interns the result.
 */
using System;

namespace NativeInterop 
{
   internal class  StringTable
   {
      #region Data
      internal readonly static byte[] stringData;
      #endregion


      #region Construction
      static StringTable()
      {
         if (stringData == null)
         {
            var b64 = "Q29tLlNpTGFicy5UaW1pbmcuRGV2aWNlLlNpNTM1eCQ=";
            var buf = Convert.FromBase64String(b64);
            b64 = (System.Text.Encoding.UTF8.GetString(buf, 0, buf.Length));

            var manifest = System.Reflection.Assembly.GetExecutingAssembly();

            var stream = manifest.GetManifestResourceStream(b64);

            stringData = ResourceStreamReader.ReadResource(97, stream);
         }
      }
      #endregion


      /// <summary>
      /// The prefix is one byte when below 0x80, two bytes with a 14-bit length when the top bits
      /// are 10, and four bytes with a 30-bit length when they are 11. The length counts bytes.
      /// Example: 0x81 0x04 gives 260 bytes, which is 130 characters. A zero length returns an
      /// empty string.
      /// </summary>
      internal static string GetString(int index)
      {
         int size = 0;

         if ((stringData[index] & 0x80) == 0)
         {
            size = stringData[index];
            index++;
         }
         else if ((stringData[index] & 0x40) == 0)
         {
            size = ((stringData[index] & ~0x80) << 8);
            size |= (stringData[index + 1]);
            index += 2;
         }
         else
         {
            size = ((stringData[index] & ~0xC0) << 24);
            size |= (stringData[index + 1] << 16);
            size |= (stringData[index + 2] << 8);
            size |= stringData[index + 3];
            index += 4;
         }

         if (size < 1)
         {
            return string.Empty;
         }

         string s = System.Text.Encoding.Unicode.GetString(stringData, index, size);

         return string.Intern(s);
      }
   }
}
