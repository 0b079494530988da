// Stands in for the image-file conversion tool (see ImageFile.cs): the entry that Binary_File calls.
using System;

namespace A
{
	public static partial class ImageFile
	{
		public static void Convert(Binary_File.Format from, string source, Binary_File.Format to, string destination)
		{
			Convert((Kind)Enum.Parse(typeof(Kind), from.ToString()), source, (Kind)Enum.Parse(typeof(Kind), to.ToString()), destination, Dialect.Binary_File);
		}
	}
}
