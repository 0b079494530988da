/*
 * The static constructor loads a byte table once from an embedded manifest resource, whose name is
 * stored base64-encoded, by passing the stream to WX.V. GetString then reads length-prefixed
 * UTF-16 strings from that table at the byte offsets callers give.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Com.ValmeRix.Timing.ProgOsc;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;
using App.Crystal;

namespace App.Crystal
{
	internal class ResourceStrings
	{
		internal static readonly byte[] stringData = null;

		static ResourceStrings()
		{
			if (ResourceStrings.stringData == null)
			{
				string text = "Q2FsY3VsYXRvciQ=";
				byte[] array = Convert.FromBase64String(text);
				text = Encoding.UTF8.GetString(array, 0, array.Length);
				Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(text);
				ResourceStrings.stringData = WX.V(97L, manifestResourceStream);
			}
		}

		/// <summary>
		/// index is a byte offset to a length prefix. A clear top bit means a 1-byte length, bits
		/// 10 mean a 2-byte length, and bits 11 mean a 4-byte length. For example, 0x81 0x04 gives
		/// (1&lt;&lt;8)|4 = 260 bytes, read from index+2.
		/// </summary>
		internal static string GetString(int index)
		{
			int num = 0;
			if ((ResourceStrings.stringData[index] & 128) == 0)
			{
				num = (int)ResourceStrings.stringData[index];
				index++;
			}
			else if ((ResourceStrings.stringData[index] & 64) == 0)
			{
				num = (int)(ResourceStrings.stringData[index] & 127) << 8;
				num |= (int)ResourceStrings.stringData[index + 1];
				index += 2;
			}
			else
			{
				num = (int)(ResourceStrings.stringData[index] & 63) << 24;
				num |= (int)ResourceStrings.stringData[index + 1] << 16;
				num |= (int)ResourceStrings.stringData[index + 2] << 8;
				num |= (int)ResourceStrings.stringData[index + 3];
				index += 4;
			}
			if (num < 1)
			{
				return string.Empty;
			}
			// num counts bytes, so 260 bytes decode to 130 characters. Interning makes repeated
			// lookups return the same instance.
			string @string = Encoding.Unicode.GetString(ResourceStrings.stringData, index, num);
			return string.Intern(@string);
		}
	}
}
