using System.IO;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
	/// <summary>
	/// U: path texts for the design's reports. A long pathspec keeps its root and its end (the folders
	/// that tell it apart) with "..." between; a temp folder pathname names a new folder under the
	/// user's temp folder (not yet made).
	/// </summary>
	internal static class U
	{
		const int Max_Pathspec_Length = 80;

		public static string Abbreviate_Long_Pathspec(string pathspec)
		{
			if (pathspec == null || pathspec.Length <= Max_Pathspec_Length)
				return pathspec;
			string root = Path.GetPathRoot(pathspec) ?? "";
			return root + "..." + pathspec.Substring(pathspec.Length - (Max_Pathspec_Length - root.Length - 3));
		}

		public static string Get_Temp_Folder_Pathname()
		{
			return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		}
	}

	/// <summary>
	/// F: folders and files brought to the state the caller needs: a folder made if missing, a file or
	/// a folder (with all it holds) removed if present.
	/// </summary>
	internal static class F
	{
		public static void Force_Directory_Exists(string path)
		{
			Directory.CreateDirectory(path);
		}

		/// <summary>With throw_if_missing false, a file that is not there is already what the caller wants.</summary>
		public static void Ensure_File_Does_Not_Exist(string path, bool throw_if_missing)
		{
			if (File.Exists(path))
				File.Delete(path);
			else if (throw_if_missing)
				throw new FileNotFoundException("File not found", path);
		}

		public static void Force_Directory_Does_Not_Exist(string path)
		{
			if (Directory.Exists(path))
				Directory.Delete(path, true);
		}
	}
}
