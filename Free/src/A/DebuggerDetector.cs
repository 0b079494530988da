namespace A
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;

    internal class DebuggerDetector
    {
        private static bool debuggerWindowFound;

        [DllImport("kernel32.dll", ExactSpelling=true)]
        internal static extern int CloseHandle(IntPtr handle);

        /// <summary>
        /// EnumWindows callback: returning 0 stops the enumeration at the first match, and 1
        /// continues it. The class name comparison ignores case.
        /// </summary>
        private static int EnumWindowCallback(IntPtr hWnd, IntPtr lParam)
        {
            string[] debuggerClasses = new string[] { UPL.ZZ(9223) };
            string className = GetWindowClassName(hWnd);
            foreach (string name in debuggerClasses)
            {
                if (string.Compare(className, name, true) == 0)
                {
                    debuggerWindowFound = true;
                    return 0;
                }
            }
            return 1;
        }

        internal static string GetWindowClassName(IntPtr hWnd)
        {
            // Class names longer than the buffer are cut off.
            StringBuilder lpClassName = new StringBuilder(260);
            GetClassName(hWnd, lpClassName, lpClassName.Capacity);
            return lpClassName.ToString();
        }

        [DllImport("user32.dll", CharSet=CharSet.Auto)]
        internal static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);
        /// <summary>
        /// Throws a plain Exception, not a specific exception type.
        /// </summary>
        internal static void ThrowIfDebugged()
        {
            if (IsDebugged())
            {
                string str = UPL.ZZ(9238);
                throw new Exception(string.Format(UPL.ZZ(9255), str));
            }
        }

        [DllImport("kernel32.dll", ExactSpelling=true)]
        internal static extern uint GetCurrentProcessId();
        [DllImport("kernel32.dll", EntryPoint="GetProcAddress", CharSet=CharSet.Ansi, ExactSpelling=true)]
        internal static extern QueryInformationProcessFunction GetQueryInformationProcess(IntPtr module, string procName);
        [DllImport("kernel32.dll", EntryPoint="GetProcAddress", CharSet=CharSet.Ansi, ExactSpelling=true)]
        internal static extern QueryDebugPortFunction GetQueryDebugPort(IntPtr module, string procName);
        [DllImport("kernel32.dll", EntryPoint="GetProcAddress", CharSet=CharSet.Ansi, ExactSpelling=true)]
        internal static extern CheckRemoteDebuggerPresentFunction GetCheckRemoteDebuggerPresent(IntPtr module, string procName);
        [DllImport("kernel32.dll", EntryPoint="GetProcAddress", CharSet=CharSet.Ansi, ExactSpelling=true)]
        internal static extern IsDebuggerPresentFunction GetIsDebuggerPresent(IntPtr module, string procName);
        [DllImport("kernel32.dll", EntryPoint="GetProcAddress", CharSet=CharSet.Ansi, ExactSpelling=true)]
        internal static extern OutputDebugStringFunction GetOutputDebugString(IntPtr module, string procName);
        [DllImport("kernel32.dll", EntryPoint="GetProcAddress", CharSet=CharSet.Ansi, ExactSpelling=true)]
        internal static extern EnumWindowsFunction GetEnumWindows(IntPtr module, string procName);
        /// <summary>
        /// Runs its checks cheapest first and returns true at the first hit. Any exception outside
        /// the CloseHandle check is swallowed, and the result is then false.
        /// </summary>
        internal static bool IsDebugged()
        {
            try
            {
                if (Debugger.IsAttached)
                {
                    return true;
                }
                IntPtr module = LoadLibrary(UPL.ZZ(9382));
                IsDebuggerPresentFunction isDebuggerPresent = GetIsDebuggerPresent(module, UPL.ZZ(9407));
                // The export may be missing; a null delegate skips this check instead of failing.
                if (isDebuggerPresent != null)
                {
                    if (isDebuggerPresent() != 0)
                    {
                        return true;
                    }
                }
                uint num = GetCurrentProcessId();
                // The handle is closed in the finally block, even when the check returns true.
                IntPtr process = OpenProcess(0x400, 0, num);
                if (process != IntPtr.Zero)
                {
                    try
                    {
                        CheckRemoteDebuggerPresentFunction checkRemote = GetCheckRemoteDebuggerPresent(module, UPL.ZZ(9442));
                        if (checkRemote != null)
                        {
                            int present = 0;
                            // Counts only when the call itself succeeds and also reports a
                            // debugger.
                            if ((checkRemote(process, ref present) != 0) && (present != 0))
                            {
                                return true;
                            }
                        }
                    }
                    finally
                    {
                        CloseHandle(process);
                    }
                }
                // Closes a fixed handle value. Only a thrown exception counts here; the return
                // value is ignored.
                bool flag = false;
                try
                {
                    CloseHandle(new IntPtr(0x12345678));
                }
                catch
                {
                    flag = true;
                }
                if (flag)
                {
                    return true;
                }
                try
                {
                    IntPtr userModule = LoadLibrary(UPL.ZZ(9495));
                    EnumWindowsFunction enumWindows = GetEnumWindows(userModule, UPL.ZZ(9516));
                    if (enumWindows != null)
                    {
                        // The flag is static and reset before each enumeration, so calls
                        // overlapping on different threads can see each other's result.
                        debuggerWindowFound = false;
                        enumWindows(new EnumWindowsCallback(EnumWindowCallback), IntPtr.Zero);
                        if (debuggerWindowFound)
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

        [DllImport("kernel32.dll", EntryPoint="LoadLibrary", SetLastError=true, CharSet=CharSet.Auto)]
        internal static extern IntPtr LoadLibrary(string fileName);
        [DllImport("kernel32.dll", ExactSpelling=true)]
        internal static extern IntPtr OpenProcess(uint desiredAccess, int inheritHandle, uint processId);
        [DllImport("kernel32.dll", ExactSpelling=true)]
        internal static extern void SetLastError(uint errorCode);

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

        internal delegate int EnumWindowsCallback(IntPtr wnd, IntPtr lParam);

        internal delegate int EnumWindowsFunction(EnumWindowsCallback lpEnumFunc, IntPtr lParam);

        internal delegate int QueryInformationProcessFunction(IntPtr ProcessHandle, int ProcessInformationClass, DebuggerDetector.ProcessBasicInformation ProcessInformation, uint ProcessInformationLength, out uint ReturnLength);

        internal delegate int CheckRemoteDebuggerPresentFunction(IntPtr hProcess, ref int pbDebuggerPresent);

        internal delegate int QueryDebugPortFunction(IntPtr ProcessHandle, int ProcessInformationClass, out uint debugPort, uint ProcessInformationLength, out uint ReturnLength);

        internal delegate void OutputDebugStringFunction([MarshalAs(UnmanagedType.LPStr)] string lpOutputString);

        internal delegate int IsDebuggerPresentFunction();
    }
}
