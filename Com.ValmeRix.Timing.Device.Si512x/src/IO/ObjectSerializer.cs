using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Com.ValmeRix.Timing.Device.Si512x.IO
{
	/// <summary>
	/// The Si512x design's serialization helpers: a copy through the XML serializer (OF, the base
	/// library's GeneralUtils.CloneBySerializer) and the data files built into an assembly (NL,
	/// GetResourceStream), found by the end of their resource name.
	/// </summary>
	internal static class ObjectSerializer
	{
		/// <summary>A copy of the object, written out and read back by its XML serializer.</summary>
		public static T Clone_By_Serializer<T>(T value)
		{
			return A.GeneralUtils.CloneBySerializer(value);
		}

		/// <summary>A data file built into the assembly; a folder in the name is a dot in the resource name.</summary>
		public static Stream Open_Resource(Assembly assembly, string filename)
		{
			var wanted = filename.Replace('/', '.').Replace('\\', '.');
			var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n == wanted || n.EndsWith("." + wanted));
			if (name == null)
				throw new FileNotFoundException("Missing resource " + filename + " in " + assembly.GetName().Name, filename);
			return assembly.GetManifestResourceStream(name);
		}

		/// <summary>A data file built into this library (the register map Si512xRegisterMap loads).</summary>
		public static Stream GetResourceStream(string filename)
		{
			return Open_Resource(typeof(ObjectSerializer).Assembly, filename);
		}
	}
}
