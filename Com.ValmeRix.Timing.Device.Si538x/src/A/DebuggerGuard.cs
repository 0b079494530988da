using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace A
{
    /// <summary>
    /// Checks whether the process is being debugged. Win32 entry points are resolved at runtime by
    /// name.
    /// </summary>
    internal class DebuggerGuard
    {
        static bool s_DebuggerWindowFound;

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
        internal static extern EnumWindowsFunc GetEnumWindows(IntPtr module, string procName);

        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto)]
        internal static extern int GetClassName(IntPtr wnd, StringBuilder className, int maxCount);

        /// <summary>
        /// EnumWindows callback. Returning 0 stops the enumeration as soon as a window class
        /// matches; the comparison ignores case.
        /// </summary>
        private static int EnumWindowsCallback(IntPtr wnd, IntPtr lParam)
        {
            string[] debuggerClassNames = { XDF.ZZ(313391) };
            string className = GetWindowClassName(wnd);
            foreach (string name in debuggerClassNames)
            {
                if (string.Compare(className, name, true) == 0)
                {
                    s_DebuggerWindowFound = true;
                    return 0;
                }
            }
            return 1;
        }

        internal static string GetWindowClassName(IntPtr wnd)
        {
            // The buffer holds 260 characters, and longer class names are cut off by GetClassName.
            StringBuilder stringBuilder = new StringBuilder(260);
            GetClassName(wnd, stringBuilder, stringBuilder.Capacity);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Throws when any of the checks in IsDebuggerDetected reports a debugger.
        /// </summary>
        internal static void ThrowIfDebugged()
        {
            if (IsDebuggerDetected())
            {
                var detail = XDF.ZZ(313406);
                throw new Exception(string.Format(XDF.ZZ(313423), detail));
            }
        }

        /// <summary>
        /// Runs its checks in order and returns true at the first one that succeeds. Any exception
        /// inside is swallowed and reported as false.
        /// </summary>
        internal static bool IsDebuggerDetected()
        {
            try
            {
                if (Debugger.IsAttached)
                {
                    return true;
                }

                var kernel = LoadLibrary(XDF.ZZ(313550));

                var isDebuggerPresent = GetIsDebuggerPresent(kernel, XDF.ZZ(313575));
                // Each resolved entry point may be null, and every check is skipped rather than
                // failing when its lookup returns nothing.
                if (isDebuggerPresent != null && isDebuggerPresent() != 0)
                {
                    return true;
                }

                var processId = GetCurrentProcessId();
                var process = OpenProcess(1024U, 0, processId);
                if (process != IntPtr.Zero)
                {
                    try
                    {
                        var checkRemote = GetCheckRemoteDebuggerPresent(kernel, XDF.ZZ(313610));
                        if (checkRemote != null)
                        {
                            var present = 0;
                            if (checkRemote(process, ref present) != 0 && present != 0)
                            {
                                return true;
                            }
                        }
                    }
                    finally
                    {
                        // The process handle is closed even when the remote check returns early.
                        CloseHandle(process);
                    }
                }

                var invalidHandleRaised = false;
                try
                {
                    // Closing this handle normally just fails quietly. An exception raised here is
                    // taken as a sign of a debugger.
                    CloseHandle(new IntPtr(305419896));
                }
                catch
                {
                    invalidHandleRaised = true;
                }

                if (invalidHandleRaised)
                {
                    return true;
                }

                try
                {
                    var user = LoadLibrary(XDF.ZZ(313663));
                    var enumWindows = GetEnumWindows(user, XDF.ZZ(313684));
                    if (enumWindows != null)
                    {
                        // The flag is static and is reset before each enumeration, so a match from
                        // an earlier call does not carry over.
                        s_DebuggerWindowFound = false;
                        enumWindows(new EnumWindowsProc(EnumWindowsCallback), IntPtr.Zero);
                        if (s_DebuggerWindowFound)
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

        internal delegate int EnumWindowsProc(IntPtr wnd, IntPtr lParam);

        internal delegate void OutputDebugStringProc([MarshalAs(UnmanagedType.LPStr)] string lpOutputString);

        internal delegate int CheckRemoteDebuggerPresentProc(IntPtr hProcess, ref int pbDebuggerPresent);

        internal delegate int IsDebuggerPresentProc();

        internal delegate int EnumWindowsFunc(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        internal delegate int QueryDebugPortProc(IntPtr ProcessHandle, int ProcessInformationClass, out uint debugPort, uint ProcessInformationLength, out uint ReturnLength);

        internal delegate int QueryInformationProcessProc(IntPtr ProcessHandle, int ProcessInformationClass, ProcessBasicInformation ProcessInformation, uint ProcessInformationLength, out uint ReturnLength);
    }
}
