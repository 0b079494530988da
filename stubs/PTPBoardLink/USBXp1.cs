// Stand-in for the USB link to the PTP stack boards (USBXp1: enumerate the boards, run a shell
// command on one, copy files to and from it). No board is attached on this machine: none is
// listed, and talking to a port fails as it does for a board that is not present.
using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Si538x.PTP
{
	public static class USBXp1
	{
		public static IEnumerable<int> Enumerate() { return new int[0]; }

		public static void Release(int port_num) { }

		public static string Transact(int port_num, string command, int timeout_ms) { throw No_Board(port_num); }

		public static bool File_Exists(int port_num, string filename) { throw No_Board(port_num); }

		public static void SendFile(int port_num, string local_pathname, string remote_pathname) { throw No_Board(port_num); }

		public static void ReceiveFile(int port_num, string remote_pathname, string local_pathname) { throw No_Board(port_num); }

		static Exception No_Board(int port_num) { return new InvalidOperationException("No PTP board on port " + port_num + "."); }
	}
}
