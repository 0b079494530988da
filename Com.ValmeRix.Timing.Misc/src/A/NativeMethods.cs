/*
 * Imports user32 GetActiveWindow; IntPtr.Zero means the calling thread has no active window.
 */
using System;
using System.Runtime.InteropServices;

namespace A
{
	public static class NativeMethods
	{
		[DllImport("user32.dll")]
		public static extern IntPtr GetActiveWindow();
	}
}
