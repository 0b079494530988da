/*
 * Reports the host operating system, the runtime, the Windows version family and the process
 * bitness through static properties. AZ probes the file system once and caches the result in OS.
 * KZ, LZ and OZ derive the runtime from that result, treating every non-Windows host as Mono. The
 * version checks read Environment.OSVersion on each access, and FZ reads one registry value and
 * returns false on any failure.
 */
namespace A {
	using System;
	using System.IO;
	using System.Runtime.InteropServices;
	using Microsoft.Win32;

	public class PlatformInfo {
		public static OSType AZ {
			get {
				if (OS != null) return OS.Value;
				// Drive letters c through z are tried in turn, and the first one holding the
				// probed directory marks the host as Windows.
				char cd = 'c';
				int first = System.Convert.ToInt32(cd);
				int last = System.Convert.ToInt32('z');
				for (int letter = first; letter <= last; letter++) {
					if (Directory.Exists(((char) letter).ToString() + IIL.ZZ(46753))) {
						OS = OSType.Windows;
						return OS.Value;
					}

				}

				// The non-short-circuit & checks all three directories, and all three must exist
				// for Mac; a host that passes neither test is taken to be Linux.
				if (Directory.Exists(IIL.ZZ(46758)) & Directory.Exists(IIL.ZZ(46789)) &
					Directory.Exists(IIL.ZZ(46806))) {
					OS = OSType.Mac;
					return OS.Value;
				}

				OS = OSType.Linux;
				return OS.Value;
			}

		}

		public static bool FZ {
			get {
				try {
					// A missing key returns null and a missing value returns the default 0; a null
					// or non-int result fails the cast, and the catch turns that failure into
					// false.
					return (int) Registry.GetValue(IIL.ZZ(46833), IIL.ZZ(46971), 0) == 1;
				} catch
				{
					return false;
				}
			}

		}

		public enum CLRType {
			Microsoft,
			Mono,
			Pnet,
		}

		public static CLRType KZ {
			get {
				if (AZ == OSType.Windows) return CLRType.Microsoft;
				return CLRType.Mono;
			}

		}

		public static bool LZ {
			get { return KZ == PlatformInfo.CLRType.Mono; }
		}

		public static bool OZ {
			get { return KZ == PlatformInfo.CLRType.Microsoft; }
		}

		public static bool GZ {
			get {
				// Reports whether the named type can be loaded; with throwOnError false, a missing
				// type comes back as null instead of throwing.
				var type = System.Type.GetType(IIL.ZZ(47014), false);
				return type != null;
			}
		}

		public static bool BZ {
			get {
				bool RetVal = Environment.OSVersion.Platform == PlatformID.Win32NT & Environment.OSVersion.Version.Major >= 4;
				return RetVal;
			}
		}

		public static bool RZ {
			get {
				// Only the major version is tested, not the platform, so any OS reporting major 5
				// or above passes.
				bool RetVal = Environment.OSVersion.Version.Major >= 5;
				return RetVal;
			}
		}

		public static bool YZ {
			get {
				Version v = Environment.OSVersion.Version;
				// Version 5.0 fails, 5.1 passes, and any major above 5 passes; the platform is not
				// tested.
				if (v.Major > 5) return true;
				if (v.Major == 5) {
					if (v.Minor >= 1) return true;
					// XP or 2003
				}

				return false;
			}
		}

		public static bool IZ {
			get {
				System.OperatingSystem os = Environment.OSVersion;
				if (os.Platform == PlatformID.Win32NT) {
					// On NT, 5.1 returns true and 6.0 returns false.
					return (os.Version.Major < 6);
				}

				return false;
			}
		}

		public static bool DZ {
			get {
				Version v = Environment.OSVersion.Version;
				if (v.Major > 6) return true;
				if (v.Major == 6) {
					if (v.Minor >= 1) return true;
					// Windows 7 or 2008 R2
				}

				return false;
			}
		}

		public static bool QZ {
			get {
				Version v = Environment.OSVersion.Version;
				if (v.Major > 6) return true;
				if (v.Major == 6 && v.Minor >= 2) return true; // Windows 8
				return false;
			}
		}

		public static bool SZ {
			get {
				// Passes only for major version 4 on the NT platform.
				bool RetVal = Environment.OSVersion.Platform == PlatformID.Win32NT & Environment.OSVersion.Version.Major >= 4
					& Environment.OSVersion.Version.Major <
					5;
				return RetVal;
			}
		}

		public static bool JZ {
			get {
				bool RetVal = Environment.OSVersion.Platform == PlatformID.Win32Windows;
				return RetVal;
			}
		}

		public enum ArchitectureID {
			x86,
			x64,
		}

		public static ArchitectureID EZ {
			get {
				// Reflects the bitness of the running process, so a 32-bit process on a 64-bit OS
				// reports x86.
				return Environment.Is64BitProcess ? ArchitectureID.x64 : ArchitectureID.x86;
			}

		}

		public static bool HZ {
			get { return EZ == ArchitectureID.x64; }
		}

		private static OSType? OS;
		private static ArchitectureID? Architecture;

		public enum OSType {
			Windows,
			Linux,
			Mac,
		}
	}
}
