// Stand-in for the native USB bridge driver wrapper (the USBXpress DLL and its C# wrapper class).
// No boards are attached on this machine: the driver reports no devices, and opening any index
// fails with a USBXpressException, as the real driver does for an index that is not present.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.USBXp
{
	public class USBXpressException : Exception
	{
		public int Status { get; private set; }
		public USBXpressException(int status, string message) : base(message) { Status = status; }
	}

	public static class USBXpress
	{
		public const int SI_SUCCESS = 0x00, SI_DEVICE_NOT_FOUND = 0xFF, SI_INVALID_HANDLE = 0x01;

		// Values are the driver's product string options.
		public enum DeviceStringID
		{
			SerialNumber = 0x00, Description = 0x01, LinkName = 0x02, VID = 0x03, PID = 0x04, Manufacturer = 0x05, Product = 0x06,
			Serial = SerialNumber, Serial_Number = SerialNumber, PrimaryDeviceString = SerialNumber,
			SecondaryDeviceString = Description, IdVendor = VID, IdProduct = PID
		}

		public enum RxCode
		{
			QUEUE_NO_OVERRUN = 0x00, QUEUE_OVERRUN = 0x01, QUEUE_READY = 0x02,
			AllBytesReady = QUEUE_READY, QUEUE_SUCCESS = QUEUE_READY
		}

		public class DeviceStrings
		{
			public readonly Dictionary<DeviceStringID, string> Strings = new Dictionary<DeviceStringID, string>();
			public string this[DeviceStringID id]
			{
				get { string s; return Strings.TryGetValue(id, out s) ? s : string.Empty; }
				set { Strings[id] = value; }
			}
			public string SerialNumber => this[DeviceStringID.SerialNumber];
			public string Description => this[DeviceStringID.Description];
			public string LinkName => this[DeviceStringID.LinkName];
			public string VendorID => this[DeviceStringID.VID];
			public string ProductID => this[DeviceStringID.PID];
			public override int GetHashCode() => string.Join("\n", Strings.OrderBy(k => k.Key).Select(k => k.Value)).GetHashCode();
			public override bool Equals(object obj) => obj is DeviceStrings && obj.GetHashCode() == GetHashCode();
			public override string ToString() => string.Join(", ", Strings.Select(k => k.Key + "=" + k.Value));
		}

		public class ReadResult
		{
			public byte[] Data = new byte[0];
			public int ActualNumBytesRead => Data.Length;
		}

		public class CheckRXQueueResult
		{
			public uint NumBytesInQueue;
			public RxCode Status;
		}

		public static int ReadTimeout_ms { get; private set; } = 1000;
		public static int WriteTimeout_ms { get; private set; } = 1000;

		public static int Get_Num_Devices() => 0;

		/// <summary>
		/// Unlike the USBXpress driver, which applies these timeouts to later reads and writes,
		/// this stub only stores the two values, and no transfer here ever uses them.
		/// </summary>
		public static void SetTimeouts(int read_timeout_ms, int write_timeout_ms)
		{
			ReadTimeout_ms = read_timeout_ms;
			WriteTimeout_ms = write_timeout_ms;
		}

		static void Check_Index(uint index)
		{
			if (index >= Get_Num_Devices())
				throw new USBXpressException(SI_DEVICE_NOT_FOUND, GetUSBXpressError(SI_DEVICE_NOT_FOUND));
		}

		static USBXpressException Invalid_Handle() => new USBXpressException(SI_INVALID_HANDLE, GetUSBXpressError(SI_INVALID_HANDLE));

		public static string Get_Product_String(uint index, DeviceStringID id) { Check_Index(index); return string.Empty; }

		public static DeviceStrings Get_Product_Strings(uint index) { Check_Index(index); return new DeviceStrings(); }

		public static IntPtr Open(uint index) { Check_Index(index); return IntPtr.Zero; }

		public static void Close(IntPtr handle) { throw Invalid_Handle(); }

		public static ReadResult Read(IntPtr handle, int num_bytes_to_read) { throw Invalid_Handle(); }

		public static int Write(IntPtr handle, byte[] data, int num_bytes_to_write) { throw Invalid_Handle(); }

		public static int Write(IntPtr handle, byte[] data) => Write(handle, data, data.Length);

		public static CheckRXQueueResult Check_RX_Queue(IntPtr handle) { throw Invalid_Handle(); }

		public static void Flush_Buffers(IntPtr handle, bool flush_transmit = true, bool flush_received = true) { throw Invalid_Handle(); }

		public static string GetUSBXpressError(int status)
		{
			switch (status)
			{
				case SI_SUCCESS: return "SI_SUCCESS";
				case SI_INVALID_HANDLE: return "SI_INVALID_HANDLE";
				case SI_DEVICE_NOT_FOUND: return "SI_DEVICE_NOT_FOUND";
				default: return "USBXpress error 0x" + status.ToString("X2");
			}
		}
	}
}
