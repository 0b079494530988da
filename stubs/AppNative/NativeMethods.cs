// Stand-in for the program's native Windows calls (user32 SetProcessDPIAware).
// DPI awareness is a Windows setting; on this platform there is nothing to set.
namespace AppNative
{
	public static class NativeMethods
	{
		public static bool SetProcessDPIAware()
		{
			return true;
		}
	}
}
