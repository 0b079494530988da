using System.Reflection;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
	/// <summary>
	/// The version that the Si512x exports name in their header: this library's.
	/// </summary>
	internal static class VersionProvider
	{
		public static string GetVersion()
		{
			return typeof(VersionProvider).Assembly.GetName().Version.ToString();
		}
	}
}
