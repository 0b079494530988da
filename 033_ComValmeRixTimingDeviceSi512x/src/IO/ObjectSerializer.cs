using System;
using System.IO;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si512x.IO
{
	/// <summary>
	/// Reads a data file built into this assembly (the register map Si512xRegisterMap loads), by its
	/// file name.
	/// </summary>
	internal static class ObjectSerializer
	{
		public static Stream GetResourceStream(string filename)
		{
			var assembly = typeof(ObjectSerializer).Assembly;
			var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n == filename || n.EndsWith("." + filename));
			if (name == null)
				throw new FileNotFoundException("Missing resource " + filename + " in " + assembly.GetName().Name, filename);
			return assembly.GetManifestResourceStream(name);
		}
	}
}
