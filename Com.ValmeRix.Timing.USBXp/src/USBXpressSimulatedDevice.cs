using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.USBXp
{
	/// <summary>Quick check, during Discover, whether a USB device is one the caller supports.</summary>
	public delegate bool DoesSupportUSBXpressDeviceDelegate(USBXpressDevice device);

	/// <summary>
	/// The device that Discover lists when USBXpressDevice.Simulate is set: it answers without a
	/// board, returning what was written to it (a loopback), so transfers complete.
	/// </summary>
	public class USBXpressSimulatedDevice : USBXpressDevice
	{
		readonly Queue<byte> rx = new Queue<byte>();

		public USBXpressSimulatedDevice()
		{
			Strings = new USBXpress.DeviceStrings();
			Strings[USBXpress.DeviceStringID.SerialNumber] = "Simulated";
			Strings[USBXpress.DeviceStringID.Description] = "Simulated USBXpress Device";
			Strings[USBXpress.DeviceStringID.LinkName] = "Simulated";
			Strings[USBXpress.DeviceStringID.VID] = "0000";
			Strings[USBXpress.DeviceStringID.PID] = "0000";
		}

		public override int Write(byte[] buffer, int num_bytes_to_write)
		{
			OnRequestStart(RequestID.Write, buffer, "Simulated write_data: bytes {0}", num_bytes_to_write);
			for (int i = 0; i < num_bytes_to_write; i++)
				rx.Enqueue(buffer[i]);
			OnRequestEnd(RequestID.Write, false, buffer, null, "Simulated write_data done");
			return num_bytes_to_write;
		}

		public override USBXpress.ReadResult Read(int num_bytes_to_read)
		{
			var data = new List<byte>();
			while (data.Count < num_bytes_to_read && rx.Count > 0)
				data.Add(rx.Dequeue());
			var result = new USBXpress.ReadResult() { Data = data.ToArray() };
			OnRequestEnd(RequestID.Read, true, result.Data, null, "Simulated read_data({0})", num_bytes_to_read);
			return result;
		}

		public override USBXpress.CheckRXQueueResult Check_RX_Queue() =>
			new USBXpress.CheckRXQueueResult() { NumBytesInQueue = (uint)rx.Count, Status = USBXpress.RxCode.QUEUE_READY };

		public override void Flush_Buffers(bool flush_transmit, bool flush_received)
		{
			if (flush_received)
				rx.Clear();
		}

		public override void Close() => rx.Clear();
	}
}
