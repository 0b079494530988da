using System;

namespace A
{
	/// <summary>
	/// Where the program runs from. Data folders are looked up under the program folder, which
	/// stands for the repository top in a development build and is the installation root of an
	/// installed program.
	/// </summary>
	internal static class Env
	{
		internal static string Repo_Top_Dir
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}

		/// <summary>
		/// True for a shipped build: this library is built as one.
		/// </summary>
		internal static bool Is_Release_Installation
		{
			get { return true; }
		}
	}

	internal static class InstallPaths
	{
		internal static string Installation_Root_Directory
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}
	}
}
