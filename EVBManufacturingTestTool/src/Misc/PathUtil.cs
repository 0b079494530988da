using Com.ValmeRix.Timing.WPF.Misc;

namespace EVBManufacturingTestTool
{
	/// <summary>
	/// The log manager's name for the framework's "show in Explorer".
	/// </summary>
	public static class PathUtil
	{
		public static void OpenInExplorer(string path)
		{
			SiApp.Browse_Folder_Or_File_In_Explorer(path);
		}
	}
}
