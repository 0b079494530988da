/*
 * Checks whether a debugger is watching the current process and, through ThrowIfDebuggerAttached,
 * turns a positive result into an exception. IsDebuggerDetected runs its probes in a fixed order
 * and returns true at the first hit. The order is the managed Debugger.IsAttached flag, a
 * no-argument function resolved by name through GetProcAddress, and a remote-debugger query on a
 * handle opened to its own process. After those it closes a fixed handle value and watches for an
 * exception, then enumerates windows and compares their class names. EnumWindowCallback reports
 * back only through the static debuggerWindowFound flag. Exceptions from the other probes are
 * swallowed and give false.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;


namespace A {
    internal class Si533xDebuggerDetector {
        internal static uint reservedValue1;
        internal static uint reservedValue2;
        internal static int reservedCount;
        /// <summary>
        /// Set by EnumWindowCallback during a window enumeration; IsDebuggerDetected resets it to false before each
        /// enumeration.
        /// </summary>
        private static bool debuggerWindowFound;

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
        /// <summary>
        /// These GetProcAddress imports differ only in return type; marshaling wraps the returned
        /// function pointer in the named delegate type, and a zero pointer becomes a null delegate,
        /// which the callers check.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern Si533xDebuggerDetector.QueryInformationProcessHandler GetQueryInformationProcess(IntPtr module, string procName);
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern Si533xDebuggerDetector.QueryDebugPortHandler GetQueryDebugPort(IntPtr module, string procName);
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern Si533xDebuggerDetector.CheckRemoteDebuggerPresentHandler GetCheckRemoteDebuggerPresent(IntPtr module, string procName);
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern Si533xDebuggerDetector.IsDebuggerPresentHandler GetIsDebuggerPresent(IntPtr module, string procName);
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern Si533xDebuggerDetector.OutputDebugStringHandler GetOutputDebugString(IntPtr module, string procName);
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern Si533xDebuggerDetector.EnumWindowsHandler GetEnumWindows(IntPtr module, string procName);
        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto)]
        internal static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);

        public Si533xDebuggerDetector() {
        }

        /// <summary>
        /// Follows the enumeration callback contract: returning 0 stops enumeration at the first
        /// matching window, and returning 1 moves on to the next one.
        /// </summary>
        private static int EnumWindowCallback(IntPtr wnd, IntPtr lParam) {
            string[] classNames = new string[] {
                QUA.ZZ(17697)
            };
            string className = GetWindowClassName(wnd);
            foreach (string name in classNames) {
                // The comparison ignores case.
                if (string.Compare(className, name, true) == 0) {
                    debuggerWindowFound = true;
                    return 0;
                }
            }
            return 1;
        }

        internal static string GetWindowClassName(IntPtr wnd) {
            // The buffer holds 260 characters and GetClassName is told that capacity, so longer
            // class names come back cut short; the returned length is not used.
            StringBuilder stringBuilder = new StringBuilder(260);
            int length = GetClassName(wnd, stringBuilder, stringBuilder.Capacity);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Throws when IsDebuggerDetected reports a debugger, so callers must be ready for an exception rather than
        /// a return value.
        /// </summary>
        internal static void ThrowIfDebuggerAttached() {
            if (IsDebuggerDetected()) {
                // Thrown as a plain Exception, so callers cannot catch a more specific type.
                string text = QUA.ZZ(17712);
                throw new Exception(string.Format(QUA.ZZ(17729), text));
            }
        }

        internal static bool IsDebuggerDetected() {
            try {
                // The managed check needs no native calls, so it runs first and returns before any
                // library is loaded.
                if (System.Diagnostics.Debugger.IsAttached) {
                    return true;
                }

                // The module handle is not checked; the null check on the resolved delegate below
                // covers a function that could not be found.
                IntPtr kernel = LoadLibrary(QUA.ZZ(17856));
                Si533xDebuggerDetector.IsDebuggerPresentHandler isDebuggerPresent = GetIsDebuggerPresent(kernel, QUA.ZZ(17881));
                if (isDebuggerPresent != null && isDebuggerPresent() != 0) {
                    return true;
                }

                uint processId = GetCurrentProcessId();
                // 1024 is 0x400, the query-information access right; a zero handle skips this
                // probe instead of failing the whole check.
                IntPtr process = OpenProcess(1024u, 0, processId);
                if (process != IntPtr.Zero) {
                    try {
                        Si533xDebuggerDetector.CheckRemoteDebuggerPresentHandler checkRemoteDebuggerPresent = GetCheckRemoteDebuggerPresent(kernel, QUA.ZZ(17916));
                        if (checkRemoteDebuggerPresent != null) {
                            int debuggerPresent = 0;
                            // Counts only when the call reports success (nonzero) and the out flag
                            // is also nonzero.
                            if (checkRemoteDebuggerPresent(process, ref debuggerPresent) != 0 && debuggerPresent != 0) {
                                return true;
                            }
                        }
                    } finally {
                        // Runs even on the early return above, so the opened handle is always
                        // released.
                        CloseHandle(process);
                    }
                }

                bool invalidHandleCaught = false;
                try {
                    // Only an exception thrown by this call counts as a hit; its int return value
                    // is discarded.
                    CloseHandle(new IntPtr(305419896));
                } catch {
                    invalidHandleCaught = true;
                }
                if (invalidHandleCaught) {
                    return true;
                }

                try {
                    IntPtr user = LoadLibrary(QUA.ZZ(17969));
                    Si533xDebuggerDetector.EnumWindowsHandler enumWindows = GetEnumWindows(user, QUA.ZZ(17990));
                    if (enumWindows != null) {
                        // Reset before each enumeration so a hit from an earlier call does not
                        // carry over.
                        debuggerWindowFound = false;
                        enumWindows(new Si533xDebuggerDetector.EnumWindowsProc(EnumWindowCallback), IntPtr.Zero);
                        if (debuggerWindowFound) {
                            return true;
                        }
                    }
                } catch {
                }
            } catch {
            }
            // Reached when no probe hits, or when an exception escapes any probe other than the
            // handle-closing one, since the outer catch swallows it.
            return false;
        }

        /// <summary>
        /// Sequential layout keeps the six pointer-sized fields in declared order for native
        /// marshaling; the class is the buffer type of QueryInformationProcessHandler.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class ProcessBasicInformation {
            internal IntPtr ExitStatus;
            internal IntPtr PebBaseAddress;
            internal IntPtr AffinityMask;
            internal IntPtr BasePriority;
            internal IntPtr UniqueProcessId;
            internal IntPtr InheritedFromUniqueProcessId;

            public ProcessBasicInformation() {
            }
        }

        /// <summary>
        /// These delegates mirror native signatures; the int returns carry Win32 BOOL values, where
        /// nonzero means true.
        /// </summary>
        internal delegate int CheckRemoteDebuggerPresentHandler(IntPtr hProcess, ref int pbDebuggerPresent);
        internal delegate void OutputDebugStringHandler([MarshalAs(UnmanagedType.LPStr)] string lpOutputString);
        internal delegate int QueryInformationProcessHandler(IntPtr ProcessHandle, int ProcessInformationClass, Si533xDebuggerDetector.ProcessBasicInformation ProcessInformation, uint ProcessInformationLength, out uint ReturnLength);
        internal delegate int QueryDebugPortHandler(IntPtr ProcessHandle, int ProcessInformationClass, out uint debugPort, uint ProcessInformationLength, out uint ReturnLength);
        internal delegate int IsDebuggerPresentHandler();
        internal delegate int EnumWindowsProc(IntPtr wnd, IntPtr lParam);
        internal delegate int EnumWindowsHandler(Si533xDebuggerDetector.EnumWindowsProc lpEnumFunc, IntPtr lParam);
    }
}
