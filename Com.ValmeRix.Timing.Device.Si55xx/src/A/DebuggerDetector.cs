using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace A
{
/// <summary>
/// Combines several checks for an attached debugger. Each stage returns true on the first hit.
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

		/// <summary>
		/// These delegates are bound at run time through GetProcAddress, so each one's signature
		/// must match the native export it is bound to, or the call corrupts the stack.
		/// </summary>
		internal delegate int QueryProcessBasicInformation(IntPtr ProcessHandle, int ProcessInformationClass, ProcessBasicInformation ProcessInformation, uint ProcessInformationLength, out uint ReturnLength);

		internal delegate int QueryProcessDebugPort(IntPtr ProcessHandle, int ProcessInformationClass, out uint debugPort, uint ProcessInformationLength, out uint ReturnLength);

		internal delegate int IsDebuggerPresentFunction();

		internal delegate int CheckRemoteDebuggerPresentFunction(IntPtr hProcess, ref int pbDebuggerPresent);

		internal delegate int EnumWindowsFunction(EnumWindowsCallback lpEnumFunc, IntPtr lParam);

		internal delegate void OutputDebugStringFunction([MarshalAs(UnmanagedType.LPStr)] string lpOutputString);

        internal static uint Value1;

        internal static uint Value2;

        internal static int Count;

        [DllImport("kernel32.dll", EntryPoint = "SetLastError", ExactSpelling = true)]
		internal static extern void Set_Last_Error(uint error_code);

		[DllImport("kernel32.dll", EntryPoint = "CloseHandle", ExactSpelling = true)]
		internal static extern int Close_Handle(IntPtr handle);

		[DllImport("kernel32.dll", EntryPoint = "OpenProcess", ExactSpelling = true)]
		internal static extern IntPtr Open_Process(uint desired_access, int inherit_handle, uint process_id);

		[DllImport("kernel32.dll", EntryPoint = "GetCurrentProcessId", ExactSpelling = true)]
		internal static extern uint Get_Current_Process_Id();

		[DllImport("kernel32.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern IntPtr Load_Library(string file_name);

		[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
		internal static extern QueryProcessBasicInformation Get_Query_Process_Basic_Information(IntPtr module, string proc_name);

        internal delegate int EnumWindowsCallback(IntPtr wnd, IntPtr lParam);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
		internal static extern QueryProcessDebugPort Get_Query_Process_Debug_Port(IntPtr module, string proc_name);

		[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
		internal static extern CheckRemoteDebuggerPresentFunction Get_Check_Remote_Debugger_Present(IntPtr module, string proc_name);

		[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
		internal static extern IsDebuggerPresentFunction Get_Is_Debugger_Present(IntPtr module, string proc_name);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
		internal static extern OutputDebugStringFunction Get_Output_Debug_String(IntPtr module, string proc_name);

		[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
		internal static extern EnumWindowsFunction Get_Enum_Windows(IntPtr module, string proc_name);

        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto)]
		internal static extern int Get_Class_Name_Native(IntPtr wnd, StringBuilder class_name, int max_count);

		/// <summary>
		/// Static flag set by the window callback. It is reset before each enumeration, so
		/// concurrent calls can interfere with each other.
		/// </summary>
		private static bool Debugger_Window_Found;

		/// <summary>
		/// Returning 0 stops EnumWindows at the first matching window. Returning 1 continues the
		/// enumeration. The class name comparison ignores case.
		/// </summary>
		private static int Enum_Windows_Callback(IntPtr wnd, IntPtr lParam)
		{
			string[] debugger_class_names = new string[] { FNF.ZZ(55361) };
			string class_name = Get_Class_Name(wnd);
			foreach (string debugger_class_name in debugger_class_names)
			{
				if (string.Compare(class_name, debugger_class_name, true) == 0)
				{
					Debugger_Window_Found = true;
					return 0;
				}
			}
			return 1;
		}

		internal static string Get_Class_Name(IntPtr wnd)
		{
			// A 260-character buffer. Longer class names are truncated, so they would not match.
			StringBuilder stringBuilder = new StringBuilder(260);
			Get_Class_Name_Native(wnd, stringBuilder, stringBuilder.Capacity);
			return stringBuilder.ToString();
		}

		internal static void Throw_If_Debugger_Attached()
		{
			if (Is_Debugger_Attached())
			{
				string name = FNF.ZZ(55376);
				throw new Exception(string.Format(FNF.ZZ(55393), name));
			}
		}

		internal static bool Is_Debugger_Attached()
		{
			// Any unexpected exception makes the whole check report false rather than fail.
			try
			{
				if (Debugger.IsAttached)
				{
					return true;
				}
				IntPtr kernel_module = Load_Library(FNF.ZZ(55520));
				IsDebuggerPresentFunction is_debugger_present = Get_Is_Debugger_Present(kernel_module, FNF.ZZ(55545));
				if (is_debugger_present != null)
				{
					if (is_debugger_present() != 0)
					{
						return true;
					}
				}
				uint process_id = Get_Current_Process_Id();
				// 0x400 is PROCESS_QUERY_INFORMATION, the access CheckRemoteDebuggerPresent needs.
				// The handle is always closed in finally.
				IntPtr process = Open_Process(0x400u, 0, process_id);
				if (IntPtr.Zero != process)
				{
					try
					{
						CheckRemoteDebuggerPresentFunction check_remote = Get_Check_Remote_Debugger_Present(kernel_module, FNF.ZZ(55580));
						if (check_remote != null)
						{
							int pbDebuggerPresent = 0;
							// Counts only when the call succeeds (nonzero return) and it also sets
							// the flag.
							if (check_remote(process, ref pbDebuggerPresent) != 0 && pbDebuggerPresent != 0)
							{
								return true;
							}
						}
					}
					finally
					{
						Close_Handle(process);
					}
				}
				bool close_failed = false;
				try
				{
					// Closes a handle value that is not valid. The catch block treats an exception
					// raised from that call as a sign of a debugger.
					Close_Handle(new IntPtr(305419896));
				}
				catch
				{
					close_failed = true;
				}
				if (close_failed)
				{
					return true;
				}
				// Failures during window enumeration are swallowed, so that stage counts as no
				// detection.
				try
				{
					IntPtr user_module = Load_Library(FNF.ZZ(55633));
					EnumWindowsFunction enum_windows = Get_Enum_Windows(user_module, FNF.ZZ(55654));
					if (enum_windows != null)
					{
						Debugger_Window_Found = false;
						enum_windows(Enum_Windows_Callback, IntPtr.Zero);
						if (Debugger_Window_Found)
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
