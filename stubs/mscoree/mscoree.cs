// Stands in for the interop assembly of the CLR hosting type library (mscoree.tlb) that
// GeneralUtils uses to list the application domains of the process: the COM declarations of
// ICorRuntimeHost up to the members it calls, in the order of the type library's vtable.
using System;
using System.Runtime.InteropServices;

namespace mscoree
{
	[ComImport, Guid("CB2F6722-AB3A-11D2-9C40-00C04FA30A3E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ICorRuntimeHost
	{
		void CreateLogicalThreadState();
		void DeleteLogicalThreadState();
		void SwitchInLogicalThreadState(ref uint fiberCookie);
		void SwitchOutLogicalThreadState(out uint fiberCookie);
		void LocksHeldByLogicalThread(out uint count);
		void MapFile(IntPtr hFile, out IntPtr hMapAddress);
		void GetConfiguration([MarshalAs(UnmanagedType.IUnknown)] out object configuration);
		void Start();
		void Stop();
		void CreateDomain([MarshalAs(UnmanagedType.LPWStr)] string friendlyName, [MarshalAs(UnmanagedType.IUnknown)] object identityArray, [MarshalAs(UnmanagedType.IUnknown)] out object appDomain);
		void GetDefaultDomain([MarshalAs(UnmanagedType.IUnknown)] out object appDomain);
		void EnumDomains(out IntPtr enumHandle);
		void NextDomain(IntPtr enumHandle, [MarshalAs(UnmanagedType.IUnknown)] out object appDomain);
		void CloseEnum(IntPtr enumHandle);
	}

	[ComImport, Guid("CB2F6722-AB3A-11D2-9C40-00C04FA30A3E"), CoClass(typeof(CorRuntimeHostClass))]
	public interface CorRuntimeHost : ICorRuntimeHost
	{
	}

	[ComImport, Guid("CB2F6723-AB3A-11D2-9C40-00C04FA30A3E"), ClassInterface(ClassInterfaceType.None)]
	public class CorRuntimeHostClass
	{
	}
}
