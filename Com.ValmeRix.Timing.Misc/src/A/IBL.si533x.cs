using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace A
{
	public static partial class IBL
	{
		/// <summary>The enum member of the value; an undefined value throws (GeneralUtils.ConvertToEnum).</summary>
		public static T XK<T>(object value) where T : struct { return GeneralUtils.ConvertToEnum<T>(value); }

		/// <summary>
		/// The stream of the calling assembly's resource of that name (its full name, or the name after
		/// the namespace prefix), or else of the file at that path; neither throws FileNotFoundException.
		/// </summary>
		public static Stream NL(string name)
		{
			Assembly assembly = Assembly.GetCallingAssembly();
			if (!string.IsNullOrEmpty(name))
			{
				string resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n == name || n.EndsWith("." + name, StringComparison.Ordinal));
				if (resource != null)
					return assembly.GetManifestResourceStream(resource);
				if (File.Exists(name))
					return File.OpenRead(name);
			}
			throw new FileNotFoundException("No resource or file of this name: " + name, name);
		}

		/// <summary>The enum value's text (its description, or else its name).</summary>
		public static string MK(Enum value) { return global::Free.Misc.EnumTools.GetDescription(value); }

		/// <summary>The stream of the assembly's resource of that name (its full name or the name after the namespace prefix).</summary>
		public static Stream NL(this Assembly assembly, string name)
		{
			string resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n == name || n.EndsWith("." + name, StringComparison.Ordinal));
			if (resource == null)
				throw new FileNotFoundException("No resource of this name: " + name, name);
			return assembly.GetManifestResourceStream(resource);
		}
	}
}
