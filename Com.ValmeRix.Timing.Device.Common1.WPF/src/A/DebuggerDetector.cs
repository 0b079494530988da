using System;
using System.Runtime.InteropServices;
using System.Text;

namespace A
{
    internal class DebuggerDetector
    {
        private const uint ProcessQueryInformation = 0x0400;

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
        internal static extern QueryInformationProcessProc GetQueryInformationProcess(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern QueryDebugPortProc GetQueryDebugPort(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern CheckRemoteDebuggerPresentProc GetCheckRemoteDebuggerPresent(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern IsDebuggerPresentProc GetIsDebuggerPresent(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern OutputDebugStringProc GetOutputDebugString(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern EnumWindowsProc GetEnumWindows(IntPtr module, string procName);

        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto)]
        internal static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);

        [StructLayout(LayoutKind.Sequential)]
        internal class ProcessBasicInformation
        {
            public ProcessBasicInformation() { }

            internal nint ExitStatus;

            internal nint PebBaseAddress;

            internal nint AffinityMask;

            internal nint BasePriority;

            internal nint UniqueProcessId;

            internal nint InheritedFromUniqueProcessId;

        }


        internal delegate void OutputDebugStringProc([MarshalAs(UnmanagedType.LPStr)] string lpOutputString);

        internal delegate int IsDebuggerPresentProc();

        internal delegate int EnumWindowsProc(WindowEnumCallback lpEnumFunc, IntPtr lParam);

        internal delegate int QueryInformationProcessProc(IntPtr ProcessHandle, int ProcessInformationClass, ProcessBasicInformation ProcessInformation, uint ProcessInformationLength, out uint ReturnLength);

        internal delegate int QueryDebugPortProc(IntPtr ProcessHandle, int ProcessInformationClass, out uint debugPort, uint ProcessInformationLength, out uint ReturnLength);

        internal delegate int CheckRemoteDebuggerPresentProc(IntPtr hProcess, ref int pbDebuggerPresent);

        internal delegate int WindowEnumCallback(IntPtr wnd, IntPtr lParam);

        internal static uint Reserved1;

        internal static uint Reserved2;

        internal static int Reserved3;

        private static bool foundDebuggerWindow;

        public DebuggerDetector()
        {
        }

        /// <summary>
        /// EnumWindows callback: returning 0 stops the enumeration at the first matching class, and
        /// returning 1 continues. The match is recorded in a static field because the callback has
        /// no other way to report it.
        /// </summary>
        private static int CheckWindowClass(IntPtr hWnd, IntPtr lParam)
        {
            string[] classNames = new string[1];
            classNames[0] = TQZ.ZZ(17906);
            string className = GetWindowClassName(hWnd);
            foreach (string name in classNames)
            {
                // Case-insensitive comparison, so class names differing only in letter case still
                // match.
                if (string.Compare(className, name, true) == 0)
                {
                    foundDebuggerWindow = true;
                    return 0;
                }
            }
            return 1;
        }

        internal static string GetWindowClassName(IntPtr hWnd)
        {
            // 260 characters is the buffer handed to GetClassName. Longer class names come back
            // truncated and will not match.
            StringBuilder e = new StringBuilder(260);
            int length = GetClassName(hWnd, e, e.Capacity);
            return e.ToString();
        }

        /// <summary>
        /// Throws instead of returning, so callers abort their current operation when any check in
        /// IsDebuggerDetected succeeds.
        /// </summary>
        internal static void ThrowIfDebuggerAttached()
        {
            if (IsDebuggerDetected())
            {
                string e = TQZ.ZZ(17921);
                throw new Exception(string.Format(TQZ.ZZ(17938), e));
            }
        }

        /// <summary>
        /// Runs the checks from cheapest to most expensive and returns at the first hit. Any
        /// exception is swallowed and yields false, so a failing check never blocks the caller.
        /// </summary>
        internal static bool IsDebuggerDetected()
        {
            try
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    return true;
                }
                // Entry points are resolved through GetProcAddress into delegates. A null delegate
                // means the export was not found, and that check is skipped rather than failing.
                IntPtr kernel = LoadLibrary(TQZ.ZZ(18065));
                IsDebuggerPresentProc isPresent = GetIsDebuggerPresent(kernel, TQZ.ZZ(18090));
                if ((isPresent != null) && (isPresent() != 0))
                {
                    return true;
                }

                uint processId = GetCurrentProcessId();
                // The handle needs only query access for CheckRemoteDebuggerPresent. If opening
                // fails, this check is skipped.
                IntPtr process = OpenProcess(ProcessQueryInformation, 0, processId);
                if (process != IntPtr.Zero)
                {
                    try
                    {
                        CheckRemoteDebuggerPresentProc checkRemote = GetCheckRemoteDebuggerPresent(kernel, TQZ.ZZ(18125));
                        if (checkRemote != null)
                        {
                            int present = 0;
                            // Both conditions must hold: the call must succeed (nonzero) and
                            // report a debugger. A failed call leaves present at 0.
                            if ((checkRemote(process, ref present) != 0) && (present != 0))
                            {
                                return true;
                            }
                        }
                    }
                    finally
                    {
                        // Closed in finally so the handle is released even when the method returns
                        // true from inside the try.
                        CloseHandle(process);
                    }
                }

                bool closeFailed = false;
                try
                {
                    // Closing a handle value this process never opened raises an exception only
                    // while a debugger is attached. Without one, it just returns failure. The
                    // catch therefore counts as a detection.
                    CloseHandle(new IntPtr(305419896));
                }
                catch
                {
                    closeFailed = true;
                }
                if (closeFailed)
                {
                    return true;
                }

                try
                {
                    IntPtr user = LoadLibrary(TQZ.ZZ(18178));
                    EnumWindowsProc enumWindows = GetEnumWindows(user, TQZ.ZZ(18199));
                    if (enumWindows != null)
                    {
                        // Reset before enumerating, since the static flag would otherwise carry
                        // over a hit from an earlier call.
                        foundDebuggerWindow = false;
                        int result = enumWindows(new WindowEnumCallback(CheckWindowClass), IntPtr.Zero);
                        if (foundDebuggerWindow)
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
}
