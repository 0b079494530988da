using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace A;

/// <summary>
/// Runs several independent debugger checks. Any single positive result counts as detected.
/// </summary>
internal class DebuggerDetector
{
	[StructLayout(LayoutKind.Sequential)]
	internal class ProcessBasicInformation
	{
		internal IntPtr ExitStatus;

		internal IntPtr PebBaseAddress;

		internal IntPtr AffinityMask;

		internal IntPtr BasePriority;

		internal IntPtr UniqueProcessId;

		internal IntPtr InheritedFromUniqueProcessId;
	}

	internal delegate void OutputDebugStringProc([MarshalAs(UnmanagedType.LPStr)] string lpOutputString);

	internal delegate int IsDebuggerPresentProc();

	internal delegate int NtQueryInformationProcessProc(IntPtr ProcessHandle, int ProcessInformationClass, ProcessBasicInformation ProcessInformation, uint ProcessInformationLength, out uint ReturnLength);

	internal delegate int NtQueryDebugPortProc(IntPtr ProcessHandle, int ProcessInformationClass, out uint debugPort, uint ProcessInformationLength, out uint ReturnLength);

	internal delegate int EnumWindowsProc(EnumWindowsCallback lpEnumFunc, IntPtr lParam);

	internal delegate int EnumWindowsCallback(IntPtr wnd, IntPtr lParam);

	internal delegate int CheckRemoteDebuggerPresentProc(IntPtr hProcess, ref int pbDebuggerPresent);

	internal static uint Reserved1;

	internal static uint Reserved2;

	internal static int Reserved3;

	private static bool _debuggerWindowFound;

	[DllImport("kernel32.dll", EntryPoint = "SetLastError", ExactSpelling = true)]
	internal static extern void SetLastError(uint errorCode);

	[DllImport("kernel32.dll", EntryPoint = "CloseHandle", ExactSpelling = true)]
	internal static extern int CloseHandle(IntPtr handle);

	[DllImport("kernel32.dll", EntryPoint = "OpenProcess", ExactSpelling = true)]
	internal static extern IntPtr OpenProcess(uint desiredAccess, int inheritHandle, uint processId);

	[DllImport("kernel32.dll", EntryPoint = "GetCurrentProcessId", ExactSpelling = true)]
	internal static extern uint GetCurrentProcessId();

	[DllImport("kernel32.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern IntPtr LoadLibrary(string fileName);

	[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
	internal static extern NtQueryInformationProcessProc GetNtQueryInformationProcess(IntPtr module, string procName);

	[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
	internal static extern NtQueryDebugPortProc GetNtQueryDebugPort(IntPtr module, string procName);

	[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
	internal static extern CheckRemoteDebuggerPresentProc GetCheckRemoteDebuggerPresent(IntPtr module, string procName);

	[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
	internal static extern IsDebuggerPresentProc GetIsDebuggerPresent(IntPtr module, string procName);

	[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
	internal static extern OutputDebugStringProc GetOutputDebugString(IntPtr module, string procName);

	[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
	internal static extern EnumWindowsProc GetEnumWindows(IntPtr module, string procName);

	[DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto)]
	internal static extern int GetClassName(IntPtr wnd, StringBuilder className, int maxCount);

	/// <summary>
	/// EnumWindows callback. Returning 0 stops the enumeration after the first matching class name;
	/// returning 1 continues it.
	/// </summary>
	private static int CheckWindow(IntPtr wnd, IntPtr lParam)
	{
		string[] debuggerClassNames = new string[1];
		debuggerClassNames[0] = GQ.ZZ(39151);
		string className = GetWindowClassName(wnd);
		foreach (string debuggerClassName in debuggerClassNames)
		{
			if (string.Compare(className, debuggerClassName, ignoreCase: true) == 0)
			{
				_debuggerWindowFound = true;
				return 0;
			}
		}
		return 1;
	}

	internal static string GetWindowClassName(IntPtr wnd)
	{
		// 260 characters is the buffer limit passed to GetClassName; longer class names are cut
		// off.
		StringBuilder stringBuilder = new StringBuilder(260);
		GetClassName(wnd, stringBuilder, stringBuilder.Capacity);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Throws a general Exception rather than returning, so callers cannot ignore a positive
	/// result.
	/// </summary>
	internal static void ThrowIfDebugged()
	{
		if (IsDebuggerDetected())
		{
			string text = GQ.ZZ(39166);
			throw new Exception(string.Format(GQ.ZZ(39183), text));
		}
	}

	/// <summary>
	/// Any exception during the checks is swallowed and reported as not detected. The method never
	/// throws.
	/// </summary>
	internal static bool IsDebuggerDetected()
	{
		IntPtr kernelModule;
		IsDebuggerPresentProc isDebuggerPresent;
		uint processId;
		IntPtr processHandle;
		CheckRemoteDebuggerPresentProc checkRemoteDebuggerPresent;
		int pbDebuggerPresent;
		bool closeHandleFailed;
		IntPtr userModule;
		EnumWindowsProc enumWindows;
		try
		{
			if (Debugger.IsAttached)
			{
				return true;
			}
			// Resolves the entry points at run time, so a missing export gives a null delegate and
			// that check is skipped.
			kernelModule = LoadLibrary(GQ.ZZ(39310));
			isDebuggerPresent = GetIsDebuggerPresent(kernelModule, GQ.ZZ(39335));
			if (isDebuggerPresent != null)
			{
				if (isDebuggerPresent() != 0)
				{
					return true;
				}
			}
			processId = GetCurrentProcessId();
			// 1024 is PROCESS_QUERY_INFORMATION, the access CheckRemoteDebuggerPresent needs.
			processHandle = OpenProcess(1024u, 0, processId);
			if (processHandle != IntPtr.Zero)
			{
				try
				{
					checkRemoteDebuggerPresent = GetCheckRemoteDebuggerPresent(kernelModule, GQ.ZZ(39370));
					if (checkRemoteDebuggerPresent != null)
					{
						pbDebuggerPresent = 0;
						// Both the call's success and the out flag must be nonzero for a positive
						// result.
						if (checkRemoteDebuggerPresent(processHandle, ref pbDebuggerPresent) != 0 && pbDebuggerPresent != 0)
						{
							return true;
						}
					}
				}
				finally
				{
					// Releases the handle even when the check returns early.
					CloseHandle(processHandle);
				}
			}
			closeHandleFailed = false;
			try
			{
				// Closing an invalid handle raises an exception only while a debugger is attached.
				// Without one, the call simply fails.
				CloseHandle(new IntPtr(305419896));
			}
			catch
			{
				closeHandleFailed = true;
			}
			if (closeHandleFailed)
			{
				return true;
			}
			try
			{
				userModule = LoadLibrary(GQ.ZZ(39423));
				enumWindows = GetEnumWindows(userModule, GQ.ZZ(39444));
				if (enumWindows != null)
				{
					// Cleared before each enumeration because the static flag persists between
					// calls.
					_debuggerWindowFound = false;
					enumWindows(CheckWindow, IntPtr.Zero);
					if (_debuggerWindowFound)
					{
						return true;
					}
				}
			}
			catch
			{
			}
		}
		catch
		{
		}
		return false;
	}
}
