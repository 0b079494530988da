using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Com.ValmeRix.Timing.Device.Si5332
{
	/// <summary>
	/// The Si5332 library's own embedded files, found by file name among the resources under this namespace.
	/// </summary>
	internal static class ThisAssembly
	{
		public static Stream GetResourceStreamForFile(string file_name)
		{
			Assembly assembly = typeof(ThisAssembly).Assembly;
			string prefix = typeof(ThisAssembly).Namespace + ".";
			string name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.StartsWith(prefix, StringComparison.Ordinal) && n.EndsWith("." + file_name, StringComparison.OrdinalIgnoreCase));
			if (name == null)
				throw new FileNotFoundException("The Si5332 resource is not embedded: " + file_name, file_name);
			return assembly.GetManifestResourceStream(name);
		}
	}
}
