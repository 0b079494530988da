/*
 * Reports whether the current process appears to be under a debugger, running a chain of checks
 * and returning true at the first hit: the managed Debugger.IsAttached flag, kernel32
 * IsDebuggerPresent, CheckRemoteDebuggerPresent on a handle to its own process, an exception from
 * closing a bad handle, and a scan of top-level window class names. Native functions are resolved
 * at run time with LoadLibrary and GetProcAddress, and the returned pointers are marshalled
 * straight into delegate types. The window scan passes its result through the static hasDebugger
 * flag, which the caller resets and the EnumWindows callback sets, so concurrent calls share that
 * flag. CheckTamperDetect turns a positive result into an exception.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace Com.ValmeRix.Timing.Device.Common1
{
    class TamperDetection
    {
        /// <summary>
        /// Access right requested when opening the current process for the remote-debugger check.
        /// </summary>
        const uint PROCESS_QUERY_INFORMATION = 0x00000400; // all process where we can get name

        /// <summary>
        /// Six pointer-sized fields in declared order, so the marshalled size follows the process
        /// bitness.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class PROCESS_BASIC_INFORMATION_STRUCT
        {
            internal IntPtr ExitStatus;
            internal IntPtr PebBaseAddress;
            internal IntPtr AffinityMask;
            internal IntPtr BasePriority;
            internal IntPtr UniqueProcessId;
            internal IntPtr InheritedFromUniqueProcessId;
        }

        // Win32 Native APIs

        [DllImport("kernel32.dll", EntryPoint = "SetLastError", ExactSpelling = true)]
        internal static extern void SetLastError(uint lastError);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", ExactSpelling = true)]
        internal static extern int CloseHandle(IntPtr ptr);

        [DllImport("kernel32.dll", EntryPoint = "OpenProcess", ExactSpelling = true)]
        internal static extern IntPtr OpenProcess(uint desiredAccess, int inheritHandle, uint processId);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcessId", ExactSpelling = true)]
        internal static extern uint GetCurrentProcessId();

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr LoadLibrary(string libname);

        /// <summary>
        /// Each *_GetProcAddress import binds the same kernel32 export with a different return
        /// type, so the marshaller converts the function pointer into that delegate; an unresolved
        /// export yields a null delegate, which callers test before invoking.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern ZwQueryInformationProcess ZwQueryInformationProcess_GetProcAddress(IntPtr hModule, string funcName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern NtQueryInformationProcess NtQueryInformationProcess_GetProcAddress(IntPtr hModule, string funcName);

        internal delegate int ZwQueryInformationProcess(IntPtr ProcessHandle, int ProcessInformationClass, PROCESS_BASIC_INFORMATION_STRUCT ProcessInformation, uint ProcessInformationLength, out uint ReturnLength);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern IsDebuggerPresent IsDebuggerPresent_GetProcAddress(IntPtr hModule, string funcName);

        internal delegate int IsDebuggerPresent();

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern OutputDebugStringA OutputDebugStringA_GetProcAddress(IntPtr hModule, string funcName);

        internal delegate void OutputDebugStringA([MarshalAs(UnmanagedType.LPStr)] string lpOutputString);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern CheckRemoteDebuggerPresent CheckRemoteDebuggerPresent_GetProcAddress(IntPtr hModule, string funcName);

        internal delegate int CheckRemoteDebuggerPresent(IntPtr hProcess, ref int pbDebuggerPresent);

        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto)]
        internal static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        /// <summary>
        /// Enumeration continues while the callback returns nonzero and stops at the first zero.
        /// </summary>
        internal delegate int EnumWindowsProc(IntPtr wnd, IntPtr lParam);

        internal delegate int EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern EnumWindows EnumWindows_GetProcAddress(IntPtr hModule, string funcName);

        /// <summary>
        /// EnumWindows callback: on a case-insensitive class-name match, for example "OllyDbg", it
        /// sets hasDebugger and returns 0 to end the enumeration early; otherwise it returns 1 to
        /// keep going.
        /// </summary>
        static int CheckForDebugger(IntPtr wnd, IntPtr lParam)
        {
            String[] debuggerInWindowsClass =
            {
                "OLLYDBG",
            };

            String windowClassName = GetWindowClassName(wnd);
            foreach (String className in debuggerInWindowsClass)
                    if (String.Compare(windowClassName, className, true) == 0)
                    {
                        hasDebugger = true;
                        return 0;
                    }
            return 1;
        }

        internal delegate int NtQueryInformationProcess(IntPtr ProcessHandle, int ProcessInformationClass,
          out uint debugPort, uint ProcessInformationLength, out uint ReturnLength);

        /// <summary>
        /// Uses a 260-character buffer, so a longer class name comes back truncated; if
        /// GetClassName fails the builder stays empty and the empty result matches no listed class.
        /// </summary>
        internal static string GetWindowClassName(IntPtr hWnd)
        {
            StringBuilder name = new StringBuilder(260);
            GetClassName(hWnd, name, name.Capacity);

            return name.ToString();
        }

        /// <summary>
        /// Static so the static callback can reach it; it is the only channel from CheckForDebugger
        /// back to IsTamperWithApplication.
        /// </summary>
        static bool hasDebugger = false;
        
        /// <summary>
        /// Returns silently when no check fires and throws otherwise.
        /// </summary>
        internal static void CheckTamperDetect()
        {
            if (IsTamperWithApplication())
            {
                String appName = @"NETScanTool";
                throw new Exception(String.Format("{0} required but not Found", appName));
            }
        }
        
        /// <summary>
        /// The outer catch turns any failure in the checks into false, so an error in a native call
        /// counts as not detected.
        /// </summary>
        internal static bool IsTamperWithApplication()
        {
            try
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    return true;
                }

                // kernel32.dll is in always loaded from windows 95/98/NT/CE/2000/XP/Vista
                IntPtr hKernel = LoadLibrary("kernel32.dll");

                // IsDebuggerPresent is available on all systems >= W98
                IsDebuggerPresent isDbgPresent = IsDebuggerPresent_GetProcAddress(hKernel, "IsDebuggerPresent");
                if (isDbgPresent != null)
                {
                    // This simple test check the local PEB BeingDebugged flag
                    if (isDbgPresent() != 0)
                    {
                        return true;
                    }
                }

                uint processId = GetCurrentProcessId();
                // A zero handle means the open failed, and the remote-debugger check is then
                // skipped.
                IntPtr ptrY = OpenProcess(PROCESS_QUERY_INFORMATION, 0, processId);

                if (ptrY != IntPtr.Zero)
                {
                    try
                    {
                        CheckRemoteDebuggerPresent ckRmDbgPrt = CheckRemoteDebuggerPresent_GetProcAddress(hKernel, "CheckRemoteDebuggerPresent");
                        if (ckRmDbgPrt != null)
                        {
                            int isRemoteDbgPresent = 0;
                            // Counts as detected only when the call itself succeeds (nonzero) and
                            // it also sets the flag.
                            if (ckRmDbgPrt(ptrY, ref isRemoteDbgPresent) != 0 && isRemoteDbgPresent != 0)
                            {
                                return true;
                            }
                        }
                    }
                    finally
                    {
                        // Runs even on the early return true above, so the handle is closed on
                        // every path.
                        CloseHandle(ptrY);
                    }
                }
                // Closing an invalid handle raises an exception when a debugger is attached.
                bool willExp = false;
                try
                {
                    // The handle value was never obtained from any open call; the return value is
                    // ignored and only whether an exception escapes matters.
                    int iW = CloseHandle(new IntPtr(0x12345678));
                }
                catch
                {
                    willExp = true;
                }
                if (willExp)
                {
                    return true;
                }
                // Find a debugger window.
                try
                {
                    IntPtr hUser = LoadLibrary("user32.dll");
                    EnumWindows enumWnd = EnumWindows_GetProcAddress(hUser, "EnumWindows");
                    if (enumWnd != null)
                    {
                        // Reset before each enumeration so a hit from an earlier call cannot carry
                        // over.
                        hasDebugger = false;
                        // The enumeration result is ignored; the outcome is read from hasDebugger,
                        // which the callback sets during this synchronous call.
                        int result = enumWnd(CheckForDebugger, IntPtr.Zero);
                        if (hasDebugger)
                            return true;
                    }
                }
                catch { }
            }
            catch { }
            // Reached when every check came back negative or one of them threw.
            return false;
        }
    }
}
