using System;
using System.IO;
using System.Reflection;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc
{
	/// <summary>
	/// The general helpers the device programs call as MiscUtils: opening a document, an exception's messages,
	/// an embedded resource.
	/// </summary>
	public static partial class MiscUtils
	{
		/// <summary>Opens a document with its program; a relative path is taken from the program's folder.</summary>
		public static void Open_File(string path)
		{
			ProcessUtilities.Start_Process(Path.IsPathRooted(path) ? path : Path.Combine(IO_Utilities.EXE_Directory, path));
		}

		public static string Exception_Messages(Exception ex)
		{
			return ProcessUtilities.Exception_Messages(ex);
		}

		/// <summary>The embedded resource of the assembly at that dotted (or slashed) path; a missing one throws.</summary>
		public static Stream Get_Resource_Stream(Assembly assembly, string path)
		{
			return assembly.Embedded_Resource_Stream(path);
		}

		public static Stream Open_Embedded_File(Assembly assembly, string path) { return Get_Resource_Stream(assembly, path); }

		// The Si538x firmware download window's names: the nearest whole number, and the exception's messages.
		public static double Round(double value) { return Math.Round(value); }

		public static string Exception_To_String(Exception ex) { return Exception_Messages(ex); }
	}
}
